// Stand-in for the host's enums of torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums; members that mean the same state share one value.
using System;

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums
{
    public enum CaptureCapabilities
    {
        CaptureCapabilitiesNone
    }

    public enum DeviceCalibrationStateValues
    {
        CAL_NotCalibrated,
        DSSTATE_DEVICE_CALIBRATION_LOCKED,
        DSSTATE_DEVICE_CALIBRATION_READY,
        CAL_Calibrated,
        CAL_CalibrationAvailable,
        CAL_CalibrationFromVariableDescription,
        CAL_ReferenceCalibrationAvailable
    }

    public enum DeviceMeasurementStateValues
    {
        DEV_InDataCollectionDone,
        DEVMSM_STATE_RUNACTIVE,
        DEVMSM_STATE_RUNINACTIVE,
        dsMeasurementRunning,
        dsMeasurementStopped,
        DEVICE_MEASUREMENT_INACTIVE,
        DEVICE_MEASUREMENT_INVALID,
        DEVICE_MEASUREMENT_RUNNING,
        dsDEVICE_STATE_MEAS_WAIT_FOR_STOP,
        DSMEAS_STATE_ACTIVE,
        DSMEAS_STATE_NOMEASDEF,
        DSMEAS_STATE_PENDING,
        DEV_InMeasurement
    }

    public enum DevicePredefCalMemoryCommands
    {
        AlwaysCopyOverwrite,
        CopyIfMissingIgnore,
        IgnoreWP,
        LoadWP,
        Off
    }

    public enum ErrorStates
    {
    }

    public enum FileFormats
    {
    }

    public enum FlashOption
    {
        Complete,
        DeviceSettings,
        RealtimeApplication
    }

    public enum TriggerCapabilities
    {
        NoMeasurementSupport,
        TriggerCapabilityDataAndTrigger,
        TriggerCapabilityDataOnly
    }

    public enum DAQMeasurementState
    {
        daqIdle,
        dsMSDisabled,
        daqRunning,
        dsMSMeasureRunning
    }

    public enum DeviceAutomaticReconnectConcept
    {
        AllowDeviceToUseAppDataAfterReconnecting
    }

    public enum DeviceCalibrationConcepts
    {
        DvcApplicationOptions,
        IMAGE_BASEDCALIBRATION_CONCEPT
    }

    public enum GlobalNotification
    {
        contDevOnlineMeasurementAllowed,
        contDevPreStopped,
        contDevVarDescHandlingFinished,
        CreateVariable,
        DeleteVariable,
        RefWorkPagechanged
    }

    public enum ConnectionStateValues
    {
        dsMeasurementState
    }

    public enum DaqStateValues
    {
        STATE_DATA_LOST
    }

    public enum DeviceStateType
    {
        MEASUREMENTSTATUS,
        PLUGSTATUS,
        PROPOSEACTIVECALIBRATIONPAGE,
        RECORDERSTATUS
    }

    public enum DevicePluggedCommands
    {
        MANAGE_RESOURCES,
        UNMANAGE_RESOURCES
    }

    public enum DevicePluggedStateValues
    {
        DEVICE_PLUGGED_LIVE,
        DEVICE_PLUGGED_WHILE_MEASURING,
        dsPlugged,
        dsUnplugged
    }

    public enum DeviceCalibrationStateID
    {
        DSDEVICE_STATE_CALIBRATION
    }

    public enum DeviceAutomaticReconnectBehaviour
    {
        DeviceAutomaticReconnectDoNothing
    }

    public enum DeviceMembershipValue
    {
        membershipByXGrid
    }

    public enum DMStates
    {
        dsDEVICE_ERROR,
        dsDEVICE_HW_LOGIN_STARTING,
        dsDEVICE_MEASURE_STARTED,
        dsDEVICE_ONLINE_CHANGED,
        dsDEVICE_OPRECOVERY_FINISHED,
        dsDEVICE_PRESTOPPED,
        dsDEVICE_PROJECT_EXPERIMENT_UPDATE,
        dsDEVICE_RUNMODE_CHANGED,
        dsDEVICE_SET_STEP,
        dsDEVICE_SET_STEP_COUNT,
        dsDEVICE_SYNCING,
        dsDEVICE_VARDESC_CHANGED
    }

    public enum DS_ENUM_DEVICE_CALIBRATION_STATE
    {
        DS_IDENTIFICATION,
        DS_INACTIVE
    }

    public enum DSVerrideVariableOption
    {
        DSVVOActive
    }

    public enum DeviceState
    {
        dsConnectionState
    }

    public enum MeasurementStateValues
    {
        dsMSRunning
    }

    public enum ExperimentFacadeState
    {
        ToolState
    }
}
