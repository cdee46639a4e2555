// Stand-in for host types of torneTec.Common.DSERRORMODULEWRAPPERLib3 (skeleton; members are added as the library uses them).
using System;

namespace torneTec.Common.DSERRORMODULEWRAPPERLib3
{
    public interface _IDSMessageModule2
    {
    }

    public class MessageModuleImplClass
    {
    }

}
