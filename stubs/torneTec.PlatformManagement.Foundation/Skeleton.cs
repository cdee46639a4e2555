// Stand-in for host types of torneTec.PlatformManagement.Foundation: the members the library uses.
using System.Linq;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;

namespace torneTec.PlatformManagement.Foundation
{
    /// <summary>The base of the host's download steerers: the answer to a question, and the result of the download so far.</summary>
    public abstract class BaseDownloadSteerer
    {
        public DownloadResult DownloadResult { get; set; }

        /// <summary>Answers a question of the download; the base answers yes to every question.</summary>
        public virtual object Query(string name, params object[] args) => true;
    }

    public static class PlatformNameHelper
    {
        /// <summary>A platform name is not empty and holds letters, digits, '_', '-', '.' and blanks only.</summary>
        public static bool IsValidPlatformName(string newPlatformName)
        {
            return !string.IsNullOrWhiteSpace(newPlatformName) && newPlatformName.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == '.' || c == ' ');
        }
    }

}
