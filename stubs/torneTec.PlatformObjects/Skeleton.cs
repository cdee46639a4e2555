// Stand-in for host types of torneTec.PlatformObjects (skeleton; members are added as the library uses them).
using System;

namespace torneTec.PlatformObjects
{
    public enum AutomaticReconnectBehavior
    {
    }

    public enum MeasurementServiceType
    {
    }

    public enum OnlineCalibrationBehavior
    {
    }

}
