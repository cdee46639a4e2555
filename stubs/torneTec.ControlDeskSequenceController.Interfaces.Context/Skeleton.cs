// Stand-in for host types of torneTec.ControlDeskSequenceController.Interfaces.Context: the members the library uses.
using torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer;

namespace torneTec.ControlDeskSequenceController.Interfaces.Context
{
    public interface ICSCContextCreateRasterService
    {
        IAddRemoveRaster AddRemoveRaster { get; set; }
        torneTec.LegacyRasterService.Interfaces.IRasterService RasterService { get; set; }
    }

}
