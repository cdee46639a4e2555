// Stand-in for host types of torneTec.ControlDesk.DataLogging (skeleton; members are added as the library uses them).
using System;

namespace torneTec.ControlDesk.DataLogging
{
    public interface IDataLoggingConfiguration
    {
    }

}
