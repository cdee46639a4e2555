// Stand-in for host types of torneTec.ControlDeskSequenceController.Interfaces (skeleton; members are added as the library uses them).
using System;

namespace torneTec.ControlDeskSequenceController.Interfaces
{
    public interface ICSCContext
    {
    }

    public interface ISequenceController
    {
    }

}
