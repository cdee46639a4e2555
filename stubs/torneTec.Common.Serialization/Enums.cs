// Stand-in for the host's enums of torneTec.Common.Serialization; members that mean the same state share one value.

namespace torneTec.Common.Serialization
{
    public enum StreamMode
    {
        StreamModeRead
    }
}
