// Stand-in for the host's root platform object class (torneTec.PlatformObjects).
using torneTec.PlatformManagement.PlatformObjects.Utils;

namespace torneTec.PlatformObjects
{
    public abstract class BasePlatformNGBase
    {
        protected BasePlatformNGBase()
        {
        }

        /// <summary>The node types and context menus this platform's tree offers.</summary>
        [System.ComponentModel.Browsable(false)]
        public PlatformXmlParser XmlParser { get; } = new PlatformXmlParser();
    }
}
