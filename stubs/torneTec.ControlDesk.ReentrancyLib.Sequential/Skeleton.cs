// Stand-in for the host's reentrancy guard (torneTec.ControlDesk.ReentrancyLib.Sequential): blocks automation calls
// while a sequence runs.
using System;

namespace torneTec.ControlDesk.ReentrancyLib.Sequential
{
    public class SequentialFunctionCaller
    {
        public static SequentialFunctionCaller Instance { get; } = new SequentialFunctionCaller();

        public bool AutomationBlocked => blocks > 0;

        private int blocks;

        /// <summary>Blocks automation calls until the returned object is disposed.</summary>
        public IDisposable BlockAutomationCall()
        {
            blocks++;
            return new Unblock(this);
        }

        private sealed class Unblock : IDisposable
        {
            private SequentialFunctionCaller owner;

            public Unblock(SequentialFunctionCaller owner)
            {
                this.owner = owner;
            }

            public void Dispose()
            {
                if (owner != null)
                {
                    owner.blocks--;
                    owner = null;
                }
            }
        }
    }
}
