// Stand-in for host types of torneTec.COORDINAOTRINTERFACESLib2 (skeleton; members are added as the library uses them).
using System;

namespace torneTec.COORDINAOTRINTERFACESLib2
{
    public interface IVariableSetEvents
    {
    }

    public interface _VariableSet
    {
    }

    public interface _VariableSets
    {
    }

    public interface _VariableObjectCoordinator
    {
    }

}
