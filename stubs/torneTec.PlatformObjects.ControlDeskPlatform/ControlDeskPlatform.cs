// Stand-in for the host's base class of experiment platforms (torneTec.PlatformObjects.ControlDeskPlatform):
// keeps what the host hands in and what is set on it in memory.
using System;
using System.Collections.Generic;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PlatformObjects.ControlDeskPlatform
{
    /// <summary>
    /// Keeps platform properties in an in-memory dictionary keyed by PlatformProperty: AddProperty
    /// refuses a key that is already present, and SetProperty overwrites. Serialize, Deserialize
    /// and RefreshPlatformTree report success without doing anything. Create stores the feature
    /// manager, builds a message wrapper, and returns false when the object handed in is not an
    /// IFeatureManager.
    /// </summary>
    public abstract class ControlDeskPlatform : BasePlatform, IDisposable
    {
        private readonly Dictionary<PlatformProperty, object> properties = new Dictionary<PlatformProperty, object>();

        protected ControlDeskPlatform()
        {
        }

        [System.ComponentModel.Browsable(false)]
        public bool Disposed { get; private set; }

        public virtual string PlatformName => PoName;

        public virtual PfmPlatformType PlatformType => PfmPlatformType.PM_PLATFORM;

        public virtual IPlatformRegistrationInfo RegistrationInfo => null;

        [System.ComponentModel.Browsable(false)]
        public virtual IPlatformTree PlatformTree => null;

        /// <summary>Keeps the feature manager the host hands in; the platform reaches the host's services through it.</summary>
        public virtual bool Create(object featureManager, object configuration)
        {
            FeatureManager = featureManager as IFeatureManager;
            MessageWrapper = new torneTec.Common.MessageHandler.MessageWrapper.MessageWrapperBase(PlatformManagementConstants.s_PlatformManagement, GetSubModuleNumber(), "Platform Management");
            return FeatureManager != null;
        }

        public virtual bool Serialize(object stream) => true;

        public virtual bool Deserialize(object stream) => true;

        public virtual bool AddProperty(PlatformProperty propertyType, object property)
        {
            if (properties.ContainsKey(propertyType))
            {
                return false;
            }
            properties[propertyType] = property;
            return true;
        }

        public virtual bool RemoveProperty(PlatformProperty propertyType) => properties.Remove(propertyType);

        public virtual bool GetProperty(PlatformProperty propertyType, out object property) => properties.TryGetValue(propertyType, out property);

        public virtual bool SetProperty(PlatformProperty propertyType, object property)
        {
            properties[propertyType] = property;
            return true;
        }

        /// <summary>The host's wizard pages for this platform; the base offers none.</summary>
        public virtual object[] ProvideWizardPages(WizardPurpose purpose, int commandID) => new object[0];

        public virtual bool RefreshPlatformTree() => true;

        protected virtual int GetSubModuleNumber() => 0;

        public void Dispose()
        {
            if (!Disposed)
            {
                Dispose(true);
                Disposed = true;
            }
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
