// Stand-in for the host's root platform object class (torneTec.PlatformObjects).
namespace torneTec.PlatformObjects
{
    public abstract class BasePlatformNGBase
    {
        protected BasePlatformNGBase()
        {
        }
        public object/*.GetContextMenu*/ XmlParser { get; }
    }
}
