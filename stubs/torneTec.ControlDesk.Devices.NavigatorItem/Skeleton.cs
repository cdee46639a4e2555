// Stand-in for host types of torneTec.ControlDesk.Devices.NavigatorItem (skeleton; members are added as the library uses them).
using System;

namespace torneTec.ControlDesk.Devices.NavigatorItem
{
    public interface IVariableDescriptionNavigatorItemProvider
    {
    }

}
