// Stand-in for the host's platform object base classes (torneTec.PlatformManagement.PlatformObjects): what every
// platform of the host's platform management has, kept in memory.
using System;
using torneTec.Common.Automation;
using torneTec.Common.MessageHandler;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformManagement.Platforms;

namespace torneTec.PlatformManagement.PlatformObjects
{
    /// <summary>The root of the host's platform objects.</summary>
    public abstract class BasePlatformNGBase : torneTec.PlatformObjects.BasePlatformNGBase
    {
        protected BasePlatformNGBase()
        {
        }

        /// <summary>Raised when the platform object goes away.</summary>
        public event EventHandler<EventArgs> Disposing;

        /// <summary>The experiment platform this platform is assigned to, if any.</summary>
        [System.ComponentModel.Browsable(false)]
        public object AssociatedExtension { get; set; }

        /// <summary>The platform's processor node; null while the platform has none.</summary>
        [System.ComponentModel.Browsable(false)]
        public IHardwareNode PlatformNode { get; private set; }

        /// <summary>A new automation facade of this platform.</summary>
        public virtual object NewFacade(object context) => null;

        public virtual void UpdatePlatformNode(IHardwareNode node)
        {
            PlatformNode = node;
        }

        protected void OnDisposing()
        {
            Disposing?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Switches the host's verification of a platform's values on and off.</summary>
    public class VerificationHelper
    {
        public bool VerificationEnabled { get; set; } = true;

        public bool VerificationDynamicPropertiesEnabled { get; set; }
    }

    /// <summary>A platform of the host's platform management.</summary>
    public abstract class BasePlatformNG : BasePlatformNGBase, IPlatformObject
    {
        protected string m_PlatformName;

        protected object m_RegisterInfo;

        protected STAInvoker m_STAInvokerBase = new STAInvoker();

        protected BasePlatformNG()
        {
            MessageWrapper = new MessageWrapperBase(PlatformManagementConstants.s_PlatformManagement, 0, "Platform Management");
        }

        /// <summary>Raised when a value of the platform that is saved with the experiment changes.</summary>
        public event EventHandler<PlatformDirtyEventArgs> OnPlatformDirty;

        [System.ComponentModel.Browsable(false)]
        public IFeatureManager FeatureManager { get; protected set; }

        [System.ComponentModel.Browsable(false)]
        public MessageWrapperBase MessageWrapper { get; protected set; }

        [System.ComponentModel.Browsable(false)]
        public VerificationHelper VerificationHelper { get; } = new VerificationHelper();

        [System.ComponentModel.Browsable(false)]
        public PhsDownloadManager DownloadManager { get; } = new PhsDownloadManager();

        public virtual string PoName { get; set; }

        public virtual string PoDisplayName { get; set; }

        public virtual string PoExperimentName { get; set; }

        public virtual object PoInternalInterfaces => null;

        public abstract PfmPlatformType ProvidedPlatformType { get; }

        /// <summary>Loads a real-time application onto the platform.</summary>
        public virtual DownloadResult LoadRealTimeApplication(string fullPath, BaseDownloadSteerer steerer, out IRealTimeApplication application)
        {
            application = null;
            return DownloadResult.drError;
        }

        /// <summary>Gives a message the module name it is shown under.</summary>
        public static BaseMessage NewMessageWithModuleName(BaseMessage message, string moduleName)
        {
            message.ModuleName = moduleName;
            return message;
        }

        protected void OnOnPlatformDirty(object sender, PlatformDirtyEventArgs e)
        {
            OnPlatformDirty?.Invoke(sender, e);
        }
    }

    /// <summary>An experiment platform: a platform that a platform product provides.</summary>
    public abstract class BasePlatform : BasePlatformNG
    {
        protected BasePlatform()
        {
        }

        [System.ComponentModel.Browsable(false)]
        public virtual PfmCapabilities PoCapabilities => PfmCapabilities.None;
    }
}
