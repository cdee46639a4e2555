// Stand-in for the host's enums of the measurement configuration (torneTec.Common.MeasurementConfiguration).
namespace torneTec.Common.MeasurementConfiguration
{
    /// <summary>What a platform's rasters can do; the three trigger capabilities match the TriggerCapabilities of the same name.</summary>
    public enum RasterCapabilities
    {
        None = 0,
        NoMeasurementSupport = 1,
        TriggerCapabilityDataOnly = 2,
        TriggerCapabilityDataAndTrigger = 3,
        RasterNotSelected = 4,
        Default = 5,
        MeasureUsingHost = 6
    }
}
