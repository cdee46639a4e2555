// Stand-in for the host's automation interfaces of platform management (torneTec.PlatformManagement.Automation).
using System.Collections;

namespace torneTec.PlatformManagement.Automation
{
    /// <summary>The I/O platforms of a platform, as automation sees them.</summary>
    public interface IPmIOPlatforms
    {
        int Count { get; }
        bool Contains(string IOPlatformName);
        IEnumerator GetEnumerator();
        object Item(object Index);
    }
}
