// Stand-in for host types of torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer (skeleton; members are added as the library uses them).
using System;

namespace torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer
{
    public interface IAddRemoveRaster
    {
    }

}
