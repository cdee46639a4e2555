// Stand-in for host types of torneTec.ControlDeskSequenceController.Interfaces.Context (skeleton; members are added as the library uses them).
using System;

namespace torneTec.ControlDeskSequenceController.Interfaces.Context
{
    public interface ICSCContextCreateRasterService
    {
    }

}
