// Stand-in for host types of torneTec.PlatformManagement.Automation: the members the library uses.
using System.Collections;

namespace torneTec.PlatformManagement.Automation
{
    public interface IPmBasePlatform
    {
    }

    public interface IPmPlatforms
    {
        bool AddExistingPlatform(object Index);
        bool AddExistingWithCustomName(object Index, string PlatformName);
        bool AddProjectPlatform(object Index);
        bool Contains(object Index);
        bool RemoveAll();
        IEnumerator GetEnumerator();
        int Count { get; }
        object Add(PlatformType PlatformType);
        object AddWithCustomName(PlatformType PlatformType, string PlatformName);
        object Item(object Index);
        void Remove(object Index);
        void Rename(object Index, string NewPlatformName);
    }

    public interface IPmSubstitutePlatform
    {
        bool IsAssignable { get; }
        Capabilities Capabilities { get; }
        ConnectionState ConnectionState { get; }
        object ActiveVariableDescription { get; }
        object VariableDescriptions { get; }
        PlatformType Type { get; }
        string DisplayName { get; }
        string Name { get; }
        string UniqueName { get; }
        void Connect();
        void Disconnect();
    }

}
