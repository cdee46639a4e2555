// Stand-in for the host's enums of torneTec.Common.CorePlatformManagement.Operations; members that mean the same state share one value.

namespace torneTec.Common.CorePlatformManagement.Operations
{
    public enum IncompatibilityClasses
    {
        InvalidSubId
    }
}
