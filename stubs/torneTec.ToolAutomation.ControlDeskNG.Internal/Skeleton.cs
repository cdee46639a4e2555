// Stand-in for host types of torneTec.ToolAutomation.ControlDeskNG.Internal: the members the library uses.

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
