// Stand-in for host types of torneTec.ControlDesk.ReentrancyLib.Sync: the members the library uses.
using System;

namespace torneTec.ControlDesk.ReentrancyLib.Sync
{
    /// <summary>The lock that keeps tool automation calls from running into each other; released on Dispose.</summary>
    public static class ReentrancyLock
    {
        private static readonly object ToolAutomation = new object();

        public static IDisposable GetToolautomationLock()
        {
            System.Threading.Monitor.Enter(ToolAutomation);
            return new Releaser();
        }

        private sealed class Releaser : IDisposable
        {
            public void Dispose() => System.Threading.Monitor.Exit(ToolAutomation);
        }
    }

}
