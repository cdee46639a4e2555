// Stand-in for host types of torneTec.ToolAutomation.ControlDeskNG.Internal (skeleton; members are added as the library uses them).
using System;

namespace torneTec.ToolAutomation.ControlDeskNG.Internal
{
    public interface IXaActiveLoadableApplicationInternal
    {
    }

    public interface IXaLoadableApplicationBaseInternal
    {
    }

    public interface IXaLoadableApplicationInternal
    {
    }

    public interface IXaLoadableApplicationsInternal
    {
    }

}
