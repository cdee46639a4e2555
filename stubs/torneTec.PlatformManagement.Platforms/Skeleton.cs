// Stand-in for host types of torneTec.PlatformManagement.Platforms: the members the library uses.

namespace torneTec.PlatformManagement.Platforms
{
    /// <summary>Loads applications onto a platform and runs them.</summary>
    public class PhsDownloadManager
    {
        public bool RtpRunning { get; private set; }

        public void StopRtp()
        {
            RtpRunning = false;
        }
    }

}
