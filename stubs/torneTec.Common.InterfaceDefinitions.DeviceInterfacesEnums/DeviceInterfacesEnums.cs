// Stand-in for the host's device interface enums (torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums).
namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums
{
    public enum CheckSumAlgorithm { }

    public enum HexFileFormats { File_UnknownFormat, Motorola }

    public enum MemoryImageType { }
}
