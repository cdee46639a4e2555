// Stand-in for the host's platform object base classes (torneTec.PlatformManagement.PlatformObjects).
using torneTec.InterfaceDefinitions.PlatformManagement;

namespace torneTec.PlatformManagement.PlatformObjects
{
    /// <summary>A platform of the host's platform management.</summary>
    public abstract class BasePlatformNG : torneTec.PlatformObjects.BasePlatformNGBase
    {
        protected BasePlatformNG()
        {
        }

        public IFeatureManager FeatureManager { get; protected set; }
    }
}
