// Stand-in for host types of torneTec.Common.VariableFramework.RasterService.Interfaces.Provider (skeleton; members are added as the library uses them).
using System;

namespace torneTec.Common.VariableFramework.RasterService.Interfaces.Provider
{
    public interface IRasterProvider
    {
    }

}
