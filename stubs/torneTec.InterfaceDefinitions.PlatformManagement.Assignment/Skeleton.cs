// Stand-in for host types of torneTec.InterfaceDefinitions.PlatformManagement.Assignment: the members the library uses.

namespace torneTec.InterfaceDefinitions.PlatformManagement.Assignment
{
    /// <summary>A platform the host assigns to a real platform.</summary>
    public interface IPlatformAssignment
    {
        IAssignmentInfo AssignmentInfo { get; set; }
        void SetAssignedPlatform(IPlatformObject platform);
    }

    public interface IPlatformAssignment2
    {
        IPlatformObject AssignedPlatform { get; }
    }

}
