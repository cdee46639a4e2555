// Stand-in for the host's enums of platform management (torneTec.InterfaceDefinitions.PlatformManagement).
// The files spell several keys more than one way; spellings that mean the same key share one value.
using System;

namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    /// <summary>The keys of a platform's states (GetPlatformState, SetPlatformState).</summary>
    public enum PlatformStates
    {
        /// <summary>The calibration state (online or offline).</summary>
        PS_Calibration = 0,
        CALIBRATION = PS_Calibration,
        pmStateCal = PS_Calibration,
        PlatformCalibration = PS_Calibration,
        CalibrationState = PS_Calibration,

        /// <summary>The measurement state (running or stopped).</summary>
        PS_Measurement = 1,
        MEASUREMENT = PS_Measurement,
        pmStateMeasure = PS_Measurement,
        MeasurementState = PS_Measurement,

        /// <summary>The connection state (connected to an assigned platform or not).</summary>
        PS_Connection = 2,
        pmStateConnection = PS_Connection,
        ConnectionState = PS_Connection,

        /// <summary>The plug state of the assigned platform.</summary>
        PS_Plugged = 3,
        PLUGSTATE = PS_Plugged,

        /// <summary>Whether the active calibration page is proposed to the user.</summary>
        PS_ProposedCalibration = 4,
        PROCALIBSTATE = PS_ProposedCalibration,

        /// <summary>The general health of the platform, as its device reports it.</summary>
        PS_HealthStatus = 5,
        General = PS_HealthStatus,

        /// <summary>The recorder status.</summary>
        RECORDERSTATUS = 6,

        /// <summary>The platform is ready.</summary>
        Readiness = 7
    }

    public enum PfmConnectionState
    {
        PFM_Disconnected = 0,
        PFM_Connected = 1
    }

    public enum PfmPlugState
    {
        PFM_Unplugged = 0,
        PFM_Plugged = 1
    }

    /// <summary>The tool's validity for calibration (the tool is online or not).</summary>
    public enum BoolState
    {
        pmBoolStateOff = 0,
        Invalid = pmBoolStateOff,
        pmBoolStateOn = 1,
        Valid = pmBoolStateOn
    }

    /// <summary>The tool's measurement state: idle, or measuring so that platforms can start.</summary>
    public enum MeasureState
    {
        pmMeasStateIdle = 0,
        NotMeasurable = pmMeasStateIdle,
        pmMeasStateRaster = 1,
        Measurable = pmMeasStateRaster
    }

    public enum DeviceTypes
    {
    }

    [Flags]
    public enum PfmCapabilities
    {
        None = 0
    }

    /// <summary>The keys of a platform's information (GetPlatformInformation).</summary>
    public enum PlatformInformation
    {
        PlatformName = 0,
        piPlatformName = PlatformName,
        VdName = 1,
        piVarDescName = VdName,
        PlatformDefaultPath = 2,
        ProcessorState = 3,
        ConnectionState = 4,
        ExperimentContainsStaleData = 5,
        ExperimentState = 6,
        FullName = 7,
        IsConnectedToEcu = 8,
        Object = 9,
        piActivePlatformFlag = 10,
        piLocalUID = 11,
        piManipulationFilePath = 12,
        piMcdDeviceName = 13,
        piPiVariableProperties = 14,
        PlatformIdentifier = 15,
        PlatformStateName = 16,
        PlatformType = 17,
        SerialNumber = 18,
        PfmInfoLocation = 19
    }

    /// <summary>The keys of a platform's properties (AddProperty, GetProperty, SetProperty).</summary>
    public enum PlatformProperty
    {
        PF_PROPERTY_IS_MP_DEVICE = 1,
        pfIsDeviceInExperiment,
        pfPlatformCategory,
        pfQuickStartFlag,
        ExperimentIsStale,
        SuppressDataExport
    }

    public enum WizardPurpose
    {
        Assignment = 1
    }

    public enum PfmProcessorState
    {
        ProcessorStopped = 0,
        ProcessorStarted = 1
    }

    public enum TransitionResult
    {
    }

    public enum TransactionState
    {
        Requested = 0,
        Committed = 1,
        Finished = 2
    }

    public enum TransactionType
    {
        Online = 0,
        StartOrStopPlatformsOnline = 1,
        PropertyChanged = 2
    }

    public enum ToolState
    {
        Offline = 0,
        Online = 1
    }

    public enum DeviceQuickStartFlag
    {
    }

    public enum GlobalState
    {
        EventHandling = 0
    }

    public enum PfmApplicationState
    {
        Running = 0,
        Stopped = 1,
        Unloaded = 2,
        Malformed = 3,
        Crashed = 4
    }

    public enum ChildrenSelection
    {
        All = 0,
        Activated = 1
    }

    public enum PropertyFacadeType
    {
        Processor = 0,
        ConfigurationFacade = 1
    }
}
