// Stand-in for host types of torneTec.ControlDesk.Devices.NavigatorItem: the members the library uses.
using torneTec.Common.VariableFramework.VariableDescriptionModel;
using torneTec.ProjectExperimentInternalLib5;

namespace torneTec.ControlDesk.Devices.NavigatorItem
{
    public interface IVariableDescriptionNavigatorItemProvider
    {
        IDSNavigatorItem7 GetParentNavigatorItemForVariableDescription(IVariableDescriptionContainer variableDescription);
    }

}
