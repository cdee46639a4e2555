// Stand-in for host types of torneTec.PlatformManagement.PlatformObjects.Utils (skeleton; members are added as the library uses them).
using System;

namespace torneTec.PlatformManagement.PlatformObjects.Utils
{
    public class NodeContextMenu
    {
    }

    public class NodeContextMenuItem
    {
    }

    public class PlatformXmlParser
    {
    }

}
