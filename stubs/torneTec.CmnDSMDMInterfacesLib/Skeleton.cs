// Stand-in for host types of torneTec.CmnDSMDMInterfacesLib: the members the library uses.

namespace torneTec.CmnDSMDMInterfacesLib
{
    public interface IDSMeasurementFlightRecorderUpload
    {
        void Upload(string platformName, string upLoadPath);
    }

}
