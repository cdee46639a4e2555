// Stand-in for host types of torneTec.InterfaceDefinitions.PlatformManagement.Internal: the members the library uses.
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
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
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

namespace torneTec.InterfaceDefinitions.PlatformManagement.Internal
{
    public interface IBasePlatform
    {
        PfmCapabilities PoCapabilities { get; }
        void Connect();
    }

    public interface IEnablePlatformProperty
    {
        bool EnablePlatform { get; set; }
        bool EnablePlatformEditable { get; }
    }

    public interface IPlatformFacade
    {
    }

    public interface IAdvancedProgressProvider
    {
        int AttachToGlobalActivity(int arg0, int arg1, string arg2, int arg3);
        void ChangeDescription(int cookie, string description);
        void DetachFromGlobalActivity(int arg0);
        void Step(int cookie, int iSteps);
    }

    public interface IProgressSupport
    {
        void RegisterActivityHandler(ProgressSupportActivityHandler arg0, ProgressSupportActivity arg1);
        void UnregisterActivityHandler(ProgressSupportActivityHandler RegisteredHandler, ProgressSupportActivity ProgressSourceActivity);
    }

    public class ProgressSupportEventArgs : EventArgs
    {
        public ProgressSupportEventArgs(int progressPercent, string description)
        {
            ProgressPercent = progressPercent;
            Description = description;
        }

        public int ProgressPercent { get; }
        public string Description { get; }
    }

    public delegate void ProgressSupportActivityHandler(object sender, ProgressSupportEventArgs e);

    /// <summary>Answers the questions a download asks on its way (reload? overwrite? ...).</summary>
    public interface IDownloadSteerer
    {
        Func<string, IPlatformObject> PlatformObjectGetterFunctor { get; set; }
        DownloadResult DownloadResult { get; }
        object Query(string name, params object[] args);
    }

    public interface IDownloadSteererFactory
    {
        IDownloadSteerer NewAutomationDownloadSteerer(object owner);
        IDownloadSteerer NewInteractiveDownloadSteerer(object owner);
    }

    public interface IProductSettingsProviderInternal
    {
        /// <summary>A product setting of a section; the default when it is not set.</summary>
        object ReadSetting(string section, string name, string defaultValue, Type type);
    }

}
