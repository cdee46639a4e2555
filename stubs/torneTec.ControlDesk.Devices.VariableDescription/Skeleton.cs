// Stand-in for host types of torneTec.ControlDesk.Devices.VariableDescription (skeleton; members are added as the library uses them).
using System;

namespace torneTec.ControlDesk.Devices.VariableDescription
{
    public interface ISupportingSdfVariableDescription
    {
    }

    public interface ISupportingVariableDescription
    {
    }

}
