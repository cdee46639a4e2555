// Stand-in for host types of torneTec.ControlDesk.DataLogging: the members the library uses.

namespace torneTec.ControlDesk.DataLogging
{
    public interface IDataLoggingConfiguration
    {
    }

}
