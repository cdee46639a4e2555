// Stand-in for the host's application events (torneTec.ControlDesk.Infrastructure.ApplicationMessaging.Events):
// events sent to the rest of the host; the stand-in records and prints them.
using System.Collections.Generic;

namespace torneTec.ControlDesk.Infrastructure.ApplicationMessaging.Events
{
    public interface IApplicationEventSender
    {
        void Send(object applicationEvent);
    }

    public class ApplicationEventSender : IApplicationEventSender
    {
        public List<object> Sent { get; } = new List<object>();

        public void Send(object applicationEvent)
        {
            Sent.Add(applicationEvent);
            torneTec.Common.MessageHandler.MessageLog.Output?.WriteLine("[event] " + applicationEvent.GetType().Name);
        }
    }
}
