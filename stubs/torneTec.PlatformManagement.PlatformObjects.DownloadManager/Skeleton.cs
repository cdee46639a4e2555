// Stand-in for the host's download steerers (torneTec.PlatformManagement.PlatformObjects.DownloadManager).
using System;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.Foundation;

namespace torneTec.PlatformManagement.PlatformObjects.DownloadManager
{
    /// <summary>A download steerer of platform management: answers a download's questions, asking the user through its message wrapper.</summary>
    public class BaseDownloadSteererNG : BaseDownloadSteerer, IDownloadSteerer
    {
        public BaseDownloadSteererNG(MessageWrapperBase messageWrapper)
        {
            MessageWrapper = messageWrapper;
        }

        public MessageWrapperBase MessageWrapper { get; }

        public Func<string, IPlatformObject> PlatformObjectGetterFunctor { get; set; }
    }

    /// <summary>The steerer of a download the user started: questions go to the user.</summary>
    public class InteractiveDownloadSteerer2 : BaseDownloadSteererNG
    {
        public InteractiveDownloadSteerer2(MessageWrapperBase messageWrapper)
            : base(messageWrapper)
        {
        }
    }

    /// <summary>The steerer of a download automation started: no question is asked.</summary>
    public class AutomationDownloadSteerer : BaseDownloadSteererNG
    {
        public AutomationDownloadSteerer(MessageWrapperBase messageWrapper)
            : base(messageWrapper)
        {
        }
    }
}
