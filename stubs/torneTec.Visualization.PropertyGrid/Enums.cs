// Stand-in for the host's enums of torneTec.Visualization.PropertyGrid; members that mean the same state share one value.

namespace torneTec.Visualization.PropertyGrid
{
    public enum HelpID
    {
        AutomaticReconnectBehaviorProperty = 1,
        DisplayStatusInformationProperty,
        EnableResynchronizationProperty,
        MeasurementServiceProperty,
        ModelExecutionModeProperty,
        ResumeOnlineCalibrationBehaviorProperty,
        StartOnlineCalibrationBehaviorProperty
    }
}
