// Stand-in for host types of torneTec.Common.VariableFramework.VariableDescriptionModel (skeleton; members are added as the library uses them).
using System;

namespace torneTec.Common.VariableFramework.VariableDescriptionModel
{
    public interface IVariableDescriptionContainer
    {
    }

}
