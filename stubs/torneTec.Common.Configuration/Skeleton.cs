// Stand-in for host types of torneTec.Common.Configuration: the members the library uses.

namespace torneTec.Common.Configuration
{
    public interface IReadSettings
    {
        int ReadInt32(string sectionName, string autoReconnectWaitTimeName, int autoReconnectDefaultWaitTimeInSec);
    }

}
