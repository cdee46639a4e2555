// Stand-in for the host's platform object base classes (torneTec.PlatformManagement.PlatformObjects).
using System;
using torneTec.Common.MessageHandler;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.Foundation;

namespace torneTec.PlatformManagement.PlatformObjects
{
    /// <summary>The root of the host's platform objects.</summary>
    public abstract class BasePlatformNGBase : torneTec.PlatformObjects.BasePlatformNGBase
    {
        protected BasePlatformNGBase()
        {
        }
        public event EventHandler<EventArgs> Disposing;  /* or += */
        public object AssociatedExtension { get; set; }
        public object NewFacade(object arg0) { throw new NotImplementedException(); }
        public void UpdatePlatformNode(IHardwareNode arg0) { }
    }

    /// <summary>A platform of the host's platform management.</summary>
    public abstract class BasePlatformNG : BasePlatformNGBase
    {
        protected BasePlatformNG()
        {
        }

        public IFeatureManager FeatureManager { get; protected set; }
        public object/*.VerificationDynamicPropertiesEnabled*/ VerificationHelper { get; }
        public object/*cast torneTec.PlatformManagement.Platforms.PhsDownloadManager*/ DownloadManager { get; }
        public virtual DownloadResult LoadRealTimeApplication(string fullPath, BaseDownloadSteerer steerer, out IRealTimeApplication application) { throw new NotImplementedException(); }
        public static BaseMessage NewMessageWithModuleName(BaseMessage baseMessage, string PoDisplayName) { throw new NotImplementedException(); }
    }

    /// <summary>An experiment platform: a platform that a platform product provides.</summary>
    public abstract class BasePlatform : BasePlatformNG
    {
        protected BasePlatform()
        {
        }

        public abstract PfmPlatformType ProvidedPlatformType { get; }
        public string PoExperimentName { get; }
        public object/*as IDeviceProperties*/ PoInternalInterfaces { get; }
        public string PoDisplayName { get; }
    }
}
