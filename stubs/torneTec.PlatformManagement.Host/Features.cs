// Stand-in for the host program's platform management features (the objects its feature manager hands out by name):
// transactions, project and experiment support, global state, platform names, online calibration, progress, dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.FeatureManager;
using torneTec.ControlDesk.StateChanges;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.ProjectExperimentInternalLib5;
using Notification = torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums.GlobalNotification;

namespace torneTec.PlatformManagement.Host
{
    /// <summary>The host's features by name, its transactions of platform state changes, and its licences (none granted).</summary>
    public class FeatureManager : IFeatureManager, ITransactionState, IDSFeatureManager
    {
        private readonly Dictionary<string, object> features = new Dictionary<string, object>();

        public List<Transaction> Transactions { get; } = new List<Transaction>();

        public object GetFeature(string featureName) => featureName != null && features.TryGetValue(featureName, out object feature) ? feature : null;

        /// <summary>Offers a feature under a name; null takes it away.</summary>
        public void SetFeature(string featureName, object feature)
        {
            if (feature == null)
            {
                features.Remove(featureName);
            }
            else
            {
                features[featureName] = feature;
            }
        }

        /// <summary>This host holds no licence, so every licence feature ("PlatformManagement.ConfigurePlatforms" among them) is off.</summary>
        public object GetFeatureValue(string featureName) => false;

        /// <summary>Refused while one of the platforms takes part in an unfinished transaction of the same type.</summary>
        public bool RequestTransaction(TransactionType type, string[] platformNames, out Guid transactionID)
        {
            transactionID = Guid.Empty;
            if (Transactions.Any(t => t.Type == type && !t.Finished && t.AffectedPlatforms.Keys.Intersect(platformNames).Any()))
            {
                return false;
            }
            Transaction transaction = new Transaction(type, platformNames);
            Transactions.Add(transaction);
            transactionID = transaction.ID;
            return true;
        }

        public IEnumerable<ITransaction> GetTransactions(Func<ITransaction, bool> match, bool includeFinished = true) =>
            Transactions.Where(t => (includeFinished || !t.Finished) && match(t)).ToList();

        /// <summary>Sets the state of the named platforms of a transaction; no names means all of them.</summary>
        public void SetTransactionState(Guid transactionID, TransactionState state, string[] platformNames)
        {
            Transaction transaction = Transactions.FirstOrDefault(t => t.ID == transactionID);
            if (transaction != null)
            {
                foreach (string name in platformNames == null || platformNames.Length == 0 ? transaction.AffectedPlatforms.Keys.ToList() : platformNames.Where(transaction.AffectedPlatforms.ContainsKey).ToList())
                {
                    transaction.AffectedPlatforms[name] = state;
                }
            }
        }
    }

    /// <summary>A request to change the state of some platforms together; finished when every platform reported Finished.</summary>
    public class Transaction : ITransaction
    {
        public Transaction(TransactionType type, IEnumerable<string> platformNames)
        {
            Type = type;
            foreach (string name in platformNames)
            {
                AffectedPlatforms[name] = TransactionState.Requested;
            }
        }

        public Guid ID { get; } = Guid.NewGuid();
        public TransactionType Type { get; }
        public IDictionary<string, TransactionState> AffectedPlatforms { get; } = new Dictionary<string, TransactionState>();
        public bool Finished => AffectedPlatforms.Values.All(s => s == TransactionState.Finished);
        public override string ToString() => Type + " " + string.Join(", ", AffectedPlatforms.Select(p => p.Key + "=" + p.Value));
    }

    /// <summary>The host's project and experiment: which platforms are in them, their navigator items, and close events.</summary>
    public class ProjectExperimentSupport : IProjectExperimentSupportEvents, IProjectExperimentHelper
    {
        private readonly Dictionary<IPlatformObject, NavigatorItem> items = new Dictionary<IPlatformObject, NavigatorItem>();

