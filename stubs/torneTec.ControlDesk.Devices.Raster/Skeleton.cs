// Stand-in for host types of torneTec.ControlDesk.Devices.Raster (skeleton; members are added as the library uses them).
using System;

namespace torneTec.ControlDesk.Devices.Raster
{
    public interface IRasterServiceProvider
    {
    }

}
