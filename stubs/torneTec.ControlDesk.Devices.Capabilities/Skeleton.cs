// Stand-in for host types of torneTec.ControlDesk.Devices.Capabilities (skeleton; members are added as the library uses them).
using System;

namespace torneTec.ControlDesk.Devices.Capabilities
{
    public interface ICalibrationCapabilities
    {
    }

}
