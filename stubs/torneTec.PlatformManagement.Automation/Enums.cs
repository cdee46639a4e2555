// Stand-in for the host's enums of platform automation (torneTec.PlatformManagement.Automation).
// The files spell several states more than one way; spellings that mean the same state share one value.
using System;

namespace torneTec.PlatformManagement.Automation
{
    [Flags]
    public enum Capabilities
    {
        CapConnect = 1,
        CapMeasure = 2,
        CalibrationOnline = 4,
        CalibrationOffline = 8
    }

    /// <summary>Whether a platform is connected to (uses) its device; matches PfmConnectionState.</summary>
    public enum ConnectionState
    {
        Disconnected = 0,
        Idle = Disconnected,
        Connected = 1,
        DeviceUsed = Connected,
        Online = Connected
    }

    /// <summary>The platform types of automation; each has the value of the PfmPlatformType of the same name.</summary>
    public enum PlatformType
    {
        PM_PLATFORM,
        DS1401,
        DsLabBox,
        FrontEndPlatform,
        MicroLabBoxI,
        MicroLabBoxIII,
        MicroLabBoxIIIA,
        OfflineSimulationPlatform,
        PlatformTypeMicroAutoBox,
        PlatformTypeMicroAutoBoxII,
        PlatformTypeSCALEXIO,
        pmXilinx_MicroLabBox,
        pmXilinx_SCALEXIO
    }

    /// <summary>A platform's measurement state: running or stopped.</summary>
    public enum MeasurementState
    {
        Stopped = 0,
        Inactive = Stopped,
        pmMeasStateIdle = Stopped,
        Running = 1,
        Active = Running,
        msRunning = Running,
        pmMeasStateRaster = Running
    }

    /// <summary>A platform's calibration state: online (calibrated) or offline, locked, or waiting for an experiment.</summary>
    public enum PlatformCalibrationState
    {
        PCS_NotCalibrated = 0,
        Offline = PCS_NotCalibrated,
        Inactive = PCS_NotCalibrated,
        pmCalStateIdle = PCS_NotCalibrated,
        PCS_Calibrated = 1,
        Calibrated = PCS_Calibrated,
        Online = PCS_Calibrated,
        pcsOnline = PCS_Calibrated,
        pmCalStateOnline = PCS_Calibrated,
        Active = PCS_Calibrated,
        Running = PCS_Calibrated,
        Locked = 2,
        SELECT_EXPERIMENT = 3
    }

    /// <summary>Whether the active calibration page is proposed; the values are the device's values of its state 4.</summary>
    public enum PlatformProposedCalibrationState
    {
        PPCS_Proposed = 2097152,
        PlatformProposedCalibrationActive = PPCS_Proposed,
        PPCS_NotProposed = 4194304,
        PlatformProposedCalibrationStop = PPCS_NotProposed
    }

    public enum AutomaticReconnectBehavior
    {
        Values = 0,
        Disable = 1,
        dsAutomaticReconnectDisabled = Disable,
        Reconnect = 2,
        WaitUntilCpuIsOnline = 3,
        dsWithCorrectExternalReconnect = 4,
        dsWithLatestCalibrationRestored = 5
    }

    public enum OnlineCalibrationBehavior
    {
        Off = 0,
        LoadWP = 1,
        DoNotCopyIgnore = 2,
        CopyIfMissingIgnore = 3,
        AlwaysCopyOverwrite = 4,
        PromptUser = 5,
        PromptUserAndDownloadConnectedVia = 6,
        Auto = 7
    }

    /// <summary>The service that measures a platform: the host's (single port) or the device's (multi-processor).</summary>
    public enum MeasurementServiceType
    {
        Host = 0,
        SinglePortMeasurementService = Host,
        MeasurementDevice = 1,
        MpMeasurementService = MeasurementDevice
    }

    public enum PlugState
    {
        Plugged = 1
    }
}
