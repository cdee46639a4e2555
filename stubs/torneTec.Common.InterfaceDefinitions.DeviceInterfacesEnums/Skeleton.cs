// Stand-in for host types of torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums (skeleton; members are added as the library uses them).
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

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums
{
    public enum CaptureCapabilities
    {
        CaptureCapabilitiesNone
    }

    public enum DeviceCalibrationStateValues
    {
        CAL_NotCalibrated,
        DSSTATE_DEVICE_CALIBRATION_LOCKED,
        DSSTATE_DEVICE_CALIBRATION_READY,
        CAL_Calibrated,
        CAL_CalibrationAvailable,
        CAL_CalibrationFromVariableDescription,
        CAL_ReferenceCalibrationAvailable
    }

    public enum DeviceMeasurementStateValues
    {
        DEV_InDataCollectionDone,
        DEVMSM_STATE_RUNACTIVE,
        DEVMSM_STATE_RUNINACTIVE,
        dsMeasurementRunning,
        dsMeasurementStopped,
        DEVICE_MEASUREMENT_INACTIVE,
        DEVICE_MEASUREMENT_INVALID,
        DEVICE_MEASUREMENT_RUNNING,
        dsDEVICE_STATE_MEAS_WAIT_FOR_STOP,
        DSMEAS_STATE_ACTIVE,
        DSMEAS_STATE_NOMEASDEF,
        DSMEAS_STATE_PENDING,
        DEV_InMeasurement
    }

    public enum DevicePredefCalMemoryCommands
    {
        AlwaysCopyOverwrite,
        CopyIfMissingIgnore,
        IgnoreWP,
        LoadWP,
        Off
    }

    public enum ErrorStates
    {
    }

    public enum FileFormats
    {
    }

    public enum FlashOption
    {
        Complete,
        DeviceSettings,
        RealtimeApplication
    }

    public enum TriggerCapabilities
    {
        NoMeasurementSupport,
        TriggerCapabilityDataAndTrigger,
        TriggerCapabilityDataOnly
    }

    public enum DAQMeasurementState
    {
        daqIdle,
        dsMSDisabled,
        daqRunning,
        dsMSMeasureRunning
    }

    public enum DeviceAutomaticReconnectConcept
    {
        AllowDeviceToUseAppDataAfterReconnecting
    }

    public enum DeviceCalibrationConcepts
    {
        DvcApplicationOptions,
        IMAGE_BASEDCALIBRATION_CONCEPT
    }

    public enum GlobalNotification
    {
        contDevOnlineMeasurementAllowed,
        contDevPreStopped,
        contDevVarDescHandlingFinished,
        CreateVariable,
        DeleteVariable,
        RefWorkPagechanged
    }

    public enum ConnectionStateValues
    {
        dsMeasurementState
    }

    public enum DaqStateValues
    {
        STATE_DATA_LOST
    }

    public enum DeviceStateType
    {
        MEASUREMENTSTATUS,
        PLUGSTATUS,
        PROPOSEACTIVECALIBRATIONPAGE,
        RECORDERSTATUS
    }

    public enum DevicePluggedCommands
    {
        MANAGE_RESOURCES,
        UNMANAGE_RESOURCES
    }

    public enum DevicePluggedStateValues
    {
        DEVICE_PLUGGED_LIVE,
        DEVICE_PLUGGED_WHILE_MEASURING,
        dsPlugged,
        dsUnplugged
    }

    public enum DeviceCalibrationStateID
    {
        DSDEVICE_STATE_CALIBRATION
    }

    public enum DeviceAutomaticReconnectBehaviour
    {
        DeviceAutomaticReconnectDoNothing
    }

    public enum DeviceMembershipValue
    {
        membershipByXGrid
    }

    public enum DMStates
    {
        dsDEVICE_ERROR,
        dsDEVICE_HW_LOGIN_STARTING,
        dsDEVICE_MEASURE_STARTED,
        dsDEVICE_ONLINE_CHANGED,
        dsDEVICE_OPRECOVERY_FINISHED,
        dsDEVICE_PRESTOPPED,
        dsDEVICE_PROJECT_EXPERIMENT_UPDATE,
        dsDEVICE_RUNMODE_CHANGED,
        dsDEVICE_SET_STEP,
        dsDEVICE_SET_STEP_COUNT,
        dsDEVICE_SYNCING,
        dsDEVICE_VARDESC_CHANGED
    }

    public enum DS_ENUM_DEVICE_CALIBRATION_STATE
    {
        DS_IDENTIFICATION,
        DS_INACTIVE
    }

    public enum DSVerrideVariableOption
    {
        DSVVOActive
    }

    public enum DeviceState
    {
        dsConnectionState
    }

    public enum MeasurementStateValues
    {
        dsMSRunning
    }

    public enum ExperimentFacadeState
    {
        ToolState
    }

}