        public event EventHandler<ProjectExperimentEventArgs> OnExperimentClosing;
        public event EventHandler<ProjectExperimentEventArgs> OnExperimentClosed;
        public event EventHandler<ProjectExperimentEventArgs> OnProjectClosing;
        public event EventHandler<ProjectExperimentEventArgs> OnProjectClosed;

        public List<IPlatformObject> ExperimentPlatforms { get; } = new List<IPlatformObject>();

        /// <summary>The platforms the project holds outside any experiment.</summary>
        public List<IPlatformObject> ProjectPlatforms { get; } = new List<IPlatformObject>();

        public void CloseExperiment()
        {
            OnExperimentClosing?.Invoke(this, new ProjectExperimentEventArgs());
            OnExperimentClosed?.Invoke(this, new ProjectExperimentEventArgs());
        }

        public void CloseProject()
        {
            OnProjectClosing?.Invoke(this, new ProjectExperimentEventArgs());
            CloseExperiment();
            OnProjectClosed?.Invoke(this, new ProjectExperimentEventArgs());
        }

        public bool IsPlatformInExperiment(IPlatformObject platform) => ExperimentPlatforms.Contains(platform);

        public bool IsPlatformInProject(IPlatformObject platform) => ProjectPlatforms.Contains(platform);

        public bool IsMPMemberInExperiment(IPlatformObject member) => ExperimentPlatforms.Any(p => Members(p).Contains(member));

        public object GetCorrespondingPlatformItem(IPlatformObject platform, bool create) => Item(platform, create || IsPlatformInExperiment(platform));

        public object GetCorrespondingMpMemberItem(IPlatformObject member, bool create) => Item(member, create || IsMPMemberInExperiment(member));

        /// <summary>The navigator item of a platform or member; made on first use when create is set.</summary>
        public NavigatorItem Item(IPlatformObject platform, bool create)
        {
            if (!items.TryGetValue(platform, out NavigatorItem item) && create)
            {
                items[platform] = item = new NavigatorItem { Name = platform.PoExperimentName, DisplayName = platform.PoDisplayName };
            }
            return item;
        }

        /// <summary>The members of a multi-processor platform; none for any other platform.</summary>
        internal static List<IPlatformObject> Members(IPlatformObject platform)
        {
            List<IPlatformObject> members = new List<IPlatformObject>();
            if (platform is IMultiprocessorPlatform mp && mp.Platforms != null)
            {
                foreach (object member in mp.Platforms)
                {
                    if (member is IPlatformObject po)
                    {
                        members.Add(po);
                    }
                }
            }
            return members;
        }
    }

    /// <summary>The host's global states and the notifications platforms send through it; the event handling state is the tool's online state.</summary>
    public class GlobalStateProvider : IGlobalStateProvider
    {
        private readonly SequenceController tool;

        public GlobalStateProvider(SequenceController tool)
        {
            this.tool = tool;
        }

        public event EventHandler<GlobalStateEventArgs> GlobalNotification;

        public Dictionary<GlobalState, int> States { get; } = new Dictionary<GlobalState, int>();

        public void GetGlobalState(GlobalState state, out int value)
        {
            if (!States.TryGetValue(state, out value) && state == GlobalState.EventHandling)
            {
                value = (int)(tool.IsOnline ? ToolState.Online : ToolState.Offline);
            }
        }

        public bool SendGlobalNotification(Notification notification, object[] args)
        {
            return Notify((int)notification);
        }

