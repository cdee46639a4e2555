// Stand-in for host types of torneTec.InterfaceDefinitions.CoreRuntime: the members the library uses.

namespace torneTec.InterfaceDefinitions.CoreRuntime
{
    public interface IDSProject5
    {
        string ProjectRoot { get; }
    }

}
