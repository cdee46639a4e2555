// Stand-in for host types of torneTec.Common.DataTypes (skeleton; members are added as the library uses them).
using System;

namespace torneTec.Common.DataTypes
{
    public enum ComponentID
    {
    }

}