        /// <summary>Tells every listener; false when one of them refused (threw), which aborts the host's state change.</summary>
        public bool Notify(int stateInfo)
        {
            try
            {
                GlobalNotification?.Invoke(this, new GlobalStateEventArgs(stateInfo));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>The host's "AddPlatform" feature: platform names and ids, and renaming, announced to IPlatformNameProvider listeners.</summary>
    public class AddPlatformProvider : IAddPlatformProviderInternal, IExperimentPlatformAccess, IPlatformNameProvider
    {
        public event PlatformRenamedEventHandler PlatformRenamed;

        public PlatformIdServer Server { get; } = new PlatformIdServer();

        public IPlatformIdServer PlatformNameServer => Server;

        public void RenamePlatformDisplaynameInternal(IPlatformObject po, string newPlatformName)
        {
            string oldName = po.PoDisplayName;
            if (string.Equals(oldName, newPlatformName, StringComparison.Ordinal))
            {
                return;
            }
            if (!Server.Rename(oldName, newPlatformName))
            {
                throw new InvalidOperationException("The platform name '" + newPlatformName + "' is already used.");
            }
            po.PoDisplayName = newPlatformName;
            PlatformRenamed?.Invoke(po.PoExperimentName, oldName, newPlatformName);
        }
    }

    /// <summary>Hands out unique platform ids and names and remembers the used ones with their info ("hidden,experiment", "inactive" ...).</summary>
    public class PlatformIdServer : IPlatformIdServer
    {
        private const string IdInfo = "id";
        private readonly Dictionary<string, string> used = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private int lastId;

        public IEnumerable<string> UsedPlatformNames => used.Keys.ToList();

        public bool AddPlatformId(string id) => Add(id, IdInfo);

        public bool AddPlatformName(string displayName, string info) => Add(displayName, info);

        public object GetPlatformNameInfo(string name) => name != null && used.TryGetValue(name, out string info) ? info : null;

        public void SetPlatformNameInfo(string name, string info)
        {
            if (name != null && used.ContainsKey(name))
            {
                used[name] = info;
            }
        }

        public string CreatePlatformId()
        {
            string id;
            do
            {
                id = "ID_" + ++lastId;
            }
            while (used.ContainsKey(id));
            used[id] = IdInfo;
            return id;
        }

        public string CreatePlatformName(string baseName, string info, bool register)
        {
            string name;
            int number = 0;
            do
            {
                name = baseName + "_" + ++number;
            }
            while (used.ContainsKey(name));
            if (register)
            {
                used[name] = info;
            }
            return name;
        }

        /// <summary>Moves a name's entry to a new name; false when the new name is taken.</summary>
        public bool Rename(string oldName, string newName)
        {
            string info = oldName != null && used.TryGetValue(oldName, out string old) ? old : "experiment";
            if (!Add(newName, info))
            {
                return false;
            }
            if (oldName != null)
            {
                used.Remove(oldName);
            }
            return true;
        }

        /// <summary>A removed platform: its id stays known as inactive (so a loaded configuration can take it again), its name is free.</summary>
        public void Release(string id, string displayName)
        {
            SetPlatformNameInfo(id, "inactive");
            if (displayName != null && !string.Equals(id, displayName, StringComparison.OrdinalIgnoreCase))
            {
                used.Remove(displayName);
            }
        }

        private bool Add(string name, string info)
        {
            if (string.IsNullOrEmpty(name) || used.ContainsKey(name))
            {
                return false;
            }
            used[name] = info;
            return true;
        }
    }

    /// <summary>The host's online calibration and measurement: sets the tool state and calls the platform the way the host does.</summary>
    public class OnlineCalibrationProvider : IOnlineCalibrationProvider
    {
        private readonly SequenceController tool;

        public OnlineCalibrationProvider(SequenceController tool)
        {
            this.tool = tool;
        }

        public List<IPlatformObject> Online { get; } = new List<IPlatformObject>();
        public List<IPlatformObject> Measuring { get; } = new List<IPlatformObject>();
        public void StartOnlineCalibration(IPlatformObject platform)
        {
            tool.IsOnline = true;
            (platform as IPrepareCalibrationMeasurement)?.PreparePlatform();
            (platform as IPlatformCalibration)?.StartCalibration();
            (platform.PoInternalInterfaces as ICalibrationStateChanges)?.OnlineCalibrationStarted(null);
            Add(Online, platform);
        }

        public void StopOnlineCalibration(IPlatformObject platform)
        {
            if (Measuring.Contains(platform))
            {
                StopMeasurement(platform);
            }
            (platform as IPlatformCalibration)?.StopCalibration();
            (platform.PoInternalInterfaces as ICalibrationStateChanges)?.OnlineCalibrationStopped(null);
            Online.Remove(platform);
            tool.IsOnline = Online.Count > 0;
        }

        public void StartMeasurement(IPlatformObject platform)
        {
            if (!Online.Contains(platform))
            {
                StartOnlineCalibration(platform);
            }
            tool.IsMeasuring = true;
            if (platform is IPlatformMeasurement measurement)
            {
                measurement.PreStartMeasurement(string.Empty);
                measurement.StartMeasurement(string.Empty);
                measurement.PostStartMeasurement(null, string.Empty);
            }
            (platform.PoInternalInterfaces as IMeasurementStateChanges)?.MeasurementStarted(null);
            Add(Measuring, platform);
        }

        public void StopMeasurement(IPlatformObject platform)
        {
            (platform as IPlatformMeasurement)?.StopMeasurement(string.Empty);
            (platform.PoInternalInterfaces as IMeasurementStateChanges)?.MeasurementStopped(null);
            // The tool stays in measuring mode until the host stops it (StandInHost.StopMeasurement).
            Measuring.Remove(platform);
        }

        private static void Add(List<IPlatformObject> list, IPlatformObject platform)
        {
            if (!list.Contains(platform))
            {
                list.Add(platform);
            }
        }
    }

    /// <summary>The host's progress bar: the activities platforms attach to, their steps and descriptions.</summary>
    public class ProgressbarProvider : IAdvancedProgressProvider
    {
        public class Activity
        {
            public int Cookie, GlobalActivity, Component, Range, Steps;
            public string Name, Description;
            public bool Attached = true;
            public override string ToString() => $"#{Cookie} {Name} (activity {GlobalActivity}, component {Component}) {Steps}/{Range}{(Description == null ? "" : " '" + Description + "'")}{(Attached ? "" : " detached")}";
        }

        public List<Activity> Activities { get; } = new List<Activity>();
        public List<string> Log { get; } = new List<string>();

        public int AttachToGlobalActivity(int globalActivity, int component, string name, int range)
        {
            Activity activity = new Activity { Cookie = Activities.Count + 1, GlobalActivity = globalActivity, Component = component, Name = name, Range = range };
            Activities.Add(activity);
            Log.Add("attach " + activity);
            return activity.Cookie;
        }

        public void ChangeDescription(int cookie, string description)
        {
            Activity activity = Get(cookie);
            activity.Description = description;
            Log.Add("describe " + activity);
        }

        public void DetachFromGlobalActivity(int cookie)
        {
            Activity activity = Get(cookie);
            activity.Attached = false;
            Log.Add("detach " + activity);
        }

        public void Step(int cookie, int iSteps)
        {
            Activity activity = Get(cookie);
            activity.Steps = Math.Min(activity.Range, activity.Steps + iSteps);
            Log.Add("step " + activity);
        }

        private Activity Get(int cookie) => Activities.FirstOrDefault(a => a.Cookie == cookie) ?? throw new ArgumentOutOfRangeException(nameof(cookie));
    }

    /// <summary>The host's property grid window ("XGridProvider").</summary>
    public class XGridProvider : IXGridProvider
    {
        public int BringToFrontCount { get; private set; }

        public void BringToFront() => BringToFrontCount++;
    }

    /// <summary>The host's platform specific open-file dialog: answers with the file set beforehand, or is cancelled when none is set.</summary>
    public class FileDialog : IPlatformSpecificFileDialogWrapper
    {
        public string Answer { get; set; }

        public PlatformSpecificFileDialogResult ShowDialog(PfmPlatformType[] platformTypes, object fileType, IntPtr parentHandle, bool multiSelect, object initialDirectory, object title)
        {
            return Answer == null
                ? new PlatformSpecificFileDialogResult { DialogResult = PlatformSpecificFileDialogResultType.Canceled, SelectedFiles = new string[0] }
                : new PlatformSpecificFileDialogResult { DialogResult = PlatformSpecificFileDialogResultType.Confirmed, SelectedFiles = new[] { Answer } };
        }
    }
}
