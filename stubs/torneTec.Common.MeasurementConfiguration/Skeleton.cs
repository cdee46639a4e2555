// Stand-in for host types of torneTec.Common.MeasurementConfiguration (skeleton; members are added as the library uses them).
using System;

namespace torneTec.Common.MeasurementConfiguration
{
    public enum RasterCapabilities
    {
    }

}
