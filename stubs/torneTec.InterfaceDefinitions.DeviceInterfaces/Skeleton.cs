// Stand-in for host types of torneTec.InterfaceDefinitions.DeviceInterfaces (skeleton; members are added as the library uses them).
using System;

namespace torneTec.InterfaceDefinitions.DeviceInterfaces
{
    public interface ISyncGroupMember
    {
    }

}
