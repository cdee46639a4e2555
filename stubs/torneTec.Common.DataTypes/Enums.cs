// Stand-in for the host's enums of torneTec.Common.DataTypes; members that mean the same state share one value.

namespace torneTec.Common.DataTypes
{
    public enum ComponentID
    {
        DPU,
        MPU
    }
}
