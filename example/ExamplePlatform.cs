using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformAdapterObjects.ProgressHelper;
using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PlatformAdapterExample
{
    /// <summary>The smallest device extension a platform product derives from ExtensionBase; the host asks it which initial data files it takes.</summary>
    public class ExampleExtension : ExtensionBase
    {
    }

    /// <summary>The smallest platform a platform product makes: the members the base leaves to it.</summary>
    public class ExamplePlatform : ExtensionNGBase
    {
        public ExamplePlatform()
        {
            SubstituteType = typeof(ExampleSubstitute);
            RasterCapabilities = torneTec.Common.MeasurementConfiguration.RasterCapabilities.TriggerCapabilityDataAndTrigger;
        }

        public override PfmPlatformType ProvidedPlatformType => PfmPlatformType.DS1401;

        /// <summary>The reconnect concept the platform uses, as a platform product sets it.</summary>
        [System.ComponentModel.Browsable(false)]
        public torneTec.PlatformAdapterObjects.ReconnectConcepts.AutomaticReconnectConcept Reconnect { get => ReconnectConcept; set => ReconnectConcept = value; }

        /// <summary>Takes the descriptions made for its own board type, of one or more processors.</summary>
        public override bool MatchesSdfPlatformType(string sdfPlatformType, int numberOfSubVariableDescriptions)
        {
            return sdfPlatformType == ProvidedPlatformType.ToString();
        }

        /// <summary>The DAQ system of a multi-processor system's members, as the host shows it.</summary>
        [System.ComponentModel.Browsable(false)]
        public torneTec.DAQServices.IDSDaqMPSystem MembersDaqSystem => DaqSystem;

        /// <summary>The substitutes of this platform: the single one, or the members of a multi-processor system.</summary>
        [System.ComponentModel.Browsable(false)]
        public IEnumerable<PlatformBaseSubstitute> Substitutes =>
            IsSingleSystem && SubstituteSingle != null ? new[] { SubstituteSingle } : MemberCollection.OfType<PlatformBaseSubstitute>();

        /// <summary>The application container (.rta) of the platform's variable description, as a product reads it from the description's files.</summary>
        [System.ComponentModel.Browsable(false)]
        public string ApplicationFile { get; set; } = string.Empty;

        protected override string GetApplicationFileModern() => ApplicationFile;

        /// <summary>Connects each substitute's device while a platform is assigned and tells it the board's plug state.</summary>
        protected override void ManageCOMDeviceConnection(bool throwOnConnectFailure = true)
        {
            if (AssignedPlatformInternal == null)
            {
                return;
            }
            bool plugged = Equals((AssignedPlatformInternal as IPlatformInformation)?.GetPlatformInformation(PlatformInformation.IsConnectedToEcu), true);
            foreach (PlatformBaseSubstitute substitute in Substitutes.Where(s => s.ComDevice != null))
            {
                substitute.DeviceIsPlugged(plugged);
                int result = substitute.ComDevice.ConnectDevice();
                if (result != 0 && throwOnConnectFailure)
                {
                    throw new COMException("The device of " + substitute.PoDisplayName + " does not connect.", result);
                }
            }
        }

        /// <summary>Loads the application onto the assigned platform, reporting the download's progress.</summary>
        public override void HandleApplication(string applicationpath)
        {
            if (AssignedPlatformInternal is BasePlatformNG hardware && !string.IsNullOrEmpty(applicationpath))
            {
                using (new ScopedProgressHelper(ProgressedSubActivities.LoadApplication, ProgressHelper, hardware, ProgressSupportActivity.Download))
                {
                    hardware.LoadRealTimeApplication(applicationpath, new ExtensionNGBaseDownloadSteerer(this), out _);
                }
            }
        }
    }

    /// <summary>The smallest member substitute: its device, platform type, identifier and assigned platform.</summary>
    public class ExampleSubstitute : PlatformBaseSubstitute, torneTec.InterfaceDefinitions.PlatformManagement.Assignment.IPlatformAssignment2
    {
        /// <summary>A member is assigned with its platform: the platform's assigned hardware platform.</summary>
        [System.ComponentModel.Browsable(false)]
        public IPlatformObject AssignedPlatform => (Parent as torneTec.InterfaceDefinitions.PlatformManagement.Assignment.IPlatformAssignment2)?.AssignedPlatform;

        public override void CreateComDevice()
        {
            ComDevice = new StandInDevice();
        }

        public override PfmPlatformType ProvidedPlatformType => PfmPlatformType.DS1401;

        /// <summary>Takes the identifier from the description: the service id its device wrote into it (none without a description).</summary>
        protected override void GetIDFromVarDesc()
        {
            IVDDeviceInfos infos = LegacyVariableDescription?.DeviceInfos;
            Identifier = infos != null && infos.Count > 0 ? infos.Item(0).ServiceID.ToString() : string.Empty;
        }
    }
}
