// Stand-in for the host's enums of torneTec.Common.Wizard; members that mean the same state share one value.
using System;

namespace torneTec.Common.Wizard
{
    [Flags]
    public enum SupportedPages
    {
        None = 0,
        Common = 1
    }
}
