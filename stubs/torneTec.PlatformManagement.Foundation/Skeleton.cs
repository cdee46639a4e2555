// Stand-in for host types of torneTec.PlatformManagement.Foundation (skeleton; members are added as the library uses them).
using System;

namespace torneTec.PlatformManagement.Foundation
{
    public abstract class BaseDownloadSteerer
    {
        public virtual object Query(string name, params object[] args) => null;
    }

}
