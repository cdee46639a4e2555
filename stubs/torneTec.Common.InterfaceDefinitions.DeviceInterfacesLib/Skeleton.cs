// Stand-in for host types of torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib (skeleton; members are added as the library uses them).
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

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib
{
    public interface ICaptureCapabilities
    {
        CaptureCapabilities CaptureCapabilities { get; } /*impl ExtensionNGExperimentFacade*/
    }

    public interface IDeviceCalibration
    {
        int ExportMemoryImage(int lImageId, string bstrPathName, HexFileFormats hefifoFileFormat); /*impl ExtensionNGExperimentFacade*/
        int GetActiveMemoryImage(out int plImageId); /*impl ExtensionNGExperimentFacade*/
        int GetMemoryImageId(int lImageType, out int plImageId); /*impl ExtensionNGExperimentFacade*/
        int Read(object punkVDERead, ref object ppunkVSReadData); /*impl ExtensionNGExperimentFacade*/
        int RemoveMemoryImage(int lImageId); /*impl ExtensionNGExperimentFacade*/
    }

    public interface IDeviceCalibration2
    {
        int AddMemoryImage(MemoryImageType meimtyType, int lSourceImage, out int plImageId); /*impl ExtensionNGExperimentFacade*/
        int GetMemoryImageAttribute(int lImageId, int lAttribute, out object pvaAttribute); /*impl ExtensionNGExperimentFacade*/
        int LoadMemoryImage(int lImageId, string bstrPathName, HexFileFormats hefifoFormat); /*impl ExtensionNGExperimentFacade*/
    }

    public interface IDeviceCalibration3
    {
        int ReadFromImage(int lImageId, object punkVDERead, ref object ppunkVSReadData); /*impl ExtensionNGExperimentFacade*/
    }

    public interface IDeviceCalibration4
    {
        int ActivateCalibrationConcept(); /*impl ExtensionNGExperimentFacade*/
        int AddMemoryImage(MemoryImageType meimtyType, int lSourceImage, out int plImageId); /*impl ExtensionNGExperimentFacade*/
        int ApplyAdjustment(int lImageId); /*impl ExtensionNGExperimentFacade*/
        int CalculateCheckSum(int lMemoryImage, CheckSumAlgorithm chsualCheckAlgorithm); /*impl ExtensionNGExperimentFacade*/
        int CalculateSegmentCheckSum(int lMemoryImage, object punkSegment, int lCheckAlgorithm, out object pvaResult); /*impl ExtensionNGExperimentFacade*/
        int CancelAdjustment(int lImageId); /*impl ExtensionNGExperimentFacade*/
        int CheckConsistency(ref object pvaResult); /*impl ExtensionNGExperimentFacade*/
        int DeactivateCalibrationConcept(); /*impl ExtensionNGExperimentFacade*/
        int DeleteCacheFile(int lImageId); /*impl ExtensionNGExperimentFacade*/
        int Download(); /*impl ExtensionNGExperimentFacade*/
        int DownloadMemoryImage(int lImageId, ref object pvaInfo); /*impl ExtensionNGExperimentFacade*/
        int DownloadVariableFromImage(int lImageId, object punkVDE, object punkVS); /*impl ExtensionNGExperimentFacade*/
        int ExportMemoryImage(int lImageId, string bstrPathName, HexFileFormats hefifoFileFormat); /*impl ExtensionNGExperimentFacade*/
        int GetActiveMemoryImage(out int plImageId); /*impl ExtensionNGExperimentFacade*/
        int GetMemoryImage(int lImageId, ref object ppmemimIMemoryImage); /*impl ExtensionNGExperimentFacade*/
        int GetMemoryImageAttribute(int lImageId, int lAttribute, out object pvaAttribute); /*impl ExtensionNGExperimentFacade*/
        int GetMemoryImageCount(out int plImageCount); /*impl ExtensionNGExperimentFacade*/
        int GetMemoryImageId(int lImageType, out int plImageId); /*impl ExtensionNGExperimentFacade*/
        int LoadHexFile(string bstrPathName, HexFileFormats hefifoFormat = HexFileFormats.File_UnknownFormat); /*impl ExtensionNGExperimentFacade*/
        int LoadMemoryImage(int lImageId, string bstrPathName, HexFileFormats hefifoFormat); /*impl ExtensionNGExperimentFacade*/
        int Read(object punkVDERead, ref object ppunkVSReadData); /*impl ExtensionNGExperimentFacade*/
        int ReadDirect(ref object pvaMemoryContentArray); /*impl ExtensionNGExperimentFacade*/
        int ReadFromImage(int lImageId, object punkVDERead, ref object ppunkVSReadData); /*impl ExtensionNGExperimentFacade*/
        int ReadFromImageDirect(int lImageId, ref object ppunkMemoryContent); /*impl ExtensionNGExperimentFacade*/
        int RemoveMemoryImage(int lImageId); /*impl ExtensionNGExperimentFacade*/
        int RequestPermission(int lRequestType, int lParameter); /*impl ExtensionNGExperimentFacade*/
        int ReturnPermission(int lRequestType, int lParameter); /*impl ExtensionNGExperimentFacade*/
        int SaveMemoryImage(int lImageId, ref string pbstrPathName, HexFileFormats hefifoFileFormat); /*impl ExtensionNGExperimentFacade*/
        int SetActiveMemoryImage(int lImageId); /*impl ExtensionNGExperimentFacade*/
        int SetConnections(object punkVDEs, out object punkStates, out object punkPurposeStrings, object vaAllConnections); /*impl ExtensionNGExperimentFacade*/
        int SetMemoryImageAttribute(int lImageId, int lAttribute, object vaAttribute); /*impl ExtensionNGExperimentFacade*/
        int Upload(); /*impl ExtensionNGExperimentFacade*/
        int UploadMemoryImage(int lImageId, ref object pvaInfo); /*impl ExtensionNGExperimentFacade*/
        int UploadVariableToImage(int lImageId, object punkVDE, object punkVS); /*impl ExtensionNGExperimentFacade*/
        int Write(object punkVDEWrite, object punkVSWrite); /*impl ExtensionNGExperimentFacade*/
        int WriteDirect(object vaMemoryContentArray); /*impl ExtensionNGExperimentFacade*/
        int WriteToImage(int lImageId, object punkVDEWrite, object ppunkVSWrite); /*impl ExtensionNGExperimentFacade*/
        int WriteToImageDirect(int lImageId, object punkMemoryContent); /*impl ExtensionNGExperimentFacade*/
    }

    public interface IDeviceDataSink
    {
        int StateChanged(int lState, object vaParam1, object vaParam2, object vaParam3);
        int Update(int lParameter);
    }

    public interface IDeviceDataSink2
    {
        int StateChanged(int lState, object vaParam1, object vaParam2, object vaParam3);
        int Update(int lParameter);
    }

    public interface IDeviceFlashManagement
    {
    }

    public interface IDeviceMeasurement
    {
        int AddMeasurementRaster(object vauniraRate, out string pbstrRasterName); /*impl ExtensionNGExperimentFacade*/
        int AddMeasurementRasterXAxis(object punkVOCallback, string bstrRasterName, out string pbstrSignalName); /*impl ExtensionNGExperimentFacade*/
        int AddMeasurementSignal(object punkVDE, object punkVOCallback, string bstrRasterName, string bstrKey, out string pbstrSignalName); /*impl ExtensionNGExperimentFacade*/
        int InitializeMeasurement(); /*impl ExtensionNGExperimentFacade*/
        int RemoveMeasurementRaster(string bstrRasterName); /*impl ExtensionNGExperimentFacade*/
        int RemoveMeasurementSignal(string bstrRasterName, string bstrSignalName); /*impl ExtensionNGExperimentFacade*/
        int Synchronize(); /*impl ExtensionNGExperimentFacade*/
    }

    public interface IDeviceMeasurement2
    {
        int FetchData(); /*impl ExtensionNGExperimentFacade*/
        int PostStartMeasurement(object vaStartTime, string bstrRasterName); /*impl ExtensionNGExperimentFacade*/
        int PreStartMeasurement(string bstrRasterName); /*impl ExtensionNGExperimentFacade*/
        int StartMeasurement(string bstrRasterName); /*impl ExtensionNGExperimentFacade*/
        int StopMeasurement(string bstrRasterName); /*impl ExtensionNGExperimentFacade*/
        int Synchronize(); /*impl ExtensionNGExperimentFacade*/
    }

    public interface IDeviceMeasurement3
    {
        int VOCOnNewVardescHandlingFinished(); /*impl ExtensionNGExperimentFacade*/
    }

    public interface IDeviceMemorySegments
    {
        bool EnableMemorySegmentBasedEcuImageCreation { get; set; } /*impl ExtensionNGExperimentFacade*/
        int AddMemorySegment(string bstrSegmnetName, object punkUnknown); /*impl ExtensionNGExperimentFacade*/
        int GetMemorySegment(string bstrSegmentName, out object ppunkSegment); /*impl ExtensionNGExperimentFacade*/
        int GetSegmentCount(out int plVal); /*impl ExtensionNGExperimentFacade*/
        int NewMemorySegment(string bstrSegmentName, out object ppunkSegment); /*impl ExtensionNGExperimentFacade*/
        int RemoveMemorySegment(string bstrSegmentName); /*impl ExtensionNGExperimentFacade*/
        int VerifyMemorySegments(out int plValid, string bstrSegmentParent, string bstrSegmentInclusion); /*impl ExtensionNGExperimentFacade*/
        object GetMemorySegments(int lAttribute); /*impl ExtensionNGExperimentFacade*/
    }

    public interface IDevicePlatformNG
    {
        int DeviceIsPlugged(bool bPlugged); /*impl ExtensionNGExperimentFacade*/
    }

    public interface IDevicePrerequisites
    {
        bool MustDisconnectBeforeVariableDescriptionReplacement { get; } /*impl ExtensionNGExperimentFacade*/
    }

    public interface IDeviceProperties
    {
        int AddProperty(string bstrPropertyName, object vaValue); /*impl ExtensionNGExperimentFacade*/
        int GetProperty(string bstrPropertyName, out object vaValue); /*impl ExtensionNGExperimentFacade*/
        int GetPropertyAttribute(string bstrPropertyName, int lPropertyAttribute, out object pvaAttribute); /*impl ExtensionNGExperimentFacade*/
        int GetPropertyAttributeByIndex(int lPropertyIndex, int lPropertyAttribute, out object pvaAttribute); /*impl ExtensionNGExperimentFacade*/
        int GetPropertyByIndex(int lPropertyIndex, out object pvaValue); /*impl ExtensionNGExperimentFacade*/
        int GetPropertyCount(out int plVal); /*impl ExtensionNGExperimentFacade*/
        int GetPropertyPageInfo(int lPageType, object punkPage, out string pbstrCaption, out object ppunkPropertyNames, out int plCookie); /*impl ExtensionNGExperimentFacade*/
        int GetPropertyVisualisation(string bstrPropertyName, int lPropertyVisualisation, out object pvaValue); /*impl ExtensionNGExperimentFacade*/
        int RemoveProperty(string bstrPropertyName); /*impl ExtensionNGExperimentFacade*/
        int SetProperty(string bstrPropertyName, object vaValue); /*impl ExtensionNGExperimentFacade*/
        int SetPropertyAttribute(string bstrPropertyName, int lPropertyAttribute, object vaAttribute); /*impl ExtensionNGExperimentFacade*/
        int SetPropertyAttributeByIndex(int lPropertyIndex, int lPropertyAttribute, object vaAttribute); /*impl ExtensionNGExperimentFacade*/
        int SetPropertyByIndex(int lPropertyIndex, object vaValue); /*impl ExtensionNGExperimentFacade*/
        int SetPropertyVisualisation(string bstrPropertyName, int lPropertyVisualisation, object vaValue); /*impl ExtensionNGExperimentFacade*/
        int UnadvicePropertyPageInfo(int lCookie); /*impl ExtensionNGExperimentFacade*/
    }

    public interface IDeviceProperties2
    {
        int AddProperty(string bstrPropertyName, object vaValue); /*impl ExtensionNGExperimentFacade*/
        int GetProperty(string bstrPropertyName, out object vaValue); /*impl ExtensionNGExperimentFacade*/
        int IsDirty(); /*impl ExtensionNGExperimentFacade*/
        int IsProperty(string bstrPropertyName); /*impl ExtensionNGExperimentFacade*/
        int SetProperty(string bstrPropertyName, object vaValue); /*impl ExtensionNGExperimentFacade*/
        void SetDirty(bool value); /*impl ExtensionNGExperimentFacade*/
    }

    public interface IDeviceRealtimeApplication
    {
    }

    public interface IDeviceState
    {
        int GetState(int lStateId, out object pvaStateValue); /*impl ExtensionNGExperimentFacade*/
        int GetStateDescription(int lStateId, out string pbstrStateDescription, out object pvaStateValue); /*impl ExtensionNGExperimentFacade*/
        int NotifyGlobalState(int lGlobalState, int lNewValue, int lOldValue, object vaParam1, object vaParam2, object vaParam3); /*impl ExtensionNGExperimentFacade*/
        int PerformGlobalNotification(int lNotificationId, object vaParam1, object vaParam2, object vaParam3); /*impl ExtensionNGExperimentFacade*/
        int PostNotifyGlobalState(int lGlobalState, int lNewValue, int lOldValue, object vaParam1, object vaParam2, object vaParam3); /*impl ExtensionNGExperimentFacade*/
        int PreNotifyGlobalState(int lGlobalState, int lNewValue, int lOldValue, object vaParam1, object vaParam2, object vaParam3); /*impl ExtensionNGExperimentFacade*/
        int SetState(int lStateId, object vaStateValue); /*impl ExtensionNGExperimentFacade*/
    }

    public interface IDeviceState2
    {
        int GetState(int lStateId, out object pvaStateValue); /*impl ExtensionNGExperimentFacade*/
        int GetStateAttribute(int lStateId, int lStateAttribute, out object pvaAttribute); /*impl ExtensionNGExperimentFacade*/
        int SetState(int lStateId, object vaStateValue); /*impl ExtensionNGExperimentFacade*/
        int SetStateAttribute(int lStateId, int lStateAttribute, object vaAttribute); /*impl ExtensionNGExperimentFacade*/
    }

    public interface IMeasurementConfiguration
    {
        int AddRasterConfiguration(string bstrRasterName, object punkRasterConfiguration); /*impl ExtensionNGExperimentFacade*/
        int RemoveRasterConfiguration(string bstrRasterName); /*impl ExtensionNGExperimentFacade*/
    }

    public interface IMeasurementDeviceEvents
    {
    }

    public interface IReferenceClock
    {
        bool ConversionParametersUsable { get; }
        double MacroTickMeaning { get; }
        double MicroTickMeaning { get; }
        int GetConversionParameters(out double dSlope, out double dIntercept, out double dOffsetX);
        int GetCurrentInterval(out long maxVal, out long minVal);
        int GetOldConversionParameters(out double dSlope, out double dIntercept, out double dOffsetX);
        int RecalcTargetStartTime(int reason, long firstCandidate, long lastCandidate);
        long CalibrationOffsetTargetTime { get; }
        long CurrentIntervalMaxValue { set; }
        long MeasurementOffsetPCTime { get; }
        long MeasurementOffsetTargetTime { get; }
        long TargetFrequency { get; }
    }

    public interface IStateTransitionSupervision
    {
        bool IsMeasurementThreadRunning { get; } /*impl ExtensionNGExperimentFacade*/
        bool IsResynchronizationThreadRunning { get; } /*impl ExtensionNGExperimentFacade*/
        void ShutdownZombifiedMeasurementThread(); /*impl ExtensionNGExperimentFacade*/
        void ShutdownZombifiedResynchronizationThread(); /*impl ExtensionNGExperimentFacade*/
    }

    public interface ITimeStampConverter
    {
        bool IsConvertTimeStampsCalibrationAllowed { get; }
        bool IsConvertTimeStampsMeasurementAllowed { get; }
        int AdviseForEarlySynchronization();
        int AdviseToTimeStampConverter(object timeStampConverterConfiguration, out uint pdwCookie);
        int ConvertTargetTimeStampsWithMeasurementOffset(ref Int64[] timeStamps, int count, uint cookie);
        int ConvertTargetTimeStampsWithoutOffset(ref Int64[] timeStamps, int count, uint cookie);
        int UnadviseForEarlySynchronization();
        int UnadviseFromTimeStampConverter(uint dwCookie);
    }

    public interface IVariableObserver
    {
        int AddSignalToObserver(object punkVDE, object punkVOCallback, string bstrKey, out string pbstrSignalName); /*impl ExtensionNGExperimentFacade*/
        int AddXAxisToObserver(object punkVOCallback, out string pbstrSignalName); /*impl ExtensionNGExperimentFacade*/
        int FetchDataFromObserver(); /*impl ExtensionNGExperimentFacade*/
        int ObserverEnabled { get; set; } /*impl ExtensionNGExperimentFacade*/
        int RemoveSignalFromObserver(string bstrSignalName); /*impl ExtensionNGExperimentFacade*/
        int StartVariableObserver(); /*impl ExtensionNGExperimentFacade*/
        int StopVariableObserver(); /*impl ExtensionNGExperimentFacade*/
    }

    public class MultipleConnectionEventArgs : EventArgs
    {
        public MultipleConnectionEventArgs(IEnumerable<string> pluggedMembers, IEnumerable<string> unpluggedMembers)
        {
            PluggedMembers = pluggedMembers;
            UnpluggedMembers = unpluggedMembers;
        }

        public IEnumerable<string> PluggedMembers { get; }
        public IEnumerable<string> UnpluggedMembers { get; }
    }

    public interface _Device
    {
        string DisplayName { get; set; }
        int ConnectDevice(); /*impl ExtensionNGExperimentFacade*/
        int ConnectSmartDevice(); /*impl ExtensionNGExperimentFacade*/
        int CreateSmartDeviceHandle(); /*impl ExtensionNGExperimentFacade*/
        int Destroy(); /*impl ExtensionNGExperimentFacade*/
        int DetectDevice(ref object Parameter1, ref object Parameter2, ref object Parameter3, ref object Parameter4); /*impl ExtensionNGExperimentFacade*/
        int ExecuteCommand(int CommandId, ref object Parameter1, ref object Parameter2, ref object Parameter3, ref object Parameter4); /*impl ExtensionNGExperimentFacade*/
        int InsertDeviceInfo(ref object ppunkVarDesc); /*impl ExtensionNGExperimentFacade*/
        int PostStartMeasurement(object vaStartTime, string bstrRasterName); /*impl ExtensionNGExperimentFacade*/
        int PrepareDevice(); /*impl ExtensionNGExperimentFacade*/
        int PreStartMeasurement(string bstrRasterName); /*impl ExtensionNGExperimentFacade*/
        int PutVariableDescription(object variableDescription, object context); /*impl ExtensionNGExperimentFacade*/
        int SetState(int lStateId, object vaStateValue); /*impl ExtensionNGExperimentFacade*/
        int StartMeasurement(string bstrRasterName); /*impl ExtensionNGExperimentFacade*/
        int StopMeasurement(string bstrRasterName); /*impl ExtensionNGExperimentFacade*/
        int SwitchTransportLayer(object context); /*impl ExtensionNGExperimentFacade*/
        int Verify(); /*impl ExtensionNGExperimentFacade*/
        object AddInManager { get; } /*impl ExtensionNGExperimentFacade*/
        object VariableDescription { get; } /*impl ExtensionNGExperimentFacade*/
        string DeviceName { get; set; } /*impl ExtensionNGExperimentFacade*/
    }

    public interface IDataLoggingConfiguration_Device
    {
        bool ApplyDataLoggerConfiguration(IDataLoggerTemplateConfiguration DataLoggerTemplateConfiguration);
        bool CheckIfDataLoggingIsSupported(out bool systemTypeSupportsDataLogging, out bool systemIsReady, out bool systemSupportsDataLogging);
        bool DownloadDataLoggerConfigurationFromRta(string configurationID, string elffile, string hexfile);
        bool FinalizeDataLoggerActivation(string configurationID, string elffile, string hexfile);
        bool PrepareHardwareLoggerTriggers(IDataLoggerTemplateConfiguration DataLoggerTemplateConfiguration, long arg1);
        bool PrepareRemoteLoggerTriggers(IDataLoggerTemplateConfiguration DataLoggerTemplateConfiguration);
        bool PrepareToActivateDataLogger(IDataLoggerTemplateConfiguration DataLoggerTemplateConfiguration, string templateFileName);
        bool StartAllDataLoggers();
        bool StopAllDataLoggers();
        void DeactivateDataLogger();
        void GetConfigurationIDonPlatform(ref bool onPlatform, ref string ID);
        void SetLoggerConfigurationParameters(IDataLoggerTemplateConfiguration DataLoggerTemplateConfiguration);
    }

    public interface Strings
    {
        void Add(string arg0);
    }

    public class StringsClass : List<string>, Strings
    {
    }

    public interface Longs
    {
        void Add(int arg0);
    }

    public class LongsClass : List<int>, Longs
    {
    }

}
