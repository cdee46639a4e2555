// Stand-in for host types of torneTec.InterfaceDefinitions.CDNGPlatformManagement (skeleton; members are added as the library uses them).
using System;

namespace torneTec.InterfaceDefinitions.CDNGPlatformManagement
{
    public interface IPlatformApplicationImageAccess
    {
    }

}
