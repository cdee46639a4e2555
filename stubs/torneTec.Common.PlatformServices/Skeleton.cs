// Stand-in for host types of torneTec.Common.PlatformServices (skeleton; members are added as the library uses them).
using System;

namespace torneTec.Common.PlatformServices
{
    public class SimplePlatformConfigurationSerializer
    {
    }

}
