// Stand-in for the host's enums of torneTec.InterfaceDefinitions.PlatformManagement.Internal; members that mean the same state share one value.

namespace torneTec.InterfaceDefinitions.PlatformManagement.Internal
{
    public enum ProgressSupportActivity
    {
        Download
    }

    public enum DownloadResult
    {
        AlreadyLoaded,
        Canceled,
        drError,
        Success,
        drDownloaded,
        drDownloadedAndChecksumsEqual,
        drNoDownloadNecessary
    }

    public enum LoadOption
    {
        Online,
        ToNextStartup,
        All,
        DontLoadApplication,
        Interactive
    }

    public enum DownloadProceeding
    {
        Cancel,
        CompleteDownload
    }
}
