// Stand-in for host types of torneTec.ControlDesk.Devices.Capabilities: the members the library uses.
using torneTec.Common.BasicVarDesc;

namespace torneTec.ControlDesk.Devices.Capabilities
{
    public interface ICalibrationCapabilities
    {
        bool CanReadViaCalibrationInterface(IVDVariable variable);
    }

}
