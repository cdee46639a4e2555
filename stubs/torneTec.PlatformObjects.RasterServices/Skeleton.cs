// Stand-in for host types of torneTec.PlatformObjects.RasterServices (skeleton; members are added as the library uses them).
using System;

namespace torneTec.PlatformObjects.RasterServices
{
    public class RasterServiceProvider
    {
    }

}
