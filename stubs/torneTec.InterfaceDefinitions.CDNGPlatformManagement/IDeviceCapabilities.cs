// Stand-in for the host's device capability interface (torneTec.InterfaceDefinitions.CDNGPlatformManagement).
namespace torneTec.InterfaceDefinitions.CDNGPlatformManagement
{
    public interface IDeviceCapabilities
    {
        string[] SupportedInitialDataFileExtensions { get; }

        bool SupportsInitialDataFileByExtension(string initialDataFile);
    }
}
