// Stand-in for the host's platform types (torneTec.InterfaceDefinitions.PlatformManagement).
using System.Collections.Generic;

namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    public enum PfmPlatformType
    {
        PM_PLATFORM,
        DS1401,
        DsLabBox,
        FrontEndPlatform,
        MicroLabBoxI,
        MicroLabBoxIII,
        MicroLabBoxIIIA,
        OfflineSimulationPlatform,
        PlatformTypeMicroAutoBox,
        PlatformTypeMicroAutoBoxII,
        PlatformTypeSCALEXIO,
        pmXilinx_MicroLabBox,
        pmXilinx_SCALEXIO
    }

    public enum PfmInterfaceConnectionType { Invalid, pmConnNet, pmConnUSB }

    public interface IPlatformSerializationBase
    {
        bool Serialize(object stream);

        bool Deserialize(object stream);
    }

    /// <summary>What the host's platform registry knows of a real platform.</summary>
    public interface IPlatformRegisterInfo
    {
        string PlatformType { get; }
        string BoardName { get; }
        string IPAddress { get; }
        int PortAddress { get; }
        string SerialNumber { get; }
        string AliasName { get; }
        string MACAddress { get; }
        PfmInterfaceConnectionType ConnectionType { get; }
        IDictionary<string, object> Configuration { get; }
        IEnumerable<IPlatformRegisterInfo> Children { get; }
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    /// <summary>A platform object of the host's platform management.</summary>
    public interface IPlatformObject : IPlatformObjectBase
    {
        string PoDisplayName { get; set; }
        string PoExperimentName { get; set; }
        object PoInternalInterfaces { get; }
        PfmPlatformType ProvidedPlatformType { get; }
    }
}
