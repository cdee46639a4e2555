// Stand-in for host types of torneTec.ToolAutomation.ControlDeskNG: the members the library uses.
using System;
using System.Collections;

namespace torneTec.ToolAutomation.ControlDeskNG
{
    public interface IXaActiveLoadableApplication
    {
        DateTime FileDateTime { get; }
        string FullName { get; }
        string Name { get; }
        string SourceFullName { get; }
        void Reload();
        void Replace(string FullName);
    }

    public interface IXaLoadableApplication
    {
        bool Active { get; }
        DateTime FileDateTime { get; }
        IXaActiveLoadableApplication Activate();
        string FullName { get; }
        string Name { get; }
        string SourceFullName { get; }
        void Remove();
    }

    public interface IXaLoadableApplications
    {
        bool Contains(string Name);
        IEnumerator GetEnumerator();
        int Count { get; }
        IXaActiveLoadableApplication Add(string FullName);
        IXaLoadableApplication Item(object Index);
    }

}
