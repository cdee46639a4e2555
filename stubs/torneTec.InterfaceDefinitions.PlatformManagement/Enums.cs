// Stand-in for the host's enums of torneTec.InterfaceDefinitions.PlatformManagement; members that mean the same state share one value.
using System;

namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    public enum BoolState
    {
        Invalid,
        pmBoolStateOff,
        Valid,
        pmBoolStateOn
    }

    public enum DeviceTypes
    {
    }

    public enum MeasureState
    {
        NotMeasurable,
        pmMeasStateIdle,
        Measurable,
        pmMeasStateRaster
    }

    [Flags]
    public enum PfmCapabilities
    {
        None = 0
    }

    public enum PlatformInformation
    {
        PlatformDefaultPath,
        PlatformName,
        ProcessorState,
        ConnectionState,
        ExperimentContainsStaleData,
        ExperimentState,
        FullName,
        IsConnectedToEcu,
        Object,
        piActivePlatformFlag,
        piLocalUID,
        piManipulationFilePath,
        piMcdDeviceName,
        piPiVariableProperties,
        piPlatformName,
        piVarDescName,
        PlatformIdentifier,
        PlatformStateName,
        PlatformType,
        SerialNumber,
        VdName,
        PfmInfoLocation
    }

    public enum PlatformProperty
    {
        PF_PROPERTY_IS_MP_DEVICE,
        pfIsDeviceInExperiment,
        pfPlatformCategory,
        pfQuickStartFlag,
        ExperimentIsStale,
        SuppressDataExport
    }

    public enum PlatformStates
    {
        CALIBRATION,
        MEASUREMENT,
        PLUGSTATE,
        PROCALIBSTATE,
        PS_Calibration,
        PS_Connection,
        PS_HealthStatus,
        PS_Measurement,
        PS_Plugged,
        PS_ProposedCalibration,
        RECORDERSTATUS,
        Readiness,
        CalibrationState,
        ConnectionState,
        General,
        MeasurementState,
        PlatformCalibration,
        pmStateCal,
        pmStateConnection,
        pmStateMeasure
    }

    public enum WizardPurpose
    {
        Assignment
    }

    public enum ChildrenSelection
    {
        All,
        Activated
    }

    public enum PfmProcessorState
    {
        ProcessorStarted,
        ProcessorStopped
    }

    public enum TransitionResult
    {
    }

    public enum TransactionState
    {
        Committed,
        Finished
    }

    public enum TransactionType
    {
        Online,
        StartOrStopPlatformsOnline,
        PropertyChanged
    }

    public enum ToolState
    {
        Offline,
        Online
    }

    public enum DeviceQuickStartFlag
    {
    }

    public enum GlobalState
    {
        EventHandling
    }

    public enum PfmApplicationState
    {
        Crashed,
        Malformed,
        Unloaded
    }

    public enum PfmConnectionState
    {
        PFM_Connected,
        PFM_Disconnected
    }

    public enum PfmPlugState
    {
        PFM_Plugged,
        PFM_Unplugged
    }

    public enum PropertyFacadeType
    {
        ConfigurationFacade,
        Processor
    }
}
