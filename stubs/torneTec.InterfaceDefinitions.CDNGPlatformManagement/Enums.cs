// Stand-in for the host's enums of torneTec.InterfaceDefinitions.CDNGPlatformManagement; members that mean the same state share one value.

namespace torneTec.InterfaceDefinitions.CDNGPlatformManagement
{
    public enum PlatformSpecificFileDialogResultType
    {
        Confirmed,
        Canceled
    }

    public enum PlatformSpecificFileType
    {
        Application
    }
}
