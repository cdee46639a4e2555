// Stand-in for host types of torneTec.ControlDesk.Devices.VariableDescription: the members the library uses.

namespace torneTec.ControlDesk.Devices.VariableDescription
{
    public interface ISupportingSdfVariableDescription
    {
        bool SupportVariableDescription(torneTec.Common.VariableFramework.VariableDescriptionModel.IVariableDescriptionContainer variableDescriptionContainer);
    }

    public interface ISupportingVariableDescription
    {
        void PutVariableDescription(object variableDescription, object context);
    }

}
