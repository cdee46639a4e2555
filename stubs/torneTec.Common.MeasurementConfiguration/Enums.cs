// Stand-in for the host's enums of torneTec.Common.MeasurementConfiguration; members that mean the same state share one value.
using System;

namespace torneTec.Common.MeasurementConfiguration
{
    public enum RasterCapabilities
    {
        NoMeasurementSupport,
        TriggerCapabilityDataAndTrigger,
        TriggerCapabilityDataOnly,
        RasterNotSelected,
        None,
        Default,
        MeasureUsingHost
    }
}
