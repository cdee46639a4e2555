// Stand-in for host types of torneTec.ControlDesk.ProductMode (skeleton; members are added as the library uses them).
using System;

namespace torneTec.ControlDesk.ProductMode
{
    public interface IProductModeService
    {
    }

}
