// Stand-in for host types of torneTec.InterfaceDefinitions.PlatformManagement (skeleton; members are added as the library uses them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.COORDINAOTRINTERFACESLib2;
using torneTec.CmnDSMDMInterfacesLib;
using torneTec.Common;
using torneTec.Common.Automation;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.Configuration;
using torneTec.Common.Container.Foundation;
using torneTec.Common.Container.Foundation.Commands;
using torneTec.Common.Container.Rta;
using torneTec.Common.Container.Rta.Implementation;
using torneTec.Common.CorePlatformManagement.Operations;
using torneTec.Common.DSERRORMODULEWRAPPERLib3;
using torneTec.Common.DataTypes;
using torneTec.Common.FeatureManager;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.MeasurementConfiguration;
using torneTec.Common.MessageHandler;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.Common.Serialization;
using torneTec.Common.ServiceProvider;
using torneTec.Common.ServiceProviderInterfaces;
using torneTec.Common.Types.Utilities;
using torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer;
using torneTec.Common.VariableFramework.RasterService.Interfaces.Provider;
using torneTec.Common.VariableFramework.RasterService.Provider.AdditionalRasterGroup;
using torneTec.Common.VariableFramework.RasterService.Provider.HardwarePolling;
using torneTec.Common.VariableFramework.RasterService.Provider.OnChange;
using torneTec.Common.VariableFramework.RasterService.Provider.TRC;
using torneTec.Common.VariableFramework.VariableDescriptionModel;
using torneTec.Common.Wizard;
using torneTec.ControlDesk.DataLogging;
using torneTec.ControlDesk.Devices.Capabilities;
using torneTec.ControlDesk.Devices.NavigatorItem;
using torneTec.ControlDesk.Devices.Raster;
using torneTec.ControlDesk.Devices.VariableDescription;
using torneTec.ControlDesk.Infrastructure.ApplicationMessaging.Events;
using torneTec.ControlDesk.Infrastructure.ServiceProvider;
using torneTec.ControlDesk.ProductMode;
using torneTec.ControlDesk.ReentrancyLib.Sequential;
using torneTec.ControlDesk.ReentrancyLib.Sync;
using torneTec.ControlDesk.StateChanges;
using torneTec.ControlDesk.VariablesManagementInterfaces;
using torneTec.ControlDesk.VariablesManagementInterfaces.Model;
using torneTec.ControlDeskSequenceController.Enums;
using torneTec.ControlDeskSequenceController.Interfaces;
using torneTec.ControlDeskSequenceController.Interfaces.Context;
using torneTec.DAQServices;
using torneTec.ExceptionLogger;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.CoreRuntime;
using torneTec.InterfaceDefinitions.DeviceInterfaces;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.LegacyRasterService;
using torneTec.LegacyRasterService.Events;
using torneTec.LegacyRasterService.Interfaces;
using torneTec.PlatformBase;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformManagement.Foundation.Utils;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformManagement.PlatformObjects.DownloadManager;
using torneTec.PlatformManagement.PlatformObjects.Messages;
using torneTec.PlatformManagement.PlatformObjects.Properties;
using torneTec.PlatformManagement.PlatformObjects.Utils;
using torneTec.PlatformManagement.Platforms;
using torneTec.PlatformObjects;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.ControlDeskPlatform;
using torneTec.PlatformObjects.RDV.Resources;
using torneTec.PlatformObjects.RasterServices;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.ToolAutomation.ControlDeskNG;
using torneTec.ToolAutomation.ControlDeskNG.Internal;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    public class EnablePlatformEventArgs : EventArgs
    {
    }

    public interface IFeatureManager
    {
        object/*as IAddPlatformProviderInternal*/ GetFeature(string arg0);
    }

    public interface IHardwareNode
    {
        IHardwareProperty GetProperty(string propertyName);
        object/*as torneTec.InterfaceDefinitions.PlatformManagement.Internal.IPlatformFacade*/ GetPropertyFacade(object arg0);
    }

    public interface IHardwareProperty
    {
    }

    public interface IPlatformRegistrationInfo
    {
    }

    public interface IPlatformTree
    {
    }

    public class RTPEventArgs : EventArgs
    {
    }

    public class GlobalStateEventArgs : EventArgs
    {
        public int/*cmp*/ StateInfo { get; }
    }

    public class ProjectExperimentEventArgs : EventArgs
    {
    }

    public interface ICalibrationEvents
    {
    }

    public interface ICommonPlatform
    {
    }

    public interface IConnectionEvents
    {
    }

    public interface IContextMenuCallback
    {
        bool GetMenuItemEnabled(object source, int commandId); /*impl ExtensionNGBase*/
        bool GetMenuItemVisible(object source, int commandId); /*impl ExtensionNGBase*/
        int GetMenuItemImage(object source, int commandId); /*impl ExtensionNGBase*/
        object InvokeMenuCommand(object source, int commandId); /*impl ExtensionNGBase*/
        string GetMenuItemText(object source, int commandId); /*impl ExtensionNGBase*/
    }

    public interface IExperimentTree
    {
        IEnumerable<IExperimentNode> FindNodes(Predicate<IExperimentNode> nodeMatcher); /*impl ExtensionNGBase*/
        IExperimentNode Root { get; } /*impl ExtensionNGBase*/
    }

    public interface IMeasurementEvents
    {
    }

    public interface IObservablePlatformCollection : IPlatformCollection
    {
        event EventHandler<PlatformCollectionEventArgs> PlatformAdded; /*impl SubstituteCollection*/
    }

    public interface IPlatformCalibration
    {
        void StopCalibration(); /*impl ExtensionNGBase*/
    }

    public interface IPlatformCollection
    {
        int Count { get; }
        System.Collections.IEnumerator GetEnumerator();
        ICommonPlatform Item(object index); /*impl SubstituteCollection*/
        IEnumerable<IPlatformObjectBase> FindAll(Predicate<IPlatformObjectBase> match); /*impl SubstituteCollection*/
    }

    public interface IPlatformGroup
    {
        IPlatformObject[] GetChildren(); /*impl ExtensionNGBase*/
    }

    public interface IPlatformInformation
    {
        bool HasPlatformInformation(PlatformInformation poInformation); /*impl ExtensionNGBase*/
        object GetPlatformInformation(PlatformInformation poInformation); /*impl ExtensionNGBase*/
    }

    public interface IPlatformMeasurement
    {
        MeasurementState GetMeasurementState();
        void FetchData();
        void PostStartMeasurement( object vaStartTime, string bstrRasterName);
        void PreStartMeasurement(string bstrRasterName);
        void SetMeasurementState(MeasurementState measurementState);
        void StartMeasurement(string bstrRasterName);
        void StopMeasurement(string bstrRasterName);
        void Synchronize();
    }

    public interface IPlatformObjectBase
    {
        string PoName { get; set; } /*impl ExtensionNGBase*/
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
    }

    public interface IRTPEvents
    {
        event EventHandler<RTPEventArgs> RealTimeApplicationLoaded; /*impl ExtensionNGBase*/
    }

    public class PlatformCollectionEventArgs : EventArgs
    {
        public bool/*cmp*/ AddSubnode { get; }
        public IEnumerable<ICommonPlatform> Platforms { get; }
    }

    public interface IRTApplicationSupportingPlatform
    {
        IEnumerable<object> RTApplications { get; }
        object/*cmp*/ LoadRTApplication(string fullPath, LoadOption option);
    }

    public interface IRealTimeApplicationPart
    {
    }

    public interface IPlatformProperties
    {
        int SetProperty(string bstrPropertyName, object vaValue); /*impl PlatformBaseSubstitute*/
    }

    public interface IResumeCalibrationMeasurement
    {
        void ResumePlatform(); /*impl ExtensionNGBase*/
    }

    public class ConnectionEventArgs : EventArgs
    {
        public bool RebootDetected { get; }
    }

    public interface IConnectionEvents2
    {
        event EventHandler<EventArgs> PlatformPlugged;  /* or += */
    }

    public interface IMultipleConnectionEvents
    {
        event EventHandler<MultipleConnectionEventArgs> PlugStatesChanged;  /* or += */
    }

    public interface IGlobalStateProvider
    {
        bool SendGlobalNotification(GlobalNotification arg0, object[] args);
        event EventHandler<GlobalStateEventArgs> GlobalNotification;
        void GetGlobalState(object arg0, out int toolState);
    }

    public interface IHardwareTree
    {
        IEnumerable<IHardwareNode> FindNodes(Predicate<IHardwareNode> match);
    }

    public interface IOnlineCalibrationProvider
    {
        void StartMeasurement(IPlatformObject platform);
        void StartOnlineCalibration(IPlatformObject platform);
        void StopMeasurement(IPlatformObject platform);
        void StopOnlineCalibration(IPlatformObject platform);
    }

    public interface IPlatformIdServer
    {
        bool AddPlatformId(string id);
        bool AddPlatformName(string displayName, string arg1);
        object/*.FirstOrDefault*/ UsedPlatformNames { get; }
        object/*as string*/ GetPlatformNameInfo(string id);
        string CreatePlatformId();
        string CreatePlatformName(string arg0, string hiddenFlag, bool arg2);
        void SetPlatformNameInfo(string id, string arg1);
    }

    public delegate void PlatformRenamedEventHandler(string id, string oldDisplayName, string newDisplayName);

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

    public interface IProjectExperimentHelper
    {
        bool IsMPMemberInExperiment(IPlatformObject member);
        bool IsPlatformInExperiment(IPlatformObject platform);
        bool IsPlatformInProject(IPlatformObject platform);
        object/*as IDSNavigatorItem7*/ GetCorrespondingMpMemberItem(IPlatformObject member, bool arg1);
        object/*as IDSNavigatorItem7*/ GetCorrespondingPlatformItem(IPlatformObject platform, bool arg1);
    }

    public interface IProjectExperimentSupportEvents
    {
        event EventHandler<ProjectExperimentEventArgs> OnExperimentClosing;
        event EventHandler<ProjectExperimentEventArgs> OnExperimentClosed;
        event EventHandler<ProjectExperimentEventArgs> OnProjectClosing;
        event EventHandler<ProjectExperimentEventArgs> OnProjectClosed;
    }

    public interface IRealTimeApplication
    {
        DateTime BuildDateTime { get; }
        string FullPath { get; }
    }

    public interface IControllableRealTimeApplication
    {
    }

    public interface IControllableRealTimeApplication2
    {
        IEnumerable<object> ApplicationParts { get; }
        object/*var*/ State { get; }
    }

    public interface INonControllableRTApplicationSupportingPlatform
    {
        bool StopRtp();
    }

    public interface IFlashSupportingPlatform
    {
        bool ClearFlash(FlashOption option);
    }

    public interface IExperimentPlatformAccess
    {
    }

    public interface IAddPlatformProviderInternal
    {
        object/*cast IPlatformIdServer*/ PlatformNameServer { get; }
        void RenamePlatformDisplaynameInternal(IPlatformObject po, string newPlatformName);
    }

    public interface IDeviceReconnect
    {
        int ReconnectPlugged();
        int ReconnectUnplugged();
        int ResumeCalibration(object calibrationBehaviour);
        int ResumeMeasurement();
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

    public interface ITransactionState
    {
        bool RequestTransaction(object arg0, string[] arg1, out Guid transactionID);
        object/*var*/ GetTransactions(Delegate arg0, bool arg1);
        void SetTransactionState(Guid transactionID, object arg1, string[] arg2);
    }

    public class GenericEnumeratorWrapper
    {
        public object CurrentObjectGetter { get; set; }
    }

    public interface IPlatformSeeker
    {
        void ApplyPlatformAssignment(object arg0, IPlatformObject platform);
    }

    public static class PfmConstants
    {
        public static int PFM_SUCCESS { get; }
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
