// Stand-in for host types of torneTec.ProjectExperimentInternalLib5 (skeleton; members are added as the library uses them).
using System;

namespace torneTec.ProjectExperimentInternalLib5
{
    public interface IDSNavigatorItem7
    {
    }

    public interface IDSNavigatorItems
    {
    }

    public interface IDSProjectManager
    {
    }

}
