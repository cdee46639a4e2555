// Stand-in for the host program itself: one session with its feature manager, the services it registers at start,
// the hardware platforms it knows and the platforms of its experiment.
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.CmnDSMDMInterfacesLib;
using torneTec.COORDINAOTRINTERFACESLib2;
using torneTec.Common.Configuration;
using torneTec.Common.FeatureManager;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.ControlDesk.Infrastructure.ApplicationMessaging.Events;
using torneTec.ControlDesk.Devices.VariableDescription;
using torneTec.ControlDesk.ProductMode;
using torneTec.ControlDesk.VariablesManagementInterfaces;
using torneTec.ControlDesk.VariablesManagementInterfaces.Model;
using torneTec.ControlDeskSequenceController.Enums;
using torneTec.ControlDeskSequenceController.Interfaces;
using torneTec.DAQServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.ProjectExperimentInternalLib5;
using HostServices = torneTec.Common.ServiceProvider.ServiceProvider;

namespace torneTec.PlatformManagement.Host
{
    /// <summary>A host session: Start registers every service and feature; platforms are added, connected and driven through it.</summary>
    public class StandInHost
    {
        private StandInHost(string projectRoot)
        {
            Tool = new SequenceController();
            GlobalState = new GlobalStateProvider(Tool);
            OnlineCalibration = new OnlineCalibrationProvider(Tool);
            Seeker = new PlatformSeeker(HardwarePlatforms);
            Navigator = new ExperimentNavigator(() => System.IO.Path.Combine(ProjectManager.ActiveProject.ProjectRoot ?? string.Empty, "Experiment"));
            ProjectManager.ActiveProject.ProjectRoot = projectRoot;
            FeatureManager.SetFeature(PlatformManagementConstants.s_FeatureProviderProjectExperimentSupport, Experiment);
            FeatureManager.SetFeature(PlatformManagementConstants.s_FeatureProviderGlobaleStateManager, GlobalState);
            FeatureManager.SetFeature(PlatformManagementConstants.PlatformSpecificFileDialogWrapperProvider, FileDialog);
            FeatureManager.SetFeature(PlatformManagementConstants.ProductSettingsProvider, Settings);
            FeatureManager.SetFeature("AddPlatform", AddPlatformFeature);
            FeatureManager.SetFeature("OnlineCalibrationProvider", OnlineCalibration);
            FeatureManager.SetFeature("ProgressbarProvider", Progress);
            FeatureManager.SetFeature("XGridProvider", XGrid);
            FeatureManager.SetFeature(AssignmentHelper.SeekerFeature, Seeker);
        }

        public FeatureManager FeatureManager { get; } = new FeatureManager();
        public ProjectExperimentSupport Experiment { get; } = new ProjectExperimentSupport();
        public GlobalStateProvider GlobalState { get; }
        public AddPlatformProvider AddPlatformFeature { get; } = new AddPlatformProvider();
        public OnlineCalibrationProvider OnlineCalibration { get; }
        public ProgressbarProvider Progress { get; } = new ProgressbarProvider();
        public Settings Settings { get; } = new Settings();
        public XGridProvider XGrid { get; } = new XGridProvider();
        public FileDialog FileDialog { get; } = new FileDialog();
        public PlatformSeeker Seeker { get; }
        public ExperimentNavigator Navigator { get; }
        public SequenceController Tool { get; }
        public ProductModeService ProductMode { get; } = new ProductModeService();
        public ProjectManager ProjectManager { get; } = new ProjectManager();
        public VariablesManagement VariablesManagement { get; } = new VariablesManagement();
        public Acquisition Acquisition { get; } = new Acquisition();
        public ApplicationEventSender Events { get; } = new ApplicationEventSender();
        public FlightRecorderUpload FlightRecorder { get; } = new FlightRecorderUpload();
        public VariableObjectCoordinator Coordinator { get; } = new VariableObjectCoordinator();
        public List<HardwarePlatform> HardwarePlatforms { get; } = new List<HardwarePlatform>();

        /// <summary>Starts a host session: forgets the services of an earlier one and registers this one's.</summary>
        public static StandInHost Start(string projectRoot = null)
        {
            StandInHost host = new StandInHost(projectRoot);
            HostServices.Clear();
            HostServices services = HostServices.Instance;
            services.RegisterService<IServiceProvider>(services);
            services.RegisterService<IApplicationEventSender>(host.Events);
            services.RegisterService<IVariablesManagement>(host.VariablesManagement);
            services.RegisterService<IVariablesManagementToolAutomationProvider>(host.VariablesManagement);
            services.RegisterService<IAcquisition>(host.Acquisition);
            services.RegisterService<IProductModeService>(host.ProductMode);
            services.RegisterService<IDSFeatureManager>(host.FeatureManager);
            services.RegisterService<IDSProjectManager>(host.ProjectManager);
            services.RegisterService<ISequenceController>(host.Tool);
            services.RegisterService<IReadSettings>(host.Settings);
            services.RegisterService<IPlatformNameProvider>(host.AddPlatformFeature);
            services.RegisterService<IDSMeasurementFlightRecorderUpload>(host.FlightRecorder);
            services.RegisterService<_VariableObjectCoordinator>(host.Coordinator);
            return host;
        }

