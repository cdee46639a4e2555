// Stand-in for host types of torneTec.InterfaceDefinitions.PlatformManagement.Assignment (skeleton; members are added as the library uses them).
using System;

namespace torneTec.InterfaceDefinitions.PlatformManagement.Assignment
{
    public interface IPlatformAssignment
    {
    }

    public interface IPlatformAssignment2
    {
        IPlatformObject AssignedPlatform { get; }
    }

}
