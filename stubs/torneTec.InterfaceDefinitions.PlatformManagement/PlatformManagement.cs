// Stand-in for the host's platform management interfaces (torneTec.InterfaceDefinitions.PlatformManagement): what the
// host calls on a platform, what a platform calls on the host's features, and the event argument classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.Automation;

namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    /// <summary>The host's features, each reached by its name.</summary>
    public interface IFeatureManager
    {
        object GetFeature(string featureName);
    }

    public class EnablePlatformEventArgs : EventArgs
    {
        public EnablePlatformEventArgs(object platform)
        {
            Platform = platform;
        }

        public object Platform { get; }
    }

    public class RTPEventArgs : EventArgs
    {
        public RTPEventArgs(IRealTimeApplication application)
        {
            Application = application;
        }

        public IRealTimeApplication Application { get; }
    }

    public class GlobalStateEventArgs : EventArgs
    {
        public GlobalStateEventArgs(int stateInfo)
        {
            StateInfo = stateInfo;
        }

        public int StateInfo { get; }
    }

    public class ProjectExperimentEventArgs : EventArgs
    {
    }

    public class ConnectionEventArgs : EventArgs
    {
        public ConnectionEventArgs(bool rebootDetected)
        {
            RebootDetected = rebootDetected;
        }

        public bool RebootDetected { get; }
    }

    public class PlatformDirtyEventArgs : EventArgs
    {
        public PlatformDirtyEventArgs(List<string> names, string description)
        {
            Names = names;
            Description = description;
        }

        /// <summary>The names of the values that changed.</summary>
        public List<string> Names { get; }

        public string Description { get; }
    }

    /// <summary>A node of a real platform's hardware tree.</summary>
    public interface IHardwareNode
    {
        string HardwareType { get; }
        IHardwareProperty GetProperty(string propertyName);
        object GetPropertyFacade(PropertyFacadeType facadeType);
    }

    public interface IHardwareProperty
    {
        string Name { get; }
        object Value { get; }
    }

    public interface IHardwareTree
    {
        IEnumerable<IHardwareNode> FindNodes(Predicate<IHardwareNode> match);
    }

    public interface IPlatformRegistrationInfo
    {
    }

    public interface IPlatformTree
    {
    }

    public interface IPlatformObjectBase
    {
        string PoName { get; set; }
    }

    public interface ICommonPlatform
    {
    }

    public interface ICalibrationEvents
    {
        event EventHandler<EventArgs> PlatformOnlineCalibrationStarted;
        event EventHandler<EventArgs> PlatformOnlineCalibrationStarting;
        event EventHandler<EventArgs> PlatformOnlineCalibrationStartingFailed;
        event EventHandler<EventArgs> PlatformOnlineCalibrationStopped;
    }

    public interface IConnectionEvents
    {
        event EventHandler<EventArgs> PlatformConnected;
        event EventHandler<EventArgs> PlatformDisconnected;
        event EventHandler<EventArgs> PlatformPlugged;
        event EventHandler<EventArgs> PlatformUnplugged;
    }

    /// <summary>A real platform's plug events, with reboots reported on their own.</summary>
    public interface IConnectionEvents2
    {
        event EventHandler<EventArgs> PlatformPlugged;
        event EventHandler<EventArgs> PlatformUnplugged;
        event EventHandler<EventArgs> PlatformRebooted;
    }

    public interface IMultipleConnectionEvents
    {
        event EventHandler<MultipleConnectionEventArgs> PlugStatesChanged;
    }

    public interface IMeasurementEvents
    {
        event EventHandler<EventArgs> PlatformMeasurementDataLost;
        event EventHandler<EventArgs> PlatformMeasurementStarted;
        event EventHandler<EventArgs> PlatformMeasurementStarting;
        event EventHandler<EventArgs> PlatformMeasurementStartingFailed;
        event EventHandler<EventArgs> PlatformMeasurementStopped;
    }

    public interface IRTPEvents
    {
        event EventHandler<RTPEventArgs> RealTimeApplicationLoaded;
        event EventHandler<RTPEventArgs> RealTimeApplicationStarted;
        event EventHandler<RTPEventArgs> RealTimeApplicationStopped;
        event EventHandler<RTPEventArgs> RealTimeApplicationUnloaded;
        event EventHandler<RTPEventArgs> RealTimeApplicationTerminated;
        event EventHandler<RTPEventArgs> RealTimeApplicationUnloadAttemptUpcoming;
    }

    public interface IContextMenuCallback
    {
        bool GetMenuItemEnabled(object source, int commandId);
        bool GetMenuItemVisible(object source, int commandId);
        int GetMenuItemImage(object source, int commandId);
        object InvokeMenuCommand(object source, int commandId);
        string GetMenuItemText(object source, int commandId);
    }

    public interface IExperimentTree
    {
        IEnumerable<IExperimentNode> FindNodes(Predicate<IExperimentNode> nodeMatcher);
        IExperimentNode Root { get; }
    }

    public interface IPlatformCollection
    {
        int Count { get; }
        IEnumerator GetEnumerator();
        ICommonPlatform Item(object index);
        IEnumerable<IPlatformObjectBase> FindAll(Predicate<IPlatformObjectBase> match);
    }

    public class PlatformCollectionEventArgs : EventArgs
    {
        public PlatformCollectionEventArgs(ICommonPlatform platform, bool addSubnode)
            : this(new[] { platform }, addSubnode)
        {
        }

        public PlatformCollectionEventArgs(IEnumerable<ICommonPlatform> platforms, bool addSubnode)
        {
            Platforms = platforms;
            AddSubnode = addSubnode;
        }

        /// <summary>The first platform added or removed.</summary>
        public ICommonPlatform Platform => Platforms.FirstOrDefault();

        public IEnumerable<ICommonPlatform> Platforms { get; }

        /// <summary>Whether the tree gets a node for each added platform.</summary>
        public bool AddSubnode { get; }
    }

    public interface IObservablePlatformCollection : IPlatformCollection
    {
        event EventHandler<PlatformCollectionEventArgs> PlatformAdded;
        event EventHandler<PlatformCollectionEventArgs> PlatformRemoved;
    }

    public interface IPlatformCalibration
    {
        void StartCalibration();
        void StopCalibration();
    }

    public interface IPlatformGroup
    {
        IPlatformObject[] GetChildren();
    }

    public interface IPlatformInformation
    {
        bool HasPlatformInformation(PlatformInformation poInformation);
        object GetPlatformInformation(PlatformInformation poInformation);
    }

    public interface IPlatformMeasurement
    {
        MeasurementState GetMeasurementState();
        void FetchData();
        void PostStartMeasurement(object vaStartTime, string bstrRasterName);
        void PreStartMeasurement(string bstrRasterName);
        void SetMeasurementState(MeasurementState measurementState);
        void StartMeasurement(string bstrRasterName);
        void StopMeasurement(string bstrRasterName);
        void Synchronize();
    }

    public interface IPlatformSyncGroupMember
    {
        bool HasMasterReferenceClock { get; }
        bool SyncGroupMaster { get; set; }
        bool SyncGroupMember { get; set; }
        bool UseSimTimestamps { set; }
        bool UseTimeStampRounding { get; set; }
        object getReferenceClock();
        void disableMasterReferenceClock();
        void enableMasterReferenceClock(object masterReferenceClock);
    }

    public interface IPrepareCalibrationMeasurement
    {
        void PreparePlatform();
    }

    public interface IResumeCalibrationMeasurement
    {
        void ResumePlatform();
    }

    public interface IPlatformProperties
    {
        bool AddProperty(PlatformProperty propertyType, object property);
        bool SetProperty(PlatformProperty propertyType, object property);
    }

    /// <summary>An application on a real platform.</summary>
    public interface IRealTimeApplication
    {
        DateTime BuildDateTime { get; }
        string FullPath { get; }
    }

    public interface IRealTimeApplicationPart
    {
        string GUID { get; }
    }

    public interface IControllableRealTimeApplication
    {
        void Unload();
    }

    public interface IControllableRealTimeApplication2
    {
        IEnumerable<IRealTimeApplicationPart> ApplicationParts { get; }
        PfmApplicationState State { get; }
    }

    /// <summary>The applications of a real platform, by position.</summary>
    public interface IRealTimeApplications : IEnumerable<IRealTimeApplication>
    {
        int Count { get; }
        IRealTimeApplication Item(int index);
    }

    public interface IRTApplicationSupportingPlatform
    {
        IRealTimeApplications RTApplications { get; }

        /// <summary>Loads an application; null when it could not be loaded.</summary>
        IRealTimeApplication LoadRTApplication(string fullPath, LoadOption option);
    }

    public interface INonControllableRTApplicationSupportingPlatform
    {
        bool StopRtp();
    }

    public interface IFlashSupportingPlatform
    {
        bool ClearFlash(FlashOption option);
    }

    /// <summary>The host's global state, and the notifications platforms send through it.</summary>
    public interface IGlobalStateProvider
    {
        bool SendGlobalNotification(GlobalNotification notification, object[] args);
        event EventHandler<GlobalStateEventArgs> GlobalNotification;
        void GetGlobalState(GlobalState state, out int value);
    }

    /// <summary>The host's online calibration and measurement of the experiment's platforms.</summary>
    public interface IOnlineCalibrationProvider
    {
        void StartMeasurement(IPlatformObject platform);
        void StartOnlineCalibration(IPlatformObject platform);
        void StopMeasurement(IPlatformObject platform);
        void StopOnlineCalibration(IPlatformObject platform);
    }

    /// <summary>The host's names and ids of the experiment's platforms.</summary>
    public interface IPlatformIdServer
    {
        IEnumerable<string> UsedPlatformNames { get; }
        bool AddPlatformId(string id);
        bool AddPlatformName(string displayName, string info);
        object GetPlatformNameInfo(string name);
        void SetPlatformNameInfo(string name, string info);
        string CreatePlatformId();
        string CreatePlatformName(string baseName, string info, bool register);
    }

    public delegate void PlatformRenamedEventHandler(string id, string oldDisplayName, string newDisplayName);

    [Guid("7E3A4F20-1B2C-4D5E-8F60-718293A4B501")]
    public interface IPlatformNameProvider
    {
        event PlatformRenamedEventHandler PlatformRenamed;
    }

    public interface IPlatformRegister
    {
        IPlatformRegisterInfo RegisterInfo { get; }
    }

    public interface IProcessingUnit
    {
    }

    public interface IProcessingUnitOwningPlatform
    {
    }

    /// <summary>The host's project and experiment as far as platforms are concerned.</summary>
    public interface IProjectExperimentHelper
    {
        bool IsMPMemberInExperiment(IPlatformObject member);
        bool IsPlatformInExperiment(IPlatformObject platform);
        bool IsPlatformInProject(IPlatformObject platform);
        object GetCorrespondingMpMemberItem(IPlatformObject member, bool create);
        object GetCorrespondingPlatformItem(IPlatformObject platform, bool create);
    }

    public interface IProjectExperimentSupportEvents
    {
        event EventHandler<ProjectExperimentEventArgs> OnExperimentClosing;
        event EventHandler<ProjectExperimentEventArgs> OnExperimentClosed;
        event EventHandler<ProjectExperimentEventArgs> OnProjectClosing;
        event EventHandler<ProjectExperimentEventArgs> OnProjectClosed;
    }

    public interface IExperimentPlatformAccess
    {
    }

    /// <summary>The host's feature that adds platforms to the experiment.</summary>
    public interface IAddPlatformProviderInternal
    {
        IPlatformIdServer PlatformNameServer { get; }
        void RenamePlatformDisplaynameInternal(IPlatformObject po, string newPlatformName);
    }

    public interface IDeviceReconnect
    {
        int ReconnectPlugged();
        int ReconnectUnplugged();
        int ResumeCalibration(object calibrationBehaviour);
        int ResumeMeasurement();
    }

    /// <summary>A request of the host to change the state of some platforms together.</summary>
    public interface ITransaction
    {
        Guid ID { get; }
        TransactionType Type { get; }
        /// <summary>The platforms taking part, by name, with the state each reported.</summary>
        IDictionary<string, TransactionState> AffectedPlatforms { get; }
    }

    public interface ITransactionState
    {
        bool RequestTransaction(TransactionType type, string[] platformNames, out Guid transactionID);
        IEnumerable<ITransaction> GetTransactions(Func<ITransaction, bool> match, bool includeFinished = true);
        void SetTransactionState(Guid transactionID, TransactionState state, string[] platformNames);
    }

    /// <summary>Finds the platform and the processor that handle an assignment.</summary>
    public interface IPlatformSeeker
    {
        void ApplyPlatformAssignment(object stream, IPlatformObject platform);
    }

    /// <summary>Walks a collection and hands out what a getter makes of each element.</summary>
    public class GenericEnumeratorWrapper : IEnumerator
    {
        private readonly IEnumerator inner;

        public GenericEnumeratorWrapper(IEnumerator inner)
        {
            this.inner = inner;
        }

        public Func<IEnumerator, object> CurrentObjectGetter { get; set; }

        public object Current => CurrentObjectGetter != null ? CurrentObjectGetter(inner) : inner.Current;

        public bool MoveNext() => inner.MoveNext();

        public void Reset() => inner.Reset();
    }

    public static class PfmConstants
    {
        public const int PFM_SUCCESS = 0;
    }

    public static class PlatformManagementConstants
    {
        /// <summary>The main module number of platform management's messages.</summary>
        public const int s_PlatformManagement = 6;
        public const string s_FeatureProviderProjectExperimentSupport = "ProjectExperimentSupport";
        public const string s_FeatureProviderGlobaleStateManager = "GlobalStateManager";
        public const string PlatformSpecificFileDialogWrapperProvider = "PlatformSpecificFileDialogWrapper";
        public const string ProductSettingsProvider = "ProductSettingsProvider";
    }

    public static class PlatformManagementSettings
    {
        public const string SectionGeneralSettings = "GeneralSettings";
        public const string SettingPlatformAutomationAPIVersion = "PlatformAutomationAPIVersion";
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces
{
    public interface IMultiprocessorPlatform
    {
        IPlatformCollection Platforms { get; }
    }
}
