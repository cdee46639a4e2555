// Stand-in for host types of torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib: the members the library uses.
using System;
using System.Collections.Generic;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.ControlDesk.DataLogging;

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib
{
    public interface ICaptureCapabilities
    {
        CaptureCapabilities CaptureCapabilities { get; }
    }

    public interface IDeviceCalibration
    {
        int ExportMemoryImage(int lImageId, string bstrPathName, HexFileFormats hefifoFileFormat);
        int GetActiveMemoryImage(out int plImageId);
        int GetMemoryImageId(int lImageType, out int plImageId);
        int Read(object punkVDERead, ref object ppunkVSReadData);
        int RemoveMemoryImage(int lImageId);
    }

    public interface IDeviceCalibration2
    {
        int AddMemoryImage(MemoryImageType meimtyType, int lSourceImage, out int plImageId);
        int GetMemoryImageAttribute(int lImageId, int lAttribute, out object pvaAttribute);
        int LoadMemoryImage(int lImageId, string bstrPathName, HexFileFormats hefifoFormat);
    }

    public interface IDeviceCalibration3
    {
        int ReadFromImage(int lImageId, object punkVDERead, ref object ppunkVSReadData);
    }

    public interface IDeviceCalibration4
    {
        int ActivateCalibrationConcept();
        int AddMemoryImage(MemoryImageType meimtyType, int lSourceImage, out int plImageId);
        int ApplyAdjustment(int lImageId);
        int CalculateCheckSum(int lMemoryImage, CheckSumAlgorithm chsualCheckAlgorithm);
        int CalculateSegmentCheckSum(int lMemoryImage, object punkSegment, int lCheckAlgorithm, out object pvaResult);
        int CancelAdjustment(int lImageId);
        int CheckConsistency(ref object pvaResult);
        int DeactivateCalibrationConcept();
        int DeleteCacheFile(int lImageId);
        int Download();
        int DownloadMemoryImage(int lImageId, ref object pvaInfo);
        int DownloadVariableFromImage(int lImageId, object punkVDE, object punkVS);
        int ExportMemoryImage(int lImageId, string bstrPathName, HexFileFormats hefifoFileFormat);
        int GetActiveMemoryImage(out int plImageId);
        int GetMemoryImage(int lImageId, ref object ppmemimIMemoryImage);
        int GetMemoryImageAttribute(int lImageId, int lAttribute, out object pvaAttribute);
        int GetMemoryImageCount(out int plImageCount);
        int GetMemoryImageId(int lImageType, out int plImageId);
        int LoadHexFile(string bstrPathName, HexFileFormats hefifoFormat = HexFileFormats.File_UnknownFormat);
        int LoadMemoryImage(int lImageId, string bstrPathName, HexFileFormats hefifoFormat);
        int Read(object punkVDERead, ref object ppunkVSReadData);
        int ReadDirect(ref object pvaMemoryContentArray);
        int ReadFromImage(int lImageId, object punkVDERead, ref object ppunkVSReadData);
        int ReadFromImageDirect(int lImageId, ref object ppunkMemoryContent);
        int RemoveMemoryImage(int lImageId);
        int RequestPermission(int lRequestType, int lParameter);
        int ReturnPermission(int lRequestType, int lParameter);
        int SaveMemoryImage(int lImageId, ref string pbstrPathName, HexFileFormats hefifoFileFormat);
        int SetActiveMemoryImage(int lImageId);
        int SetConnections(object punkVDEs, out object punkStates, out object punkPurposeStrings, object vaAllConnections);
        int SetMemoryImageAttribute(int lImageId, int lAttribute, object vaAttribute);
        int Upload();
        int UploadMemoryImage(int lImageId, ref object pvaInfo);
        int UploadVariableToImage(int lImageId, object punkVDE, object punkVS);
        int Write(object punkVDEWrite, object punkVSWrite);
        int WriteDirect(object vaMemoryContentArray);
        int WriteToImage(int lImageId, object punkVDEWrite, object ppunkVSWrite);
        int WriteToImageDirect(int lImageId, object punkMemoryContent);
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
        int AddMeasurementRaster(object vauniraRate, out string pbstrRasterName);
        int AddMeasurementRasterXAxis(object punkVOCallback, string bstrRasterName, out string pbstrSignalName);
        int AddMeasurementSignal(object punkVDE, object punkVOCallback, string bstrRasterName, string bstrKey, out string pbstrSignalName);
        int InitializeMeasurement();
        int RemoveMeasurementRaster(string bstrRasterName);
        int RemoveMeasurementSignal(string bstrRasterName, string bstrSignalName);
        int Synchronize();
    }

    public interface IDeviceMeasurement2
    {
        int FetchData();
        int PostStartMeasurement(object vaStartTime, string bstrRasterName);
        int PreStartMeasurement(string bstrRasterName);
        int StartMeasurement(string bstrRasterName);
        int StopMeasurement(string bstrRasterName);
        int Synchronize();
    }

    public interface IDeviceMeasurement3
    {
        int VOCOnNewVardescHandlingFinished();
    }

    public interface IDeviceMemorySegments
    {
        bool EnableMemorySegmentBasedEcuImageCreation { get; set; }
        int AddMemorySegment(string bstrSegmnetName, object punkUnknown);
        int GetMemorySegment(string bstrSegmentName, out object ppunkSegment);
        int GetSegmentCount(out int plVal);
        int NewMemorySegment(string bstrSegmentName, out object ppunkSegment);
        int RemoveMemorySegment(string bstrSegmentName);
        int VerifyMemorySegments(out int plValid, string bstrSegmentParent, string bstrSegmentInclusion);
        object GetMemorySegments(int lAttribute);
    }

    public interface IDevicePlatformNG
    {
        int DeviceIsPlugged(bool bPlugged);
    }

    public interface IDevicePrerequisites
    {
        bool MustDisconnectBeforeVariableDescriptionReplacement { get; }
    }

    public interface IDeviceProperties
    {
        int AddProperty(string bstrPropertyName, object vaValue);
        int GetProperty(string bstrPropertyName, out object vaValue);
        int GetPropertyAttribute(string bstrPropertyName, int lPropertyAttribute, out object pvaAttribute);
        int GetPropertyAttributeByIndex(int lPropertyIndex, int lPropertyAttribute, out object pvaAttribute);
        int GetPropertyByIndex(int lPropertyIndex, out object pvaValue);
        int GetPropertyCount(out int plVal);
        int GetPropertyPageInfo(int lPageType, object punkPage, out string pbstrCaption, out object ppunkPropertyNames, out int plCookie);
        int GetPropertyVisualisation(string bstrPropertyName, int lPropertyVisualisation, out object pvaValue);
        int RemoveProperty(string bstrPropertyName);
        int SetProperty(string bstrPropertyName, object vaValue);
        int SetPropertyAttribute(string bstrPropertyName, int lPropertyAttribute, object vaAttribute);
        int SetPropertyAttributeByIndex(int lPropertyIndex, int lPropertyAttribute, object vaAttribute);
        int SetPropertyByIndex(int lPropertyIndex, object vaValue);
        int SetPropertyVisualisation(string bstrPropertyName, int lPropertyVisualisation, object vaValue);
        int UnadvicePropertyPageInfo(int lCookie);
    }

    public interface IDeviceProperties2
    {
        int AddProperty(string bstrPropertyName, object vaValue);
        int GetProperty(string bstrPropertyName, out object vaValue);
        int IsDirty();
        int IsProperty(string bstrPropertyName);
        int SetProperty(string bstrPropertyName, object vaValue);
        void SetDirty(bool value);
    }

    public interface IDeviceRealtimeApplication
    {
    }

    public interface IDeviceState
    {
        int GetState(int lStateId, out object pvaStateValue);
        int GetStateDescription(int lStateId, out string pbstrStateDescription, out object pvaStateValue);
        int NotifyGlobalState(int lGlobalState, int lNewValue, int lOldValue, object vaParam1, object vaParam2, object vaParam3);
        int PerformGlobalNotification(int lNotificationId, object vaParam1, object vaParam2, object vaParam3);
        int PostNotifyGlobalState(int lGlobalState, int lNewValue, int lOldValue, object vaParam1, object vaParam2, object vaParam3);
        int PreNotifyGlobalState(int lGlobalState, int lNewValue, int lOldValue, object vaParam1, object vaParam2, object vaParam3);
        int SetState(int lStateId, object vaStateValue);
    }

    public interface IDeviceState2
    {
        int GetState(int lStateId, out object pvaStateValue);
        int GetStateAttribute(int lStateId, int lStateAttribute, out object pvaAttribute);
        int SetState(int lStateId, object vaStateValue);
        int SetStateAttribute(int lStateId, int lStateAttribute, object vaAttribute);
    }

    public interface IMeasurementConfiguration
    {
        int AddRasterConfiguration(string bstrRasterName, object punkRasterConfiguration);
        int RemoveRasterConfiguration(string bstrRasterName);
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
        bool IsMeasurementThreadRunning { get; }
        bool IsResynchronizationThreadRunning { get; }
        void ShutdownZombifiedMeasurementThread();
        void ShutdownZombifiedResynchronizationThread();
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
        int AddSignalToObserver(object punkVDE, object punkVOCallback, string bstrKey, out string pbstrSignalName);
        int AddXAxisToObserver(object punkVOCallback, out string pbstrSignalName);
        int FetchDataFromObserver();
        int ObserverEnabled { get; set; }
        int RemoveSignalFromObserver(string bstrSignalName);
        int StartVariableObserver();
        int StopVariableObserver();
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
        int ConnectDevice();
        int ConnectSmartDevice();
        int CreateSmartDeviceHandle();
        int Destroy();
        int DetectDevice(ref object Parameter1, ref object Parameter2, ref object Parameter3, ref object Parameter4);
        int ExecuteCommand(int CommandId, ref object Parameter1, ref object Parameter2, ref object Parameter3, ref object Parameter4);
        int InsertDeviceInfo(ref object ppunkVarDesc);
        int PostStartMeasurement(object vaStartTime, string bstrRasterName);
        int PrepareDevice();
        int PreStartMeasurement(string bstrRasterName);
        int PutVariableDescription(object variableDescription, object context);
        int SetState(int lStateId, object vaStateValue);
        int StartMeasurement(string bstrRasterName);
        int StopMeasurement(string bstrRasterName);
        int SwitchTransportLayer(object context);
        int Verify();
        object AddInManager { get; }
        object VariableDescription { get; }
        string DeviceName { get; set; }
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
