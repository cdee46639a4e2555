// Stand-in for host types of torneTec.Common.MessageHandler (skeleton; members are added as the library uses them).
using System;

namespace torneTec.Common.MessageHandler
{
    public interface IMessageHandler
    {
    }

}
