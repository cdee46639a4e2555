// Stand-in for the host's enums of torneTec.PlatformManagement.Automation; members that mean the same state share one value.
using System;

namespace torneTec.PlatformManagement.Automation
{
    public enum Capabilities
    {
        CapConnect,
        CapMeasure,
        CalibrationOffline,
        CalibrationOnline
    }

    public enum ConnectionState
    {
        DeviceUsed,
        Connected,
        Idle,
        Disconnected,
        Online
    }

    public enum PlatformType
    {
    }

    public enum MeasurementState
    {
        Active,
        Inactive,
        pmMeasStateIdle,
        Stopped,
        pmMeasStateRaster,
        Running,
        msRunning
    }

    public enum PlatformCalibrationState
    {
        SELECT_EXPERIMENT,
        Offline,
        PCS_Calibrated,
        PCS_NotCalibrated,
        pmCalStateIdle,
        Inactive,
        Online,
        Active,
        Calibrated,
        Locked,
        pcsOnline,
        pmCalStateOnline,
        Running
    }

    public enum PlatformProposedCalibrationState
    {
        PPCS_NotProposed,
        PPCS_Proposed,
        PlatformProposedCalibrationActive,
        PlatformProposedCalibrationStop
    }

    public enum AutomaticReconnectBehavior
    {
        Values,
        Disable,
        Reconnect,
        WaitUntilCpuIsOnline,
        dsAutomaticReconnectDisabled,
        dsWithCorrectExternalReconnect,
        dsWithLatestCalibrationRestored
    }

    public enum OnlineCalibrationBehavior
    {
        Auto,
        AlwaysCopyOverwrite,
        CopyIfMissingIgnore,
        DoNotCopyIgnore,
        LoadWP,
        Off,
        PromptUser,
        PromptUserAndDownloadConnectedVia
    }

    public enum MeasurementServiceType
    {
        Host,
        MeasurementDevice,
        MpMeasurementService,
        SinglePortMeasurementService
    }

    public enum PlugState
    {
        Plugged
    }
}