        /// <summary>A hardware platform the host finds (plugged) on its network or bus.</summary>
        public HardwarePlatform AddHardwarePlatform(string name, PfmPlatformType type, string serialNumber = null, string ipAddress = null, string macAddress = null)
        {
            HardwarePlatform hardware = new HardwarePlatform(name, type, serialNumber, ipAddress, macAddress);
            HardwarePlatforms.Add(hardware);
            return hardware;
        }

        /// <summary>The hardware platform is gone from the host; a platform assigned to it lets go.</summary>
        public void RemoveHardwarePlatform(HardwarePlatform hardware)
        {
            HardwarePlatforms.Remove(hardware);
            hardware.Dispose();
        }

        /// <summary>Puts a new platform into the experiment under a fresh id and a free name (the name, else name_N); call before Create.</summary>
        public T AddPlatform<T>(T platform, string displayName) where T : IPlatformObject
        {
            PlatformIdServer server = AddPlatformFeature.Server;
            platform.PoExperimentName = server.CreatePlatformId();
            platform.PoDisplayName = server.AddPlatformName(displayName, "experiment") ? displayName : server.CreatePlatformName(displayName, "experiment", true);
            Experiment.ExperimentPlatforms.Add(platform);
            VariablesManagement.ActiveExperiment.Platforms[platform.PoExperimentName] = new ExperimentPlatform();
            return platform;
        }

        /// <summary>Takes a platform out of the experiment: disconnects it (its hardware is free again), releases its and its members' names, and disposes it.</summary>
        public void RemovePlatform(IPlatformObject platform)
        {
            if ((platform as IPlatformAssignment2)?.AssignedPlatform != null)
            {
                ((IPlatformAssignment)platform).SetAssignedPlatform(null);
            }
            IEnumerable<IPlatformObject> members = ProjectExperimentSupport.Members(platform);
            foreach (IPlatformObject po in members.Concat(new[] { platform }).ToList())
            {
                AddPlatformFeature.Server.Release(po.PoExperimentName, po.PoDisplayName);
            }
            Experiment.ExperimentPlatforms.Remove(platform);
            VariablesManagement.ActiveExperiment.Platforms.Remove(platform.PoExperimentName ?? string.Empty);
            Coordinator.Sets.Items.RemoveAll(s => s.DeviceName == platform.PoExperimentName);
            (platform as IDisposable)?.Dispose();
        }

        /// <summary>Applies the platform's assignment through the seeker; true when it got a hardware platform.</summary>
        public bool Connect(IPlatformObject platform)
        {
            Seeker.ApplyPlatformAssignment(null, platform);
            return (platform as IPlatformAssignment2)?.AssignedPlatform != null;
        }

        /// <summary>
        /// Gives a platform a variable description (null takes it away) in a sequence of the given type, as adding or
        /// reloading a description does: the platform is asked whether it supports it, then gets it. False when it
        /// does not support it. The sequence hands the platform the mapping of parts to members that it gave back when
        /// its description was last taken away; each part is then named after the member that holds it, and the
        /// platform gets its variable set.
        /// </summary>
        public bool PutVariableDescription(IPlatformObject platform, VariableDescription description, SequenceTypes sequence = SequenceTypes.Reload)
        {
            if (description != null && !((ISupportingSdfVariableDescription)platform).SupportVariableDescription(description.Container))
            {
                return false;
            }
            VariablesManagement.ActiveExperiment.Platforms[platform.PoExperimentName] = new ExperimentPlatform { ActiveVariableDescription = description };
            CSCContext context = Tool.BeginSequence(sequence), parent = (CSCContext)context.Parent;
            VariablesManagement.Mappings.TryGetValue(platform.PoExperimentName, out Dictionary<string, string> mapping);
            parent.MappingVariableDescriptionToPlatform = mapping;
            ((ISupportingVariableDescription)platform).PutVariableDescription(description, context);
            Tool.EndSequence();
            VariablesManagement.Mappings[platform.PoExperimentName] = description == null ? parent.MappingVariableDescriptionToPlatform : null;
            IEnumerable<IPlatformObject> members = ProjectExperimentSupport.Members(platform);
            VariablesManagement.MapParts(description, members.Select(m => (m.PoExperimentName, (m as _Device)?.VariableDescription)));
            if (description != null && !Coordinator.Sets.Items.Any(s => s.DeviceName == platform.PoExperimentName))
            {
                Coordinator.AddVariableSet(platform.PoExperimentName);
            }
            return true;
        }

        /// <summary>The host goes online: the tool and then each platform of the experiment.</summary>
        public void GoOnline()
        {
            Tool.IsOnline = true;
            Experiment.ExperimentPlatforms.ForEach(OnlineCalibration.StartOnlineCalibration);
        }

        public void GoOffline()
        {
            Experiment.ExperimentPlatforms.ForEach(OnlineCalibration.StopOnlineCalibration);
            Tool.IsOnline = false;
        }

        public void StartMeasurement()
        {
            Tool.IsMeasuring = true;
            Experiment.ExperimentPlatforms.ForEach(OnlineCalibration.StartMeasurement);
        }

        public void StopMeasurement()
        {
            Experiment.ExperimentPlatforms.ForEach(OnlineCalibration.StopMeasurement);
            Tool.IsMeasuring = false;
        }
    }
}
