// Stand-in for a real-time hardware platform of the host's platform management (torneTec.PlatformManagement.PlatformObjects):
// a processor board that an experiment platform gets assigned to, with its plug state, node, menu and applications in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformManagement.PlatformObjects.DownloadManager;
using torneTec.PlatformManagement.PlatformObjects.Utils;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PlatformManagement.PlatformObjects
{
    /// <summary>A real-time hardware platform the host knows; Plug, Unplug and Reboot raise its events; a download reports its progress.</summary>
    public class HardwarePlatform : BasePlatformNG, IPlatformInformation, IConnectionEvents2, IRTPEvents, IMultipleConnectionEvents,
        IContextMenuCallback, IHardwareTree, IRTApplicationSupportingPlatform, INonControllableRTApplicationSupportingPlatform,
        IPlatformRegister, IDownloadSteererFactory, IPlatformFacade, IProgressSupport
    {
        public const int PropertiesCommand = 10, LoadApplicationCommand = 20, StopApplicationCommand = 22, RebootCommand = 31;

        private const string MenuXml = "<ExperimentNodes><Node Type=\"ProcessorBoard\">"
            + "<MenuItem ID=\"20\" Text=\"&amp;Load Application...\" /><MenuItem ID=\"22\" Text=\"&amp;Stop Application\" />"
            + "<MenuItem ID=\"31\" Text=\"Re&amp;boot\" /><MenuItem ID=\"10\" Text=\"Pr&amp;operties...\" /></Node></ExperimentNodes>";

        private readonly List<HardwareNode> nodes = new List<HardwareNode>();
        private readonly RealTimeApplications applications = new RealTimeApplications();
        private readonly PfmPlatformType platformType;
        private readonly Dictionary<ProgressSupportActivity, ProgressSupportActivityHandler> progressHandlers = new Dictionary<ProgressSupportActivity, ProgressSupportActivityHandler>();

        public HardwarePlatform(string name, PfmPlatformType platformType, string serialNumber, string ipAddress, string macAddress)
        {
            PoName = PoDisplayName = PoExperimentName = m_PlatformName = name;
            this.platformType = platformType;
            SerialNumber = serialNumber;
            IPAddress = ipAddress;
            MACAddress = macAddress;
            DefaultPath = Path.Combine(Path.GetTempPath(), name);
            XmlParser.AddNodeProperties(MenuXml);
            ProcessorNode = AddNode("ProcessorBoard");
            ProcessorNode.Properties["BoardName"] = name;
            ProcessorNode.Properties["SerialNumber"] = serialNumber;
            ProcessorNode.Properties["PlatformType"] = platformType.ToString();
            base.UpdatePlatformNode(ProcessorNode);
        }

        public event EventHandler<EventArgs> PlatformPlugged;
        public event EventHandler<EventArgs> PlatformUnplugged;
        public event EventHandler<EventArgs> PlatformRebooted;
        public event EventHandler<MultipleConnectionEventArgs> PlugStatesChanged;
        public event EventHandler<RTPEventArgs> RealTimeApplicationLoaded;
        public event EventHandler<RTPEventArgs> RealTimeApplicationStarted;
        public event EventHandler<RTPEventArgs> RealTimeApplicationStopped;
        public event EventHandler<RTPEventArgs> RealTimeApplicationUnloaded;
        public event EventHandler<RTPEventArgs> RealTimeApplicationTerminated;
        public event EventHandler<RTPEventArgs> RealTimeApplicationUnloadAttemptUpcoming;

        public override PfmPlatformType ProvidedPlatformType => platformType;
        public string SerialNumber { get; set; }
        public string IPAddress { get; set; }
        public string MACAddress { get; set; }
        public string DefaultPath { get; set; }
        public bool Plugged { get; private set; } = true;
        public HardwareNode ProcessorNode { get; }
        public IOPlatformCollection IOPlatforms { get; } = new IOPlatformCollection();

        /// <summary>The file the load command's dialog answers with; null means the dialog is cancelled.</summary>
        public string ApplicationToLoad { get; set; }

        /// <summary>The GUIDs of the parts that each application file (by full path) holds.</summary>
        public Dictionary<string, List<string>> ApplicationParts { get; } = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The menu commands invoked on this platform, in order.</summary>
        public List<int> InvokedCommands { get; } = new List<int>();

        public IRealTimeApplications RTApplications => applications;

        public IPlatformRegisterInfo RegisterInfo => new PlatformRegisterInfo
        {
            PlatformType = platformType.ToString(),
            BoardName = PoName,
            IPAddress = IPAddress,
            SerialNumber = SerialNumber,
            MACAddress = MACAddress,
            ConnectionType = string.IsNullOrEmpty(IPAddress) ? PfmInterfaceConnectionType.pmConnUSB : PfmInterfaceConnectionType.pmConnNet
        };

        public HardwareNode AddNode(string hardwareType)
        {
            HardwareNode node = new HardwareNode(hardwareType);
            nodes.Add(node);
            return node;
        }

        public IEnumerable<IHardwareNode> FindNodes(Predicate<IHardwareNode> match) => nodes.Where(n => match(n)).ToList();

        /// <summary>A null node only refreshes the platform's node, as the host's tree does.</summary>
        public override void UpdatePlatformNode(IHardwareNode node)
        {
            if (node != null)
            {
                base.UpdatePlatformNode(node);
            }
        }

        public void Plug(bool rebootDetected = false)
        {
            Plugged = true;
            PlatformPlugged?.Invoke(this, new ConnectionEventArgs(rebootDetected));
            PlugStatesChanged?.Invoke(this, new MultipleConnectionEventArgs(new[] { PoName }, new string[0]));
        }

        public void Unplug()
        {
            Plugged = false;
            PlatformUnplugged?.Invoke(this, EventArgs.Empty);
            PlugStatesChanged?.Invoke(this, new MultipleConnectionEventArgs(new string[0], new[] { PoName }));
        }

        /// <summary>Restarts the board: applications loaded into its memory are gone afterwards.</summary>
        public void Reboot()
        {
            UnloadAll();
            PlatformRebooted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The host removes the platform; whoever is assigned to it lets go.</summary>
        public void Dispose() => OnDisposing();

        public IRealTimeApplication LoadRTApplication(string fullPath, LoadOption option)
        {
            if (option == LoadOption.DontLoadApplication || !Plugged || !File.Exists(fullPath))
            {
                return option == LoadOption.DontLoadApplication ? Loaded(fullPath) : null;
            }
            UnloadAll();
            ReportProgress(ProgressSupportActivity.Download, 25, "Downloading " + Path.GetFileName(fullPath));
            ApplicationParts.TryGetValue(fullPath, out List<string> parts);
            RealTimeApplication created = new RealTimeApplication(this, fullPath, File.GetLastWriteTime(fullPath), parts ?? new List<string>());
            applications.Items.Add(created);
            ReportProgress(ProgressSupportActivity.Download, 75, "Starting " + Path.GetFileName(fullPath));
            RealTimeApplicationLoaded?.Invoke(this, new RTPEventArgs(created));
            RealTimeApplicationStarted?.Invoke(this, new RTPEventArgs(created));
            return created;
        }

        /// <summary>The application loaded from this file, if any.</summary>
        private RealTimeApplication Loaded(string fullPath) =>
            applications.Items.FirstOrDefault(a => string.Equals(a.FullPath, fullPath, StringComparison.OrdinalIgnoreCase));

        private void UnloadAll()
        {
            foreach (RealTimeApplication application in applications.Items.ToList())
            {
                Remove(application);
            }
        }

        /// <summary>Loads an application; an application already there is loaded again only when the steerer says so.</summary>
        public override DownloadResult LoadRealTimeApplication(string fullPath, BaseDownloadSteerer steerer, out IRealTimeApplication application)
        {
            RealTimeApplication loaded = Loaded(fullPath);
            if (loaded != null)
            {
                string question = loaded.State == PfmApplicationState.Running ? "ApplicationAlreadyLoaded" : "ApplicationAlreadyLoadedTerminated";
                if (!(steerer?.Query(question, fullPath, Path.GetFileNameWithoutExtension(fullPath)) is bool reload && reload))
                {
                    application = loaded;
                    return loaded.State == PfmApplicationState.Running ? DownloadResult.drNoDownloadNecessary : DownloadResult.Canceled;
                }
            }
            application = LoadRTApplication(fullPath, LoadOption.Online);
            return application == null ? DownloadResult.drError : DownloadResult.drDownloaded;
        }

        public void RegisterActivityHandler(ProgressSupportActivityHandler handler, ProgressSupportActivity activity)
        {
            progressHandlers.TryGetValue(activity, out ProgressSupportActivityHandler handlers);
            progressHandlers[activity] = handlers + handler;
        }

        public void UnregisterActivityHandler(ProgressSupportActivityHandler handler, ProgressSupportActivity activity)
        {
            progressHandlers.TryGetValue(activity, out ProgressSupportActivityHandler handlers);
            progressHandlers[activity] = handlers - handler;
        }

        /// <summary>Tells the handlers of an activity how far it is (percent of the whole).</summary>
        private void ReportProgress(ProgressSupportActivity activity, int percent, string description)
        {
            progressHandlers.TryGetValue(activity, out ProgressSupportActivityHandler handlers);
            handlers?.Invoke(this, new ProgressSupportEventArgs(percent, description));
        }

        public bool StopRtp()
        {
            if (!Plugged)
            {
                return false;
            }
            foreach (RealTimeApplication application in applications.Items.Where(a => a.State == PfmApplicationState.Running))
            {
                application.State = PfmApplicationState.Stopped;
                RealTimeApplicationStopped?.Invoke(this, new RTPEventArgs(application));
            }
            DownloadManager.StopRtp();
            return true;
        }

        /// <summary>The application stops on its own (for example it crashes); it stays loaded in that state.</summary>
        public void Terminate(IRealTimeApplication application, PfmApplicationState state = PfmApplicationState.Crashed)
        {
            ((RealTimeApplication)application).State = state;
            RealTimeApplicationTerminated?.Invoke(this, new RTPEventArgs(application));
        }

        internal void Remove(RealTimeApplication application)
        {
            RealTimeApplicationUnloadAttemptUpcoming?.Invoke(this, new RTPEventArgs(application));
            applications.Items.Remove(application);
            application.State = PfmApplicationState.Unloaded;
            RealTimeApplicationUnloaded?.Invoke(this, new RTPEventArgs(application));
        }

        public override object NewFacade(object context) => new BasePlatformNGAutomation(this, IOPlatforms);

        public IDownloadSteerer NewAutomationDownloadSteerer(object owner) => new AutomationDownloadSteerer(MessageWrapper);

        public IDownloadSteerer NewInteractiveDownloadSteerer(object owner) => new InteractiveDownloadSteerer2(MessageWrapper);

        public bool HasPlatformInformation(PlatformInformation poInformation) => GetPlatformInformation(poInformation) != null;

        public object GetPlatformInformation(PlatformInformation poInformation)
        {
            switch (poInformation)
            {
                case PlatformInformation.PlatformName: return PoName;
                case PlatformInformation.FullName: return PoName + " (" + platformType + ")";
                case PlatformInformation.PlatformIdentifier: return PoName;
                case PlatformInformation.PlatformType: return platformType;
                case PlatformInformation.SerialNumber: return SerialNumber;
                case PlatformInformation.ConnectionState: return Plugged ? PfmConnectionState.PFM_Connected : PfmConnectionState.PFM_Disconnected;
                case PlatformInformation.IsConnectedToEcu: return Plugged;
                case PlatformInformation.ProcessorState:
                    return applications.Items.Any(a => a.State == PfmApplicationState.Running) ? PfmProcessorState.ProcessorStarted : PfmProcessorState.ProcessorStopped;
                case PlatformInformation.PlatformDefaultPath: return DefaultPath;
                case PlatformInformation.PfmInfoLocation: return IPAddress;
                default: return null;
            }
        }

        private NodeContextMenuItem MenuItem(int commandId)
        {
            XmlParser.GetContextMenu("ProcessorBoard", out NodeContextMenu menu);
            return menu?.Items.FirstOrDefault(i => i.ID == commandId);
        }

        public bool GetMenuItemVisible(object source, int commandId) => MenuItem(commandId) != null;

        public bool GetMenuItemEnabled(object source, int commandId)
        {
            switch (commandId)
            {
                case LoadApplicationCommand:
                case RebootCommand: return Plugged;
                case StopApplicationCommand: return Plugged && applications.Items.Any(a => a.State == PfmApplicationState.Running);
                default: return MenuItem(commandId) != null;
            }
        }

        public int GetMenuItemImage(object source, int commandId) => 0;

        public string GetMenuItemText(object source, int commandId) => MenuItem(commandId)?.Text ?? string.Empty;

        public object InvokeMenuCommand(object source, int commandId)
        {
            InvokedCommands.Add(commandId);
            switch (commandId)
            {
                case LoadApplicationCommand: return ApplicationToLoad == null ? null : LoadRTApplication(ApplicationToLoad, LoadOption.Interactive);
                case StopApplicationCommand: return StopRtp();
                case RebootCommand: Reboot(); return true;
                case PropertiesCommand: return new Dictionary<string, object>(((HardwareNode)(source ?? ProcessorNode)).Properties);
                default: return null;
            }
        }
    }

    /// <summary>A node of a hardware platform's tree, with named properties.</summary>
    public class HardwareNode : IHardwareNode
    {
        private HardwareNodeFacade facade;

        public HardwareNode(string hardwareType)
        {
            HardwareType = hardwareType;
        }

        public string HardwareType { get; }
        public Dictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        public IHardwareProperty GetProperty(string propertyName) =>
            propertyName != null && Properties.TryGetValue(propertyName, out object value) ? new HardwareProperty(propertyName, value) : null;

        /// <summary>The node's grid object, one per node, so reads and writes meet the same object.</summary>
        public object GetPropertyFacade(PropertyFacadeType facadeType) => facade ?? (facade = new HardwareNodeFacade(this));
    }

    /// <summary>The grid object of a hardware node: the node's properties as the host's property grid shows and edits them.</summary>
    public class HardwareNodeFacade : IPlatformFacade
    {
        private readonly HardwareNode node;

        public HardwareNodeFacade(HardwareNode node)
        {
            this.node = node;
        }

        public string HardwareType => node.HardwareType;

        public string PlatformType => node.Properties.TryGetValue(nameof(PlatformType), out object value) ? (string)value : null;

        public bool ClockSynchronization
        {
            get => node.Properties.TryGetValue(nameof(ClockSynchronization), out object value) && (bool)value;
            set => node.Properties[nameof(ClockSynchronization)] = value;
        }

        /// <summary>Editable only while the clock is synchronized.</summary>
        [DependencyInvokeBinding(nameof(ClockSynchronization), true)]
        public string TimeServer
        {
            get => node.Properties.TryGetValue(nameof(TimeServer), out object value) ? (string)value : null;
            set => node.Properties[nameof(TimeServer)] = value;
        }
    }

    public class HardwareProperty : IHardwareProperty
    {
        public HardwareProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }

    /// <summary>An application loaded on a hardware platform.</summary>
    public class RealTimeApplication : IRealTimeApplication, IControllableRealTimeApplication, IControllableRealTimeApplication2
    {
        private readonly HardwarePlatform owner;

        public RealTimeApplication(HardwarePlatform owner, string fullPath, DateTime buildDateTime, IEnumerable<string> partGuids)
        {
            this.owner = owner;
            FullPath = fullPath;
            BuildDateTime = buildDateTime;
            ApplicationParts = partGuids.Select(g => (IRealTimeApplicationPart)new RealTimeApplicationPart(g)).ToList();
        }

        public string FullPath { get; }
        public DateTime BuildDateTime { get; }
        public PfmApplicationState State { get; internal set; }
        public IEnumerable<IRealTimeApplicationPart> ApplicationParts { get; }

        public void Unload()
        {
            if (State != PfmApplicationState.Unloaded)
            {
                owner.Remove(this);
            }
        }

        public override string ToString() => FullPath + " [" + State + "]";
    }

    public class RealTimeApplicationPart : IRealTimeApplicationPart
    {
        public RealTimeApplicationPart(string guid)
        {
            GUID = guid;
        }

        public string GUID { get; }
    }

    public class RealTimeApplications : IRealTimeApplications
    {
        public List<RealTimeApplication> Items { get; } = new List<RealTimeApplication>();
        public int Count => Items.Count;
        public IRealTimeApplication Item(int index) => Items[index];
        public IEnumerator<IRealTimeApplication> GetEnumerator() => Items.Cast<IRealTimeApplication>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
