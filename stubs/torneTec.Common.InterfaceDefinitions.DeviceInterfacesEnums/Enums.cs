// Stand-in for the host's device enums (torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums): the ids of a
// device's states and the values each state takes. The files spell several of them more than one way; spellings
// that mean the same id or value share one number, and the numbers are the ones the files use as literals
// (state 2 measurement, 3 calibration, 4 proposed calibration page, 5 health, 7 plug state).
using System;

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums
{
    /// <summary>The ids of a device's states (IDeviceState.GetState, SetState).</summary>
    public enum DeviceStateType
    {
        MEASUREMENTSTATUS = 2,
        PROPOSEACTIVECALIBRATIONPAGE = 4,
        PLUGSTATUS = 7,
        RECORDERSTATUS = 8
    }

    public enum ConnectionStateValues
    {
        /// <summary>The id of the measurement state.</summary>
        dsMeasurementState = DeviceStateType.MEASUREMENTSTATUS
    }

    public enum DeviceCalibrationStateID
    {
        DSDEVICE_STATE_CALIBRATION = 3
    }

    public enum DeviceState
    {
        /// <summary>The id of the connection (plug) state.</summary>
        dsConnectionState = DeviceStateType.PLUGSTATUS
    }

    public enum ExperimentFacadeState
    {
        /// <summary>The id of the tool state the device keeps.</summary>
        ToolState = 6
    }

    /// <summary>Flags of a device's calibration state (state 3).</summary>
    [Flags]
    public enum DS_ENUM_DEVICE_CALIBRATION_STATE
    {
        DS_INACTIVE = 1024,
        DS_IDENTIFICATION = 2048
    }

    /// <summary>The values of a device's calibration state (state 3).</summary>
    public enum DeviceCalibrationStateValues
    {
        /// <summary>Identified and not calibrating: the normal, inactive state; the device is ready for calibration.</summary>
        CAL_NotCalibrated = DS_ENUM_DEVICE_CALIBRATION_STATE.DS_INACTIVE | DS_ENUM_DEVICE_CALIBRATION_STATE.DS_IDENTIFICATION,
        DSSTATE_DEVICE_CALIBRATION_READY = CAL_NotCalibrated,
        /// <summary>Calibrating online (one of the two values, 0x100 and 0x200, that the facade reads as started).</summary>
        CAL_Calibrated = 0x200,
        CAL_CalibrationAvailable = 4096,
        CAL_ReferenceCalibrationAvailable = 8192,
        CAL_CalibrationFromVariableDescription = 16384,
        DSSTATE_DEVICE_CALIBRATION_LOCKED = 32768
    }

    /// <summary>The values of a device's measurement state (state 2).</summary>
    public enum DeviceMeasurementStateValues
    {
        /// <summary>No measurement defined, or an invalid request.</summary>
        DSMEAS_STATE_NOMEASDEF = 0,
        DEVICE_MEASUREMENT_INVALID = DSMEAS_STATE_NOMEASDEF,
        /// <summary>Measuring.</summary>
        DEV_InMeasurement = 65536,
        DEVMSM_STATE_RUNACTIVE = DEV_InMeasurement,
        dsMeasurementRunning = DEV_InMeasurement,
        DEVICE_MEASUREMENT_RUNNING = DEV_InMeasurement,
        DSMEAS_STATE_ACTIVE = DEV_InMeasurement,
        /// <summary>Idle: the data of the last measurement is collected.</summary>
        DEV_InDataCollectionDone = 131072,
        DEVICE_MEASUREMENT_INACTIVE = DEV_InDataCollectionDone,
        /// <summary>A measurement is defined and running, but not active (waiting).</summary>
        DEVMSM_STATE_RUNINACTIVE = 262144,
        dsMeasurementStopped = DEVMSM_STATE_RUNINACTIVE,
        DSMEAS_STATE_PENDING = DEVMSM_STATE_RUNINACTIVE,
        /// <summary>Stopping, waiting for the device.</summary>
        dsDEVICE_STATE_MEAS_WAIT_FOR_STOP = 524288
    }

    public enum MeasurementStateValues
    {
        dsMSRunning = DeviceMeasurementStateValues.DEV_InMeasurement
    }

    /// <summary>The values of a device's plug state (state 7).</summary>
    public enum DevicePluggedStateValues
    {
        DEVICE_PLUGGED_LIVE = 268435456,
        dsPlugged = DEVICE_PLUGGED_LIVE,
        dsUnplugged = 536870912,
        DEVICE_PLUGGED_WHILE_MEASURING = 1073741824
    }

    public enum DevicePluggedCommands
    {
        MANAGE_RESOURCES = 200,
        UNMANAGE_RESOURCES = 201
    }

    /// <summary>The state of the multi-processor DAQ system.</summary>
    public enum DAQMeasurementState
    {
        daqIdle = 0,
        dsMSDisabled = daqIdle,
        daqRunning = 1,
        dsMSMeasureRunning = daqRunning
    }

    public enum DaqStateValues
    {
        STATE_DATA_LOST = 2
    }

    /// <summary>What the device notifies through IDeviceDataSink.StateChanged.</summary>
    public enum DMStates
    {
        dsDEVICE_MEASURE_STARTED = 1,
        dsDEVICE_SYNCING,
        dsDEVICE_ONLINE_CHANGED,
        dsDEVICE_RUNMODE_CHANGED,
        dsDEVICE_PRESTOPPED,
        dsDEVICE_VARDESC_CHANGED,
        dsDEVICE_ERROR,
        dsDEVICE_SET_STEP_COUNT,
        dsDEVICE_SET_STEP,
        dsDEVICE_HW_LOGIN_STARTING,
        dsDEVICE_PROJECT_EXPERIMENT_UPDATE,
        dsDEVICE_OPRECOVERY_FINISHED
    }

    /// <summary>The notifications sent through the host's global state; other device states are forwarded by number.</summary>
    public enum GlobalNotification
    {
        contDevOnlineMeasurementAllowed = 100,
        contDevPreStopped,
        contDevVarDescHandlingFinished,
        CreateVariable,
        DeleteVariable,
        RefWorkPagechanged
    }

    public enum DevicePredefCalMemoryCommands
    {
        Off = 0,
        LoadWP,
        IgnoreWP,
        CopyIfMissingIgnore,
        AlwaysCopyOverwrite
    }

    public enum TriggerCapabilities
    {
        NoMeasurementSupport = 1,
        TriggerCapabilityDataOnly = 2,
        TriggerCapabilityDataAndTrigger = 3
    }

    public enum CaptureCapabilities
    {
        CaptureCapabilitiesNone = 0
    }

    public enum FlashOption
    {
        Complete = 0,
        RealtimeApplication,
        DeviceSettings
    }

    public enum ErrorStates
    {
    }

    public enum FileFormats
    {
    }

    public enum DeviceAutomaticReconnectConcept
    {
        AllowDeviceToUseAppDataAfterReconnecting = 1
    }

    public enum DeviceAutomaticReconnectBehaviour
    {
        DeviceAutomaticReconnectDoNothing = 0
    }

    public enum DeviceCalibrationConcepts
    {
        IMAGE_BASEDCALIBRATION_CONCEPT = 1,
        DvcApplicationOptions = 2
    }

    public enum DeviceMembershipValue
    {
        membershipByXGrid = 1
    }

    [Flags]
    public enum DSVerrideVariableOption
    {
        DSVVOActive = 2
    }
}
