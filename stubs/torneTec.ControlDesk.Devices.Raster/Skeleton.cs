// Stand-in for host types of torneTec.ControlDesk.Devices.Raster: the members the library uses.

namespace torneTec.ControlDesk.Devices.Raster
{
    public interface IRasterServiceProvider
    {
    }

}
