// Stand-in for host types of torneTec.ControlDesk.ProductMode: the members the library uses.
using System;
using System.Runtime.InteropServices;

namespace torneTec.ControlDesk.ProductMode
{
    [Guid("8B2E4F61-7C3D-4A5E-9F10-2B3C4D5E6F70")]
    public interface IProductModeService
    {
        bool IsFullOrOperatorModeActive();
    }

}
