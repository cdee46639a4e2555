/*
 * Acts as the COM-visible device object for an ExtensionNGBase owner, held in Parent, and routes
 * each device-interface call to the platform objects behind it. When Parent is a single system,
 * calls go to Parent.SubstituteSingle, usually to its ComDevice cast to the needed interface. In
 * the multiprocessor case, state-change notifications fan out over Parent's child platforms, and
 * clock and timestamp calls go to Parent.DaqSystem. Device properties live in three local
 * dictionaries that the constructor seeds and that AddProperty mirrors onto substitutes. GetState
 * answers some state ids itself and asks devices for the rest, while device callbacks reach
 * subscribers through the IDeviceDataSink events.
 */
namespace torneTec.PlatformAdapterObjects
{
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.DataTypes;

using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.ControlDesk.Devices;
using torneTec.ControlDesk.Devices.Capabilities;
using torneTec.ControlDesk.StateChanges;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformAdapterObjects.Messages;
using torneTec.PlatformAdapterObjects.Properties;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.Common.ServiceProviderInterfaces;
using torneTec.Common.ServiceProvider;
using torneTec.PlatformManagement.Automation;

[ComVisible( true )]
[ComSourceInterfaces(typeof(IDeviceDataSink), typeof(IDeviceDataSink2))]
public class ExtensionNGExperimentFacade : _Device,
    IDeviceProperties, IDeviceProperties2, IDeviceRealtimeApplication, IDeviceDataSink, IDeviceDataSink2,
    IDeviceCalibration, IDeviceCalibration2, IDeviceCalibration3, IDeviceCalibration4, torneTec.ControlDesk.Devices.Capabilities.ICalibrationCapabilities, ICalibrationStateChanges, IDelayedAdjustmentStateChanges,
    IReferenceClock, ITimeStampConverter,
    IVariableObserver, IStateTransitionSupervision, IProjectExperimentStateChanges,
    torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.ICaptureCapabilities, IMeasurementStateChanges, IDeviceMeasurement, IDeviceMeasurement2, IDeviceMeasurement3, IDeviceMemorySegments, IDevicePrerequisites,
    IDeviceState, IDeviceState2, IMeasurementConfiguration, IMeasurementDeviceEvents,
    IConnectionPointContainer,
    IDeviceFlashManagement, IDevicePlatformNG
{
    /// <summary>
    /// Backing field of VarDescHandlingFinished, starting false; it changes only when a caller
    /// assigns the property.
    /// </summary>
    private bool varDescHandlingFinished;
    /// <summary>
    /// Local store of property values keyed by name. AddProperty writes every value here before
    /// mirroring it to substitutes, GetProperty looks here first, IsProperty answers from its keys,
    /// and UpdateCOMDeviceProperties replays its whole content onto one substitute.
    /// </summary>
    private Dictionary<string, object> deviceProperties;
    /// <summary>
    /// Attribute values per property name, each inner map keyed by attribute id.
    /// SetPropertyAttribute creates the inner map on first use and then merges further ids into it.
    /// </summary>
    private Dictionary<string, Dictionary<int, object>> devicePropertyAttributes;
    /// <summary>
    /// Visualisation values per property name, keyed by visualisation id. SetPropertyVisualisation
    /// swaps in a fresh inner map on every call, so each name keeps only the id it was last given,
    /// and GetPropertyVisualisation reads that entry back.
    /// </summary>
    private Dictionary<string, Dictionary<int, object>> devicePropertyVisualisations;

    /// <summary>
    /// Owner whose system flags, substitutes, DAQ system and settings decide where every call goes.
    /// Many members use it without a null check, so it must be set before any interface method
    /// runs; the constructor assigns it as its first step.
    /// </summary>
    protected ExtensionNGBase Parent { get; set; }

    /// <summary>
    /// Feature manager handed in through the write-only FeatureManager property; it is assigned
    /// only while Parent is a single system.
    /// </summary>
    protected IFeatureManager FeatureManagerInternal { get; set; }


    private string identifier = string.Empty;

    /// <summary>
    /// The order matters: Parent and the three dictionaries must exist before InitializeProperties
    /// runs, because AddProperty writes into DeviceProperties and reads Parent's system flags and
    /// substitutes.
    /// </summary>
    public ExtensionNGExperimentFacade(ExtensionNGBase owner)
    {
        Parent = owner;
        deviceProperties = new Dictionary<string, object>();
        devicePropertyAttributes = new Dictionary<string, Dictionary<int, object>>();
        devicePropertyVisualisations = new Dictionary<string, Dictionary<int, object>>();
        // While this stays false, GetState reports 131072 for state id 2 once a request gets past
        // the fixed answers; after a caller sets it to true the same request yields 65536.
        IsMeasuring = false;

        // InitializeProperties is virtual, so a derived override runs here, before the derived
        // constructor body. Each AddProperty it makes also mirrors the value; with a single-system
        // owner, IsProperty is called on Parent.SubstituteSingle without a null check, so that
        // substitute must already exist when the facade is built.
        InitializeProperties();
    }

    /// <summary>
    /// Plain string holder, empty until a caller assigns it; nothing else in the class depends on
    /// its value.
    /// </summary>
    public string Identifier
    {
        get { return this.identifier; }
        set { this.identifier = value; }
    }

    public bool VarDescHandlingFinished { get => varDescHandlingFinished; set => varDescHandlingFinished = value; }

    /// <summary>
    /// Returns the platform the owner is assigned to, or null when Parent does not implement
    /// IPlatformAssignment2 or has no assignment. The flash and real-time application methods treat
    /// null as unassigned and report ErrorNotAssigned through Parent's message wrapper.
    /// </summary>
    protected IPlatformObject GetAssignedPlatform()
    {
        IPlatformObject result = null;
        if(Parent is IPlatformAssignment2 assignbale)
        {
            result = assignbale.AssignedPlatform;
        }

        return result;
    }

    #region ICalibrationCapabilities implementation

    /// <summary>
    /// Single system only: answers false when there is no substitute, otherwise asks the
    /// substitute's ComDevice, which has to implement this capability interface for the call to
    /// succeed.
    /// </summary>
    public bool CanReadViaCalibrationInterface(IVDVariable variable)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            return substitute != null && (substitute.ComDevice as torneTec.ControlDesk.Devices.Capabilities.ICalibrationCapabilities).CanReadViaCalibrationInterface(variable);
        }
        else
        {
         throw new System.NotImplementedException();
        }
    }

    #endregion

    #region ICalibrationStateChanges implementation

    /// <summary>
    /// Notifies the single substitute's device or every child device first, then reads calibration
    /// state id 3 through GetState. The state is read only after the devices have handled the
    /// event, and that value decides whether Parent raises OnPlatformOnlineCalibrationStarted.
    /// </summary>
    public void OnlineCalibrationStarted([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as ICalibrationStateChanges).OnlineCalibrationStarted(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            // A Parent that is not an IMultiprocessorPlatform, or one without a platform
            // collection, yields null above, and then no child is notified at all.
            if (childs != null)
            {
                // Each child is notified through its ComDevice. Any entry whose device lacks the
                // interface is skipped.
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as ICalibrationStateChanges;
                    childStateChanges?.OnlineCalibrationStarted(context);
                }
            }
        }

        object vaStateValueCal = null;
        // For example, if no active variable description makes GetState forward and Parent has no
        // application without one, state 3 comes back as 768, which equals neither 0x100 (256) nor
        // 0x200 (512), so no event is raised. A single system in SELECT_EXPERIMENT with such an
        // application yields 256 and does raise it.
        GetState(3, out vaStateValueCal);
        // A null or non-int value from GetState does not raise the event.
        if(vaStateValueCal is int calState && (calState == 0x100 || calState == 0x200))
        {
            Parent.OnPlatformOnlineCalibrationStarted();
        }
    }

    /// <summary>
    /// Same routing as OnlineCalibrationStarted, but without the state check afterwards: only the
    /// devices hear about this notification, and Parent is not told.
    /// </summary>
    public void OnlineCalibrationStartImminent([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as ICalibrationStateChanges).OnlineCalibrationStartImminent(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                // Entries that are not PlatformBaseSubstitute become null through the as cast and
                // are passed over without an error.
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as ICalibrationStateChanges;
                    childStateChanges?.OnlineCalibrationStartImminent(context);
                }
            }
        }
    }

    /// <summary>
    /// Called when the online calibration is about to start on the overlayed measurement concept
    /// </summary>
    public void OnlineCalibrationStarting([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        // In the single-system branch the ComDevice is cast with as and called directly, so it
        // must implement ICalibrationStateChanges; the multiprocessor branch below tolerates
        // children whose device does not.
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as ICalibrationStateChanges).OnlineCalibrationStarting(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as ICalibrationStateChanges;
                    childStateChanges?.OnlineCalibrationStarting(context);
                }
            }
        }
    }

    /// <summary>
    /// Called when the OnlineCalibrationStarting has failed
    /// </summary>
    public void OnlineCalibrationStartingFailed([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        // Relays the failure to the same targets OnlineCalibrationStarting reached: the single
        // substitute's device, or every child device that implements the interface.
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as ICalibrationStateChanges).OnlineCalibrationStartingFailed(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as ICalibrationStateChanges;
                    childStateChanges?.OnlineCalibrationStartingFailed(context);
                }
            }
        }
    }

    /// <summary>
    /// The stop notifications follow the same fan-out; the context object is handed to each device
    /// as the caller passed it.
    /// </summary>
    public void OnlineCalibrationStopImminent([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as ICalibrationStateChanges).OnlineCalibrationStopImminent(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as ICalibrationStateChanges;
                    childStateChanges?.OnlineCalibrationStopImminent(context);
                }
            }
        }
    }

    /// <summary>
    /// Unlike OnlineCalibrationStarted, the stop notifications end at the devices; Parent learns of
    /// a calibration start only through that method and PostNotifyGlobalState.
    /// </summary>
    public void OnlineCalibrationStopped([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as ICalibrationStateChanges).OnlineCalibrationStopped(context);
            }

        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as ICalibrationStateChanges;
                    childStateChanges?.OnlineCalibrationStopped(context);
                }
            }
        }
    }

    /// <summary>
    /// Stopping is relayed in collection order, one child after another on the calling thread.
    /// </summary>
    public void OnlineCalibrationStopping([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as ICalibrationStateChanges).OnlineCalibrationStopping(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as ICalibrationStateChanges;
                    childStateChanges?.OnlineCalibrationStopping(context);
                }
            }
        }
    }

    /// <summary>
    /// Presynchronization uses the same fan-out; every child receives the same context reference.
    /// </summary>
    public void PerformPresynchronization([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as ICalibrationStateChanges).PerformPresynchronization(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                // A child whose device throws ends the loop, so children after it in the
                // collection do not receive the call.
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as ICalibrationStateChanges;
                    childStateChanges?.PerformPresynchronization(context);
                }
            }
        }
    }

    public void TerminateTimestampSynchronization([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as ICalibrationStateChanges).TerminateTimestampSynchronization(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                // Timestamp synchronization is terminated on each child in turn; children without
                // the interface are skipped rather than reported.
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as ICalibrationStateChanges;
                    childStateChanges?.TerminateTimestampSynchronization(context);
                }
            }
        }
    }

    #endregion

    #region ICaptureCapabilities implementation

    /// <summary>
    /// Single system: takes the capabilities from the substitute's PoInternalInterfaces, not its
    /// ComDevice, and falls back to the default value when that object lacks the interface.
    /// Multiprocessor: only the first platform in the collection is asked, so its capabilities
    /// stand for the whole group.
    /// </summary>
    [Browsable(false)]
    public virtual CaptureCapabilities CaptureCapabilities
    {
        get
        {
            CaptureCapabilities result = default(CaptureCapabilities);
            if (Parent.IsSingleSystem)
            {
                // SubstituteSingle is dereferenced here without a null check, so a single-system
                // owner needs one before this getter is read.
                var substitute = Parent.SubstituteSingle;
                var captureCapabilitiesSubstituteGetter =
                    substitute.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.ICaptureCapabilities;
                result = captureCapabilitiesSubstituteGetter?.CaptureCapabilities ?? default(CaptureCapabilities);
            }
            else
            {
                // The hard casts require Parent to be an IMultiprocessorPlatform and its first
                // entry a PlatformBaseSubstitute.
                var firstSubstitute = (torneTec.PlatformAdapterObjects.PlatformBaseSubstitute)((torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)Parent).Platforms.Item(0);
                var captureCapabilitiesSubstituteGetter =
                    firstSubstitute.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.ICaptureCapabilities;
                result = captureCapabilitiesSubstituteGetter?.CaptureCapabilities ?? default(CaptureCapabilities);
            }
            return result;
        }
    }

    #endregion

    #region IConnectionPoint_Container implementation

    public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
    {
        throw new System.Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// Hands the request to one device's connection point container. ppCP is cleared first, so it
    /// stays null when no container is found or the chosen device does not implement
    /// IConnectionPointContainer.
    /// </summary>
    public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
    {
        ppCP = null;
        IConnectionPointContainer container = null;
        if (Parent.IsSingleSystem)
        {
            if (Parent.SubstituteSingle != null)
            {
                container = Parent.SubstituteSingle.ComDevice as IConnectionPointContainer;
            }
        }
        else
        {
            // Multiprocessor: the first child substitute that has a legacy variable description
            // supplies the container; children without one are skipped.
            foreach (var poObject in ((IPlatformGroup)Parent).GetChildren())
            {
                PlatformBaseSubstitute substitute = poObject as PlatformBaseSubstitute;
                if (substitute != null && substitute.LegacyVariableDescription != null)
                {
                    container = substitute.ComDevice as IConnectionPointContainer;
                    // Stops at the first match, so later children with a variable description are
                    // never consulted for connection points.
                    break;
                }
            }
        }
        // With no container the call is skipped and the caller receives the null set at the top.
        container?.FindConnectionPoint(ref riid, out ppCP);
    }

    #endregion

    #region IDelayedAdjustmentStateChanges implementation

    /// <summary>
    /// Shared router for the delayed-adjustment notifications: each public method passes a lambda
    /// and this helper supplies the target device. The single branch hands over the substitute's
    /// ComDevice cast with as, which is null when the device lacks the interface, and the lambda
    /// then dereferences it.
    /// </summary>
    private void callOnComDevice(Action<IDelayedAdjustmentStateChanges> action)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                action(substitute.ComDevice as IDelayedAdjustmentStateChanges);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                // The typed loop variable casts every collection entry, so each entry must be a
                // PlatformBaseSubstitute; unlike the calibration fan-outs, a mismatched entry
                // throws InvalidCastException instead of being skipped.
                foreach (torneTec.PlatformAdapterObjects.PlatformBaseSubstitute child in childs)
                {
                    // A child whose device lacks IDelayedAdjustmentStateChanges is handed to the
                    // lambda as null.
                    action(child.ComDevice as IDelayedAdjustmentStateChanges);
                }
            }
        }
    }

    public void CleanupDelayedAdjustment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        // The lambda captures context, so the same object reaches every device the helper selects.
        this.callOnComDevice(comDevice => comDevice.CleanupDelayedAdjustment(context));
    }

    public void CleanupInternalDelayedAdjustment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        this.callOnComDevice(comDevice => comDevice.CleanupInternalDelayedAdjustment(context));
    }

    public void StartDelayedAdjustment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        this.callOnComDevice(comDevice => comDevice.StartDelayedAdjustment(context));
    }

    /// <summary>
    /// Internal and non-internal variants go through the same helper and differ only in the device
    /// method they invoke.
    /// </summary>
    public void StartInternalDelayedAdjustment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        this.callOnComDevice(comDevice => comDevice.StartInternalDelayedAdjustment(context));
    }

    public void StopDelayedAdjustment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        this.callOnComDevice(comDevice => comDevice.StopDelayedAdjustment(context));
    }

    public void StopInternalDelayedAdjustment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        this.callOnComDevice(comDevice => comDevice.StopInternalDelayedAdjustment(context));
    }

    #endregion

    #region IDeviceCalibration2 implementation

    /// <summary>
    /// Calibration calls in this region share one pattern: only a single system with a substitute
    /// reaches a device, and the device's return code and out or ref values come back unchanged.
    /// Read casts the ComDevice to IDeviceCalibration, while most of the others use
    /// IDeviceCalibration4.
    /// </summary>
    public int Read(object punkVDERead, ref object ppunkVSReadData)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration).Read(punkVDERead, ref ppunkVSReadData);
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Write reaches the same device through IDeviceCalibration4, so that device has to implement
    /// the newer interface as well as IDeviceCalibration.
    /// </summary>
    public int Write(object punkVDEWrite, object punkVSWrite)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).Write(punkVDEWrite, punkVSWrite);
            }
        }
        throw new System.NotImplementedException();
    }

    #endregion

    #region IDeviceCalibration3 implementation

    /// <summary>
    /// lMemoryImage selects the image whose checksum the device computes; the algorithm value is
    /// forwarded as given.
    /// </summary>
    public int CalculateCheckSum(int lMemoryImage, CheckSumAlgorithm chsualCheckAlgorithm)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).CalculateCheckSum(lMemoryImage, chsualCheckAlgorithm);
            }
        }
        throw new System.NotImplementedException();
    }

    public int GetMemoryImageCount(out int plImageCount)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).GetMemoryImageCount(out plImageCount);
            }
        }
        throw new System.NotImplementedException();
    }

    public int GetActiveMemoryImage(out int plImageId)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).GetActiveMemoryImage(out plImageId);
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Changing the active image happens entirely in the device; this facade keeps no copy of the
    /// active image id, so GetActiveMemoryImage asks the device again each time.
    /// </summary>
    public int SetActiveMemoryImage(int lImageId)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).SetActiveMemoryImage(lImageId);
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Omitting the format argument passes HexFileFormats.File_UnknownFormat on to the device.
    /// </summary>
    public int LoadHexFile(string bstrPathName, HexFileFormats hefifoFormat = HexFileFormats.File_UnknownFormat)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).LoadHexFile(bstrPathName, hefifoFormat);
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// plImageId receives the id the device assigns to the new image; lSourceImage is forwarded
    /// unchanged.
    /// </summary>
    public int AddMemoryImage(MemoryImageType meimtyType, int lSourceImage, out int plImageId)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).AddMemoryImage(meimtyType, lSourceImage, out plImageId);
            }
        }
        throw new System.NotImplementedException();
    }

    public int RemoveMemoryImage(int lImageId) 
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).RemoveMemoryImage(lImageId);
            }
        }
        throw new System.NotImplementedException();
    }

    public int ExportMemoryImage(int lImageId,  string bstrPathName, HexFileFormats hefifoFileFormat)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).ExportMemoryImage(lImageId, bstrPathName, hefifoFileFormat);
            }
        }
        throw new System.NotImplementedException();
    }

    public int ReadDirect(ref object pvaMemoryContentArray)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).ReadDirect(ref pvaMemoryContentArray);
            }
        }
        throw new System.NotImplementedException();
    }

    public int WriteDirect(object vaMemoryContentArray)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).WriteDirect(vaMemoryContentArray);
            }
        }
        throw new System.NotImplementedException();
    }

    public int ApplyAdjustment(int lImageId)
    {   
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).ApplyAdjustment(lImageId);
            }
        }
        throw new System.NotImplementedException();
    }

    public int CancelAdjustment(int lImageId)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).CancelAdjustment(lImageId);
            }
        }
        throw new System.NotImplementedException();
    }

    public int Upload()
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).Upload();
            }
        }
        throw new System.NotImplementedException();
    }

    public int Download()
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).Download();
            }
        }
        throw new System.NotImplementedException();
    }

    public int WriteToImage(int lImageId, object punkVDEWrite, object ppunkVSWrite)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).WriteToImage(lImageId, punkVDEWrite, ppunkVSWrite);
            }
        }
        throw new System.NotImplementedException();
    }

    public int ReadFromImage(int lImageId, object punkVDERead, ref object ppunkVSReadData)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                // ReadFromImage casts to IDeviceCalibration3, the only method here that uses that
                // interface.
                return (substitute.ComDevice as IDeviceCalibration3).ReadFromImage(lImageId, punkVDERead, ref ppunkVSReadData);
            }
        }
        throw new System.NotImplementedException();
    }

    public int GetMemoryImageId(int lImageType, out int plImageId)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).GetMemoryImageId(lImageType, out plImageId);
            }
        }
        throw new System.NotImplementedException();
    }

    public int RequestPermission(int lRequestType, int lParameter)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).RequestPermission(lRequestType, lParameter);
            }
        }
        throw new System.NotImplementedException();
    }

    public int ReturnPermission(int lRequestType, int lParameter)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).ReturnPermission(lRequestType, lParameter);
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// pbstrPathName is passed by ref, so the device can hand a changed path back to the caller.
    /// </summary>
    public int SaveMemoryImage(int lImageId, ref string pbstrPathName, HexFileFormats hefifoFileFormat)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).SaveMemoryImage(lImageId, ref pbstrPathName, hefifoFileFormat);
            }
        }
        throw new System.NotImplementedException();
    }

    public int GetMemoryImageAttribute(int lImageId, int lAttribute, out object pvaAttribute)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).GetMemoryImageAttribute(lImageId, lAttribute, out pvaAttribute);
            }
        }
        throw new System.NotImplementedException();
    }

    public int SetMemoryImageAttribute(int lImageId, int lAttribute, object vaAttribute)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).SetMemoryImageAttribute(lImageId, lAttribute, vaAttribute);
            }
        }
        throw new System.NotImplementedException();
    }

    public int DeleteCacheFile(int lImageId)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).DeleteCacheFile(lImageId);
            }
        }
        throw new System.NotImplementedException();
    }

    public int LoadMemoryImage(int lImageId, string bstrPathName, HexFileFormats hefifoFormat)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).LoadMemoryImage(lImageId, bstrPathName, hefifoFormat);
            }
        }
        throw new System.NotImplementedException();
    }

    public int CheckConsistency(ref object pvaResult)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).CheckConsistency(ref pvaResult);
            }
        }
        throw new System.NotImplementedException();
    }

    public int UploadMemoryImage(int lImageId, ref object pvaInfo)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).UploadMemoryImage(lImageId, ref pvaInfo);
            }
        }
        throw new System.NotImplementedException();
    }

    public int DownloadMemoryImage(int lImageId, ref object pvaInfo)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).DownloadMemoryImage(lImageId, ref pvaInfo);
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// The device fills both out values; this facade only relays them together with the device's
    /// return code.
    /// </summary>
    public int SetConnections(object punkVDEs, out object punkStates, out object punkPurposeStrings, object vaAllConnections)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).SetConnections(punkVDEs, out punkStates, out punkPurposeStrings, vaAllConnections);
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Activating and deactivating the calibration concept are relayed without any local change;
    /// the DeviceApplicationConcept property stored by InitializeProperties is not touched.
    /// </summary>
    public int ActivateCalibrationConcept()
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).ActivateCalibrationConcept();
            }
        }
        throw new System.NotImplementedException();
    }

    public int DeactivateCalibrationConcept()
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).DeactivateCalibrationConcept();
            }
        }
        throw new System.NotImplementedException();
    }

    public int ReadFromImageDirect(int lImageId, ref object ppunkMemoryContent)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).ReadFromImageDirect(lImageId, ref ppunkMemoryContent);
            }
        }
        throw new System.NotImplementedException();
    }

    public int WriteToImageDirect(int lImageId, object punkMemoryContent)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).WriteToImageDirect(lImageId, punkMemoryContent);
            }
        }
        throw new System.NotImplementedException();
    }

    public int CalculateSegmentCheckSum(int lMemoryImage, object punkSegment, int lCheckAlgorithm, out object pvaResult)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).CalculateSegmentCheckSum(lMemoryImage, punkSegment, lCheckAlgorithm, out pvaResult);
            }
        }
        throw new System.NotImplementedException();
    }

    public int GetMemoryImage(int lImageId, ref object ppmemimIMemoryImage)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).GetMemoryImage(lImageId, ref ppmemimIMemoryImage);
            }
        }
        throw new System.NotImplementedException();
    }

    public int UploadVariableToImage(int lImageId, object punkVDE, object punkVS)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).UploadVariableToImage(lImageId, punkVDE, punkVS);
            }
        }
        throw new System.NotImplementedException();
    }

    public int DownloadVariableFromImage(int lImageId, object punkVDE, object punkVS)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceCalibration4).DownloadVariableFromImage(lImageId, punkVDE, punkVS);
            }
        }
        throw new System.NotImplementedException();
    }

    public int DisplayCalMemoryDialog(string bstrDeviceName, ref int plDialogResult)
    {
        throw new NotImplementedException();
    }

    #endregion

    #region IDeviceDataSink,IDeviceDataSink2 implementation 

    /// <summary>
    /// The delegate shapes match IDeviceDataSink.StateChanged and Update, so the explicit sink
    /// methods can invoke subscribers with the same arguments and return their result.
    /// </summary>
    public delegate int StateChangedEvent(int lState, object vaParam1, object vaParam2, object vaParam3);
    public delegate int UpdatedEvent(int lParameter);

    /// <summary>
    /// Returns the subscribers' result, or 0 when nobody subscribed. With several handlers the
    /// multicast delegate runs all of them and only the last one's return value comes back.
    /// </summary>
    int IDeviceDataSink.StateChanged(int lState, object vaParam1, object vaParam2, object vaParam3)
    {
        if (_OnStateChanged != null)
            return _OnStateChanged(lState, vaParam1, vaParam2, vaParam3);

        return 0;
    }

    /// <summary>
    /// Same rule for updates: 0 without subscribers, otherwise the last handler's return value.
    /// </summary>
    int IDeviceDataSink.Update(int lParameter)
    {
        if (_OnUpdated != null)
            return _OnUpdated(lParameter);

        return 0;
    }

    /// <summary>
    /// Both sink versions funnel into the IDeviceDataSink implementation, so subscribers see one
    /// stream of events whichever interface the device used.
    /// </summary>
    int IDeviceDataSink2.StateChanged(int lState, object vaParam1, object vaParam2, object vaParam3)
    {
        return ((IDeviceDataSink)this).StateChanged(lState, vaParam1, vaParam2, vaParam3);
    }

    int IDeviceDataSink2.Update(int lParameter)
    {
        return ((IDeviceDataSink)this).Update(lParameter);
    }

    public int UpdateProperties()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Acknowledges every message without showing it: the message and clear flag are ignored, and
    /// both the user return and the result are 0.
    /// </summary>
    public int DisplayDeviceMessage(object messageParam, int bclearMsg, out int plUserReturn)
    {
        plUserReturn = 0;
        return 0;
    }

    /// <summary>
    /// Custom accessors trace each registration and keep the handlers in _OnStateChanged, the
    /// delegate the sink methods invoke.
    /// </summary>
    public event StateChangedEvent StateChanged
    {
        add
        {
            System.Diagnostics.Trace.WriteLine("Register: " + value.ToString());
            _OnStateChanged += value;
        }

        remove
        {
            System.Diagnostics.Trace.WriteLine("Unregister");
            _OnStateChanged -= value;
        }
    }

    /// <summary>
    /// Public event field that holds the StateChanged handlers; subscribing to it directly skips
    /// the trace output but joins the same invocation list.
    /// </summary>
    public event StateChangedEvent _OnStateChanged;

    /// <summary>
    /// Mirrors StateChanged: handlers are traced and stored in _OnUpdated.
    /// </summary>
    public event UpdatedEvent Updated
    {
        add
        {
            System.Diagnostics.Trace.WriteLine("Register: " + value.ToString());
            _OnUpdated += value;
        }

        remove
        {
            System.Diagnostics.Trace.WriteLine("Unregister");
            _OnUpdated -= value;
        }
    }

    public event UpdatedEvent _OnUpdated;

    /// <summary>
    /// Lets owner code raise Updated through the same path a device callback takes, including the 0
    /// result when no one listens.
    /// </summary>
    public int OnUpdated(int lParameter)
    {
        return (this as IDeviceDataSink).Update(lParameter);
    }

    /// <summary>
    /// Raises StateChanged through the sink implementation, so the result follows the same
    /// last-handler rule.
    /// </summary>
    public int OnStateChanged(int lState, object vaParam1, object vaParam2, object vaParam3)
    {
        return ((IDeviceDataSink)this).StateChanged(lState, vaParam1, vaParam2, vaParam3);
    }

    #endregion

    #region IDeviceFlashManagement Member

    /// <summary>
    /// Maps the outcome of a flash clear to an HRESULT: 0 on success, the HRESULT of a plain
    /// Exception when the platform reports failure, and the NotSupportedException HRESULT when the
    /// platform cannot clear flash or no platform is assigned. Only the unassigned case also
    /// submits ErrorNotAssigned.
    /// </summary>
    protected int ClearFlash(FlashOption option)
    {
        int result = 0;
        IPlatformObject platform = GetAssignedPlatform();
        if (platform != null)
        {
            if (platform is IFlashSupportingPlatform flashSupporting)
            {
                if (!flashSupporting.ClearFlash(option))
                {
                    // Marshal.GetHRForException on a fresh exception only reads its HResult;
                    // nothing is thrown.
                    result = Marshal.GetHRForException(new Exception());
                }
            }
            else
            {
                result = Marshal.GetHRForException(new NotSupportedException());
            }
        }
        else
        {
            Parent.MessageWrapper.SubmitAndForget(new ErrorNotAssigned());
            result = Marshal.GetHRForException(new NotSupportedException());
        }
        return result;
    }

    /// <summary>
    /// The three public clear methods differ only in the FlashOption passed on.
    /// </summary>
    public int ClearApplicationFromFlash()
    {
        return ClearFlash(FlashOption.RealtimeApplication);
    }

    public int ClearCompleteFlash()
    {
        return ClearFlash(FlashOption.Complete);
    }

    public int ClearNonVolatileDataFlash()
    {
        return ClearFlash(FlashOption.DeviceSettings);
    }

    /// <summary>
    /// Always reports not supported and leaves the path null, whatever the flash holds.
    /// </summary>
    public int GetApplicationInFlash(out string fullPath)
    {
        fullPath = null;
        return Marshal.GetHRForException(new NotSupportedException());
    }

    /// <summary>
    /// Flash loading uses LoadOption.ToNextStartup, while LoadRealtimeApplication uses
    /// LoadOption.Online; both go through LoadRealTimeApplicationInternal.
    /// </summary>
    public int LoadRealtimeApplicationToFlash(string fullPath)
    {
        return LoadRealTimeApplicationInternal(fullPath, LoadOption.ToNextStartup);
    }

    #endregion

    #region IDeviceMeasurement Member

    /// <summary>
    /// UnknownWrapper makes COM interop marshal the rate object as an IUnknown VARIANT instead of
    /// letting the marshaler pick the variant type.
    /// </summary>
    public int AddMeasurementRaster(object vauniraRate, out string pbstrRasterName)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceMeasurement).AddMeasurementRaster(new UnknownWrapper(vauniraRate), out pbstrRasterName);
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// The device registers the x-axis in the named raster and returns its signal name through the
    /// out parameter.
    /// </summary>
    public int AddMeasurementRasterXAxis(object punkVOCallback, string bstrRasterName, out string pbstrSignalName)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceMeasurement).AddMeasurementRasterXAxis(punkVOCallback, bstrRasterName, out pbstrSignalName);
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// The device adds the signal to the named raster and returns the signal name in
    /// pbstrSignalName.
    /// </summary>
    public int AddMeasurementSignal(object punkVDE, object punkVOCallback, string bstrRasterName, string bstrKey, out string pbstrSignalName)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceMeasurement).AddMeasurementSignal(punkVDE, punkVOCallback, bstrRasterName, bstrKey, out pbstrSignalName);
            }
        }
        throw new System.NotImplementedException();
    }

    public int DeleteMeasurement(string bstrRasterName)
    {
        throw new System.NotImplementedException();
    }

    public int EnumMeasurementRaster()
    {
        throw new System.NotImplementedException();
    }

    public int EnumMeasurementSignal()
    {
        throw new System.NotImplementedException();
    }

    public int FetchData()
    {
        throw new System.NotImplementedException();
    }

    public int GetMeasurementRasterRecordCount()
    {
        throw new System.NotImplementedException();
    }

    public int GetMeasuremetRasterStatus()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Unlike the raster methods, a single system without a substitute returns 0 here, so calling
    /// this before a substitute exists does nothing and reports success.
    /// </summary>
    public int InitializeMeasurement()
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceMeasurement).InitializeMeasurement();
            }
            return 0;
        }
        throw new System.NotImplementedException();
    }

    public int PauseMeasurement(string bstrRasterName)
    {
        throw new System.NotImplementedException();
    }

    public int PostStartMeasurement(object vaStartTime, string bstrRasterName)
    {
        throw new System.NotImplementedException();
    }

    public int PreStartMeasurement(string bstrRasterName)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Raster removal reaches only the single substitute's device; this facade keeps no raster list
    /// of its own to update.
    /// </summary>
    public int RemoveMeasurementRaster(string bstrRasterName)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceMeasurement).RemoveMeasurementRaster(bstrRasterName);
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Signal removal follows the same route, passing both names unchanged.
    /// </summary>
    public int RemoveMeasurementSignal(string bstrRasterName, string bstrSignalName)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceMeasurement).RemoveMeasurementSignal(bstrRasterName, bstrSignalName);
            }
        }
        throw new System.NotImplementedException();
    }

    public int SetMeasurementRasterDestination()
    {
        throw new System.NotImplementedException();
    }

    public int SetMeasurementSignalDownsampling()
    {
        throw new System.NotImplementedException();
    }

    public int SetMeasuremetRasterWaringLevel()
    {
        throw new System.NotImplementedException();
    }

    public int StartMeasurement(string bstrRasterName)
    {
        throw new System.NotImplementedException();
    }

    public int StopMeasurement(string bstrRasterName)
    {
        throw new System.NotImplementedException();
    }

    public int Synchronize()
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceMeasurement).Synchronize();
            }
        }
        throw new System.NotImplementedException();
    }

    public int CheckBandWidth(string bstrRasterName, out int plRasterStatus)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Uses IDeviceMeasurement3 and, like InitializeMeasurement, returns 0 when a single system has
    /// no substitute.
    /// </summary>
    public int VOCOnNewVardescHandlingFinished()
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceMeasurement3).VOCOnNewVardescHandlingFinished();
            }
            return 0;
        }
        else
        {
            throw new System.NotImplementedException();
        }       
    }

    #endregion

    #region IDeviceMemorySegments member

    /// <summary>
    /// Memory segment calls all go to the single substitute's device through IDeviceMemorySegments;
    /// this facade stores no segments.
    /// </summary>
    public int AddMemorySegment(string bstrSegmnetName, object punkUnknown)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceMemorySegments).AddMemorySegment(bstrSegmnetName, punkUnknown);
            }
        }
        throw new System.NotImplementedException();
    }

    public int GetMemorySegment(string bstrSegmentName, out object ppunkSegment)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceMemorySegments).GetMemorySegment(bstrSegmentName, out ppunkSegment);
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Returns the device's object unchanged, whatever shape the device gives it for the requested
    /// attribute.
    /// </summary>
    public object GetMemorySegments(int lAttribute)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceMemorySegments).GetMemorySegments(lAttribute);
            }
        }
        throw new System.NotImplementedException();
    }

    public int GetSegmentCount(out int plVal)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceMemorySegments).GetSegmentCount(out plVal);
            }
        }
        throw new System.NotImplementedException();
    }

    public int NewMemorySegment(string bstrSegmentName, out object ppunkSegment)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceMemorySegments).NewMemorySegment(bstrSegmentName, out ppunkSegment);
            }
        }
        throw new System.NotImplementedException();
    }

    public int RemoveMemorySegment(string bstrSegmentName)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceMemorySegments).RemoveMemorySegment(bstrSegmentName);
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// plValid is set by the device; the parent and inclusion segment names are passed as given.
    /// </summary>
    public int VerifyMemorySegments(out int plValid, string bstrSegmentParent, string bstrSegmentInclusion)
    {

        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceMemorySegments).VerifyMemorySegments(out plValid,bstrSegmentParent,bstrSegmentInclusion);
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Getter and setter both act on the device's flag directly, so reading it back shows what the
    /// device holds rather than a local copy.
    /// </summary>
    [Browsable(false)]
    public bool EnableMemorySegmentBasedEcuImageCreation
    {
        get
        {
            if (Parent.IsSingleSystem)
            {
                PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
                if (substitute != null)
                {
                    return (substitute.ComDevice as IDeviceMemorySegments).EnableMemorySegmentBasedEcuImageCreation;
                }
            }
            throw new System.NotImplementedException();
        }
        set
        {
            if (Parent.IsSingleSystem)
            {
                PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
                if (substitute != null)
                {
                    (substitute.ComDevice as IDeviceMemorySegments).EnableMemorySegmentBasedEcuImageCreation = value;
                    return;
                }
            }
            throw new System.NotImplementedException();
        }
    }

    #endregion

    /// <summary>
    /// Informs every child of the group through IDevicePlatformNG, then SubstituteSingle as well
    /// when one exists. The result is the last non-zero child code: children returning 0, 5 and 0
    /// give 5, while 3 then 4 give 4. The single substitute's return value is not folded in.
    /// </summary>
    public int DeviceIsPlugged(bool bPlugged)
    {
        int result = 0;
        // Parent must be an IPlatformGroup and every child an IDevicePlatformNG, otherwise the
        // casts throw; the children come from GetChildren, not from the Platforms collection used
        // elsewhere.
        foreach (IPlatformObject substitute in ((IPlatformGroup)this.Parent).GetChildren())
        {
            int ret = ((IDevicePlatformNG)substitute).DeviceIsPlugged(bPlugged);
            if (ret != 0)
            {
                result = ret;
            }
        }

        if (Parent.SubstituteSingle != null)
        {
            ((IDevicePlatformNG)Parent.SubstituteSingle).DeviceIsPlugged(bPlugged);
        }

        return result;
    }

    /// <summary>
    /// Reports what the single substitute's device answers, or whether any member's device asks for
    /// it; false without a variable description.
    /// </summary>
    public bool MustDisconnectBeforeVariableDescriptionReplacement
    {
        get
        {
            // Without a variable description on Parent the getter goes straight to false.
            if (Parent.LegacyVariableDescription != null)
            {
                if (Parent.IsSingleSystem)
                {
                    PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
                    if (substitute != null)
                    {
                        // A single system with no substitute also falls through to false.
                        return (substitute.ComDevice as IDevicePrerequisites).MustDisconnectBeforeVariableDescriptionReplacement;
                    }
                }
                else // multi proc usecase
                {
                    var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
                    if (childs != null)
                    {
                        try
                        {
                            // FindAll with an always-true predicate copies every entry, and Any
                            // stops at the first device that asks for a disconnect. Each entry is
                            // cast to PlatformBaseSubstitute and its ComDevice to
                            // IDevicePrerequisites; a failed cast lands in the catch below and the
                            // getter returns false.
                            return childs.FindAll(p => true).Any(p => ((IDevicePrerequisites)((PlatformBaseSubstitute)p).ComDevice).MustDisconnectBeforeVariableDescriptionReplacement);
                        }
                        catch (System.InvalidCastException)
                        {
                            // We want to be able to still call the platform, even if no connection details are set.
                            // So if this kind of exception occurs, we simply want to continue.
                            // The platform does not have any requirements if we do not have any connection details.
                        }
                    }
                }
            }
            return false;
        }
    }

    #region IDeviceProperties & Co.

    /// <summary>
    /// The setter replaces the whole visualisation store, so entries made by InitializeProperties
    /// are gone unless the new dictionary carries them.
    /// </summary>
    public Dictionary<string, Dictionary<int, object>> _DevicePropertyVisualisations
    {
        get { return devicePropertyVisualisations; }
        set { devicePropertyVisualisations = value; }
    }

    /// <summary>
    /// Replacing the attribute store likewise drops the attributes recorded during construction.
    /// </summary>
    public Dictionary<string, Dictionary<int, object>> _DevicePropertyAttributes
    {
        get { return devicePropertyAttributes; }
        set { devicePropertyAttributes = value; }
    }

    /// <summary>
    /// Replacing DeviceProperties discards the seeded defaults and changes what GetProperty,
    /// IsProperty and UpdateCOMDeviceProperties see; substitutes keep whatever was mirrored to them
    /// earlier.
    /// </summary>
    public Dictionary<string, object> DeviceProperties
    {
        get { return deviceProperties; }
        set { deviceProperties = value; }
    }

    /// <summary>
    /// PredefinedBehavior is not kept in DeviceProperties: it is written to Parent.GeneralSettings
    /// after unboxing to DevicePredefCalMemoryCommands, which throws InvalidCastException for a
    /// value boxed as neither that enum nor its underlying type. Every other name goes through
    /// AddProperty, so setting and adding behave the same.
    /// </summary>
    public int SetProperty(string bstrPropertyName, object vaValue)
    {
        // string.Equals compares ordinally and case-sensitively, so a name such as
        // predefinedbehavior is stored as an ordinary property.
        if (bstrPropertyName.Equals("PredefinedBehavior"))
        {
            Parent.GeneralSettings.StartBehaviorAsPredefCalCommand = (DevicePredefCalMemoryCommands)vaValue;
        }
        else
        {
            return this.AddProperty(bstrPropertyName, vaValue);
        }

        return 0;
    }

    /// <summary>
    /// Stores the value locally first, overwriting any earlier value, then mirrors it: to
    /// SubstituteSingle in a single system, or to each child substitute in a multi system whose
    /// Parent has a variable description. Each target gets SetProperty when its IsProperty answers
    /// non-zero, else AddProperty. When neither system flag is set the value stays local, and the
    /// result is always 0.
    /// </summary>
    public int AddProperty(string bstrPropertyName, object vaValue)
    {
        DeviceProperties[bstrPropertyName] = vaValue;

        if (Parent.IsSingleSystem)
        {
            if (Parent.SubstituteSingle.IsProperty(bstrPropertyName) != 0)
            {
                Parent.SubstituteSingle.SetProperty(bstrPropertyName, vaValue);
            }
            else
            {
                Parent.SubstituteSingle.AddProperty(bstrPropertyName, vaValue);
            }
        }
        else if (Parent.IsMultiSystem && Parent.LegacyVariableDescription != null)
        {
            // Children that are not PlatformBaseSubstitute are skipped without error.
            foreach (IPlatformObject substitute in Parent.GetChildren())
            {
                PlatformBaseSubstitute device = substitute as PlatformBaseSubstitute;
                if (device != null)
                {
                    if (device.IsProperty(bstrPropertyName) != 0)
                    {
                        device.SetProperty(bstrPropertyName, vaValue);
                    }
                    else
                    {
                        device.AddProperty(bstrPropertyName, vaValue);
                    }
                }
            }
        }

        // SynchronisationTyp additionally reaches Parent.SetSyncTypeForDaqSystem, after the
        // substitutes have received the value; InitializeProperties triggers this once during
        // construction.
        if (bstrPropertyName.Equals("SynchronisationTyp"))
        {
            this.Parent.SetSyncTypeForDaqSystem(vaValue);
        }

        return 0;
    }

    /// <summary>
    /// PredefinedBehavior is read from Parent.GeneralSettings. Any other name is looked up in
    /// DeviceProperties first; only when that yields null is the single substitute asked, or in a
    /// multi system the first child, and only if that child reports the property. The result is 0
    /// even when vaValue stays null.
    /// </summary>
    public int GetProperty(string bstrPropertyName, out object vaValue)
    {
        if (bstrPropertyName.Equals("PredefinedBehavior"))
        {
            vaValue = Parent.GeneralSettings.StartBehaviorAsPredefCalCommand;
        }
        else
        {
            // On a missing key FirstOrDefault returns a default pair whose Value is null, and a
            // stored null value looks the same, so both cases go on to the substitutes.
            vaValue = DeviceProperties.FirstOrDefault(x => x.Key == bstrPropertyName).Value;
            if (null == vaValue)
            {
                if (Parent.IsSingleSystem)
                {
                    Parent.SubstituteSingle.GetProperty(bstrPropertyName, out vaValue);
                }
                else
                {
                    // Only the first child of the group is consulted; a property held by a later
                    // child is not found.
                    PlatformBaseSubstitute substitute = this.Parent.GetChildren().FirstOrDefault() as PlatformBaseSubstitute;
                    if (substitute != null && substitute.IsProperty(bstrPropertyName) != 0)
                    {
                        substitute.GetProperty(bstrPropertyName, out vaValue);
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Removes only the local entry: substitutes keep what AddProperty mirrored to them, and a
    /// missing name is ignored because Dictionary.Remove just returns false. Removing
    /// PredefinedBehavior leaves IsProperty answering 1 for it.
    /// </summary>
    public int RemoveProperty(string bstrPropertyName)
    {
        DeviceProperties.Remove(bstrPropertyName);
        return 0;
    }

    public int SetPropertyByIndex(int lPropertyIndex, object vaValue)
    {
        throw new System.Exception("The method or operation is not implemented.");
    }

    public int UnadvicePropertyPageInfo(int lCookie)
    {
        throw new System.Exception("The method or operation is not implemented.");
    }

    public int GetPropertyAttributeByIndex(int lPropertyIndex, int lPropertyAttribute, out object pvaAttribute)
    {
        throw new System.Exception("The method or operation is not implemented.");
    }

    public int GetPropertyPageInfo(int lPageType, object punkPage, out string pbstrCaption, out object ppunkPropertyNames, out int plCookie)
    {
        throw new System.Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// A null or empty name is ignored. Each call stores a new inner map holding only this id, so
    /// setting id 1 and then id 4 for the same name leaves only id 4.
    /// </summary>
    public int SetPropertyVisualisation(string bstrPropertyName, int lPropertyVisualisation, object vaValue)
    {
        if (!String.IsNullOrEmpty(bstrPropertyName))
        {
            Dictionary<int, object> PropertyVisualisations = new Dictionary<int, object>();
            PropertyVisualisations[lPropertyVisualisation] = vaValue;

            _DevicePropertyVisualisations[bstrPropertyName] = PropertyVisualisations;
        }

        return 0;
    }

    /// <summary>
    /// Returns 0 with pvaValue null when the name or id is unknown; a null name makes TryGetValue
    /// throw ArgumentNullException.
    /// </summary>
    public int GetPropertyVisualisation(string bstrPropertyName, int lPropertyVisualisation, out object pvaValue)
    {
        pvaValue = null;
        Dictionary<int, object> PropertyVisualisations;

        if (_DevicePropertyVisualisations.TryGetValue(bstrPropertyName, out PropertyVisualisations))
        {
            PropertyVisualisations.TryGetValue(lPropertyVisualisation, out pvaValue);
        }
        return 0;
    }

    public int GetPropertyAttribute(string bstrPropertyName, int lPropertyAttribute, out object pvaAttribute)
    {
        throw new System.Exception("The method or operation is not implemented.");
    }

    public int SetPropertyAttributeByIndex(int lPropertyIndex, int lPropertyAttribute, object vaAttribute)
    {
        throw new System.Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// Attributes merge: a name gets its inner map on first use and later ids are added beside
    /// earlier ones, so setting 8 and then 10 keeps both.
    /// </summary>
    public int SetPropertyAttribute(string bstrPropertyName, int lPropertyAttribute, object vaAttribute)
    {
        if (!_DevicePropertyAttributes.ContainsKey(bstrPropertyName))
        {
            _DevicePropertyAttributes.Add(bstrPropertyName, new Dictionary<int, object>());
        }

        _DevicePropertyAttributes[bstrPropertyName][lPropertyAttribute] = vaAttribute;

        return 0;
    }

    public int GetPropertyCount(out int plVal)
    {
        throw new System.Exception("The method or operation is not implemented.");
    }

    public int GetPropertyByIndex(int lPropertyIndex, out object pvaValue)
    {
        throw new System.Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// Answers 1 for names in DeviceProperties and for PredefinedBehavior, whose value lives in
    /// GeneralSettings, and 0 otherwise; unlike GetProperty, substitutes are not asked.
    /// </summary>
    public int IsProperty(string bstrPropertyName)
    {        
        if (DeviceProperties.Keys.Contains(bstrPropertyName))
        {
            return 1;
        }
        if (bstrPropertyName.Equals("PredefinedBehavior"))
        {
            return 1;
        }

        return 0;
    }

    public int IsDirty()
    {
        //no sequence steps -> nothing to serialize
        return 0;
    }

    public void SetDirty(bool value)
    {
        //do nothing
    }
    #endregion

    /// <summary>
    /// Seeds the default device properties. Each AddProperty also mirrors to substitutes and, for
    /// SynchronisationTyp, updates the DAQ sync type, while attributes and visualisations stay
    /// local. Derived classes can override it, and the override runs from the base constructor.
    /// </summary>
    protected virtual void InitializeProperties()
    {
        // Generic Properties
        AddProperty("IsDeviceInExperiment", 0);
        // Attribute ids 8 and 10 are stored as given with their paired enum values; this class
        // only records them.
        SetPropertyAttribute("IsDeviceInExperiment", 8, default(DSTEnumSerializeFlag));

        AddProperty("VariableDescription", string.Empty);

        AddProperty("DeviceFileFilter", "*.sdf");

        // Adding SynchronisationTyp here makes AddProperty call Parent.SetSyncTypeForDaqSystem
        // while the facade is still being constructed.
        AddProperty("SynchronisationTyp", DSTEnumSynchronisationType.DS_SYNCTYPE_GET_TIME);
        AddProperty("EnableVariableObserver", true);
        SetPropertyAttribute("EnableVariableObserver", 10, DSTEnumNotifyFlag.DS_PROPERTY_CHANGE_NOTIFY);
        AddProperty("ObserveMeasurementsOnline", true);
        SetPropertyAttribute("ObserveMeasurementsOnline", 10, DSTEnumNotifyFlag.DS_PROPERTY_CHANGE_NOTIFY);

        AddProperty("DevicePropertyPOMName", string.Empty);        
        SetPropertyAttribute("DevicePropertyPOMName", 8, default(DSTEnumSerializeFlag));

        AddProperty("DeviceApplicationConcept", DeviceCalibrationConcepts.IMAGE_BASEDCALIBRATION_CONCEPT);
        SetPropertyAttribute("DeviceApplicationConcept", 8, default(DSTEnumSerializeFlag));

        // Properties for CaluZones
        string key = string.Format("DeviceMemoryPage_%d").Replace("%d", "0");

        // The key built above is DeviceMemoryPage_0: string.Format with no arguments returns the
        // text unchanged, and Replace swaps the %d placeholder for 0. The same recipe yields
        // DeviceMemoryPageCMD_0 and DeviceMemoryPageNames_0 below.
        this.AddProperty(key, 1);

        key = string.Format("DeviceMemoryPageCMD_%d").Replace("%d", "0");

        // The command list is offered as visualisation id 1 for DeviceMemoryPageCMD_0, whose
        // stored value is the integer 2.
        Strings commands = new StringsClass();
        commands.Add("1");
        commands.Add("2");
        commands.Add("8");
        commands.Add("9");

        this.AddProperty(key, 2);
        this.SetPropertyVisualisation(key, 1, commands);
        // Dropping the reference and creating a new StringsClass keeps the command list and the
        // name list as separate objects, since each visualisation entry keeps the very object it
        // was given.
        commands = null;

        key = string.Format("DeviceMemoryPageNames_%d").Replace("%d", "0");

        commands = new StringsClass();
        commands.Add(Resources.IDS_UPLOAD);
        commands.Add(Resources.IDS_DOWNLOAD);
        commands.Add(Resources.IDS_UPLOAD_CONNECTED);
        commands.Add(Resources.IDS_DOWNLOAD_CONNECTED);

        // The default value is the IDS_DOWNLOAD resource text, the same string added to the list
        // as its second entry.
        this.AddProperty(key, Resources.IDS_DOWNLOAD);
        this.SetPropertyVisualisation(key, 1, commands);

        Longs possibleBehavior = new LongsClass();
        possibleBehavior.Add(7);
        possibleBehavior.Add(8);
        possibleBehavior.Add(10);
        possibleBehavior.Add(11);

        // The allowed PredefinedBehavior values are kept as visualisation id 4 even though the
        // property's value lives in GeneralSettings; GetPropertyVisualisation returns this list
        // for that id.
        this.SetPropertyVisualisation("PredefinedBehavior", 4, possibleBehavior);

        // The remaining flags start true and carry the change-notify value under attribute id 10.
        this.AddProperty("DeviceEnableResynchonisation", true);
        this.SetPropertyAttribute("DeviceEnableResynchonisation", 10, DSTEnumNotifyFlag.DS_PROPERTY_CHANGE_NOTIFY);

        this.AddProperty("EnablePlatform", true);
        this.SetPropertyAttribute("EnablePlatform", 10, DSTEnumNotifyFlag.DS_PROPERTY_CHANGE_NOTIFY);

        this.AddProperty("EnableDynamicProperties", true);
        this.SetPropertyAttribute("EnableDynamicProperties", 10, DSTEnumNotifyFlag.DS_PROPERTY_CHANGE_NOTIFY);
    }

    /// <summary>
    /// Replays every local property onto one substitute, using SetProperty when it reports the name
    /// with exactly 1 and AddProperty otherwise; a null sender is ignored. The test here is
    /// equality with 1, while AddProperty treats any non-zero IsProperty answer as present.
    /// </summary>
    public void UpdateCOMDeviceProperties(PlatformBaseSubstitute sender)
    {
        if (sender != null)
        {
            foreach (var property in deviceProperties)
            {
                if (1 == sender.IsProperty(property.Key))
                {
                    sender.SetProperty(property.Key, property.Value);
                }
                else
                {
                    sender.AddProperty(property.Key, property.Value);
                }
            }
        }
    }

    /// <summary>
    /// Returns 0 on success, on an assigned platform that cannot host real-time applications, and
    /// when nothing is assigned; the unassigned case also submits ErrorNotAssigned. Only a null
    /// result from LoadRTApplication becomes the HRESULT of a plain Exception.
    /// </summary>
    protected int LoadRealTimeApplicationInternal(string fullPath, LoadOption option)
    {
        int result = 0;
        IPlatformObject platform = GetAssignedPlatform();
        if (platform != null)
        {
            IRTApplicationSupportingPlatform subPlatform = platform as IRTApplicationSupportingPlatform;
            if (subPlatform != null)
            {
                if (subPlatform.LoadRTApplication(fullPath, option) == null)
                {
                    result = Marshal.GetHRForException(new Exception("error loading real-time application"));
                }
            }
        }
        else
        {
            Parent.MessageWrapper.SubmitAndForget(new ErrorNotAssigned());
        }
        return result;
    }

    /// <summary>
    /// gets the fullpath of the loaded real-time application
    /// </summary>
    /// <param name="fullPath">full path of the application</param>
    /// <returns>0 on success, errorcode else</returns>
    public virtual int GetLoadedRealtimeApplication(out string fullPath)
    {
        int result = 0;
        fullPath = null;
        // Uses the first entry of RTApplications. A platform that does not support real-time
        // applications and a missing assignment both give null here, so both submit
        // ErrorNotAssigned.
        IRTApplicationSupportingPlatform subPlatform = GetAssignedPlatform() as IRTApplicationSupportingPlatform;
        if (subPlatform != null)
        {
            // A null collection, an empty one and a null first entry all fall through to the error
            // result below, with fullPath left null.
            if (subPlatform.RTApplications != null && subPlatform.RTApplications.Count > 0)
            {
                IRealTimeApplication rtAppObj = subPlatform.RTApplications.Item(0);
                if (rtAppObj != null)
                {
                    fullPath = rtAppObj.FullPath;
                    return result;
                }
            }
        }
        else
        {
            Parent.MessageWrapper.SubmitAndForget(new ErrorNotAssigned());
        }
        result = Marshal.GetHRForException(new Exception("No application loadad"));
        return result;
    }

    /// <summary>
    /// gets the build date and time of the loaded real-time application
    /// </summary>
    public virtual int GetLoadedRealtimeApplicationDate(out DateTime dateTime)
    {
        int result = 0;
        // Same lookup as GetLoadedRealtimeApplication, but a missing application ends in a thrown
        // Exception rather than an HRESULT, after submitting ErrorNotAssigned when no supporting
        // platform is assigned.
        IRTApplicationSupportingPlatform subPlatform = GetAssignedPlatform() as IRTApplicationSupportingPlatform;
        if (subPlatform != null)
        {
            if (subPlatform.RTApplications != null && subPlatform.RTApplications.Count > 0)
            {
                IRealTimeApplication rtAppObj = subPlatform.RTApplications.Item(0);
                if (rtAppObj != null)
                {
                    dateTime = rtAppObj.BuildDateTime;
                    return result;
                }
            }
        }
        else
        {
            Parent.MessageWrapper.SubmitAndForget(new ErrorNotAssigned());
        }
        throw new Exception("No application loadad");
    }

    /// <summary>
    /// loads an real-time application on the assigned platform
    /// </summary>
    /// <param name="fullPath">full path of the application to load</param>
    /// <returns>0 on success, errorcode else</returns>
    public virtual int LoadRealtimeApplication(string fullPath)
    {
        // Loads online; the flash variant passes ToNextStartup instead.
        return LoadRealTimeApplicationInternal(fullPath, LoadOption.Online);
    }

    /// <summary>
    /// stops the rtp of the assigned platform
    /// </summary>
    /// <returns>0 on success, errorcode else</returns>
    public virtual int StopRTP()
    {
        int result = 0;
        // Only platforms implementing INonControllableRTApplicationSupportingPlatform can stop;
        // any other platform, and a missing one, submit ErrorNotAssigned and return 0. A false
        // from StopRtp becomes the HRESULT of a plain Exception.
        INonControllableRTApplicationSupportingPlatform nonControllablePlatform = GetAssignedPlatform() as INonControllableRTApplicationSupportingPlatform;
        if (nonControllablePlatform != null)
        {
            if (!nonControllablePlatform.StopRtp())
            {
                result = Marshal.GetHRForException(new Exception("error stopping rtp"));
            }
        }
        else
        {
            Parent.MessageWrapper.SubmitAndForget(new ErrorNotAssigned());
        }
        return result;
    }

    /// <summary>
    /// Answers state requests partly on its own and partly by asking devices. State 7 depends only
    /// on whether a platform is assigned. Without an active variable description, and with no
    /// application lacking one, states 2 and 3 get fixed values and other states null. Otherwise
    /// state 2 reflects IsMeasuring, and the rest go to the single substitute's device or to each
    /// active child.
    /// </summary>
    public virtual int GetState(int lStateId, out object pvaStateValue)
    {
        // for Experiment State there is no VarDesc
        if (7 == lStateId)
        {
            // The hard cast requires Parent to implement IPlatformAssignment2; no device is asked
            // for this state.
            if (((IPlatformAssignment2)Parent).AssignedPlatform != null)
            {
                pvaStateValue = 268435456;
            }
            else
            {
                pvaStateValue = 536870912;
            }
            return 0;
        }

        int result = 0;
        pvaStateValue = null;
        bool requestForwarding;

        // In Singleproc scenario device object is part of the collection -> no special handling required
        if (Parent.SubstituteSingle == null || Parent.SubstituteSingle.LegacyVariableDescription == null)
        {
            requestForwarding = false;
        }
        else
        {
            requestForwarding = true;
        }

        // The cast to IMultiprocessorPlatform happens for single systems too, so Parent must
        // implement it in every case. The typed loop casts each entry to PlatformBaseSubstitute,
        // and the first child with an active variable description turns forwarding on.
        IPlatformCollection children = ((IMultiprocessorPlatform)Parent).Platforms;
        foreach (PlatformBaseSubstitute substitute in children)
        {
            if (substitute.LegacyVariableDescription != null && substitute.IsVarDescActive)
            {
                requestForwarding = true;
                break;
            }
        }

        // Forwarding also needs Parent's own variable description. Without it, or without any
        // active one, the fixed answers below apply, unless Parent has an application without a
        // variable description, in which case the request carries on.
        if (!requestForwarding || Parent.LegacyVariableDescription == null)
        {
            if (!Parent.HasApplicationWithoutVariableDescription())
            {
                if (2 == lStateId)
                {
                    pvaStateValue = 131072;
                }
                else if (3 == lStateId)
                {
                    pvaStateValue = 768;
                }
                // States other than 2 and 3 return null here with result 0.
                return result;
            }
        }

        // State 2 never reaches a device: past the fixed answers it depends only on IsMeasuring.
        if (2 == lStateId)
        {
            if (IsMeasuring)
            {
                pvaStateValue = 65536;
            }
            else
            {
                pvaStateValue = 131072;
            }
            return 0;
        }

        object childStateValue = null;
        if (Parent.IsSingleSystem)
        {
            if (3 == lStateId)
            {
                // A single system whose application runs without a variable description reports
                // 256 for state 3 while in SELECT_EXPERIMENT, without asking the device.
                if (Parent.HasApplicationWithoutVariableDescription())
                {
                    if (Parent.GetCalibrationState().Equals(PlatformCalibrationState.SELECT_EXPERIMENT))
                    {
                        pvaStateValue = 256;
                        return 0;
                    }
                }
            }

            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                // Otherwise the device's own answer and return code are passed straight through;
                // with no substitute the method falls to the end and returns null with 0.
                return (substitute.ComDevice as IDeviceState).GetState(lStateId, out pvaStateValue);
            }
        }
        else
        {
            // Multiproc case
            foreach (PlatformBaseSubstitute child in children)
            {
                // Every active child is asked and each answer overwrites the previous one, so the
                // last active child decides: children answering 512 and then 256 give 256, with
                // the last child's return code. With no active child the value stays null.
                if (child.LegacyVariableDescription != null && child.IsVarDescActive)
                {
                    object stateValue;
                    result = child.GetState(lStateId, out stateValue);
                    childStateValue = stateValue;
                }
            }
        }

        pvaStateValue = childStateValue;

        return result;
    }

    /// <summary>
    /// Unlike GetState, no state id is answered locally; every request goes to the single
    /// substitute's device.
    /// </summary>
    public int GetStateDescription(int lStateId, out string pbstrStateDescription, out object pvaStateValue)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IDeviceState).GetStateDescription(lStateId, out pbstrStateDescription, out pvaStateValue);
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Notifies the device, or each child that has a variable description while keeping the last
    /// non-zero child code, and only afterwards checks whether global state 4096 calls for
    /// StopCalibration.
    /// </summary>
    public int NotifyGlobalState(int lGlobalState, int lNewValue, int lOldValue, object vaParam1, object vaParam2, object vaParam3)
    {
        int result = 0;

        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                result = (substitute.ComDevice as IDeviceState).NotifyGlobalState(lGlobalState, lNewValue, lOldValue, vaParam1, vaParam2, vaParam3);
            }
        }
        else
        {
            IPlatformObject[] children = ((IPlatformGroup)Parent).GetChildren();

            foreach (IPlatformObject substitute in children)
            {
                PlatformBaseSubstitute ps = substitute as PlatformBaseSubstitute;
                if (ps != null && ps.LegacyVariableDescription != null)
                {
                    int childResult = (ps.ComDevice as IDeviceState).NotifyGlobalState(lGlobalState, lNewValue, lOldValue, vaParam1, vaParam2, vaParam3);
                    if (childResult != 0)
                    {
                        result = childResult;
                    }
                }
            }
        }

        // This sorts out open experiment in VarDesc. In this case the device object must call StopCalibration.
        if (4096L == lGlobalState)
        {
            // Applies when the value drops from 1 to 0, or, whatever the values, when Parent has
            // no internal platform assignment.
            if ((1 == lOldValue && lNewValue == 0 && Parent != null) ||
                (Parent != null && Parent.AssignedPlatformInternal == null))
            {
                // Parent must be a BasePlatform for this cast. A match of vaParam1 with the
                // experiment name stops calibration; a non-string vaParam1 becomes null here and
                // matches only a null experiment name.
                if (string.Equals(((BasePlatform)Parent).PoExperimentName, vaParam1 as string))
                {
                    Parent.StopCalibration();
                }
                else if (vaParam1 != null)
                {
                    // The comparison text is what Enum.ToString yields for TransitionResult value
                    // 0x8000: the member name when one is defined, otherwise the decimal digits
                    // 32768.
                    if (string.Equals(((TransitionResult)0x8000).ToString(), vaParam1 as string))
                    {
                        Parent.StopCalibration();
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Single system: forwarded to the device and its code returned. Multi system: handled here and
    /// the result stays 0.
    /// </summary>
    public int PerformGlobalNotification(int lNotificationId, object vaParam1, object vaParam2, object vaParam3)
    {

        int result = 0;
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                result = (substitute.ComDevice as IDeviceState).PerformGlobalNotification(lNotificationId, vaParam1, vaParam2, vaParam3);
            }
        }
        else
        {
            // Create and delete notifications go to the private handlers, and any other id except
            // RefWorkPagechanged is ignored. The default label standing before the last case
            // changes nothing, since C# picks a case by value, not by position.
            switch ((GlobalNotification)lNotificationId)
            {
                case GlobalNotification.CreateVariable:
                    {
                        OnVarDescCreatedNotify(lNotificationId, vaParam1, vaParam2, vaParam3);
                    }
                    break;
                case GlobalNotification.DeleteVariable:
                    {
                        OnVarDescDeletedNotify(lNotificationId, vaParam1, vaParam2, vaParam3);
                    }
                    break;
                default:
                    {
                        // other notifications not handled on platform level
                    }
                    break;
                case GlobalNotification.RefWorkPagechanged:
                    {
                        throw new Exception("Method PerformGlobalNotification with argument GlobalNotification.RefWorkPagechanged is not implemented yet.");
                    }
            }
        }
        return result;
    }

    /// <summary>
    /// Same fan-out and result rule as NotifyGlobalState. Afterwards, when global state 1 changes
    /// to 1, it reads state 3 and raises Parent.OnPlatformOnlineCalibrationStarted for 0x100 or
    /// 0x200, the same test OnlineCalibrationStarted applies.
    /// </summary>
    public int PostNotifyGlobalState(int lGlobalState, int lNewValue, int lOldValue, object vaParam1, object vaParam2, object vaParam3)
    {
        int result = 0;

        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                result = (substitute.ComDevice as IDeviceState).PostNotifyGlobalState(lGlobalState, lNewValue, lOldValue, vaParam1, vaParam2, vaParam3);
            }
        }
        else
        {
            IPlatformObject[] children = ((IPlatformGroup)Parent).GetChildren();

            foreach (IPlatformObject substitute in children)
            {
                PlatformBaseSubstitute ps = substitute as PlatformBaseSubstitute;
                if (ps != null && ps.LegacyVariableDescription != null)
                {
                    int childResult = (ps.ComDevice as IDeviceState).PostNotifyGlobalState(lGlobalState, lNewValue, lOldValue, vaParam1, vaParam2, vaParam3);
                    if (childResult != 0)
                    {
                        result = childResult;
                    }
                }
            }

        }

        if (1 == lGlobalState && lNewValue == 1)
        {
            object val = null;
            GetState(3, out val);
            // The direct unboxing requires GetState to deliver a boxed int for state 3 at this
            // point.
            if ((int)val == 0x100 || (int)val == 0x200)
            {
                Parent.OnPlatformOnlineCalibrationStarted();
            }
        }

        return result;
    }

    /// <summary>
    /// Pre-notification uses the same targets and last-non-zero rule as NotifyGlobalState but adds
    /// no follow-up step.
    /// </summary>
    public int PreNotifyGlobalState(int lGlobalState, int lNewValue, int lOldValue, object vaParam1, object vaParam2, object vaParam3)
    {
        int result = 0;
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                result = (substitute.ComDevice as IDeviceState).PreNotifyGlobalState(lGlobalState, lNewValue, lOldValue, vaParam1, vaParam2, vaParam3);
            }
        }
        else
        {
            IPlatformObject[] children = ((IPlatformGroup)Parent).GetChildren();

            foreach (IPlatformObject substitute in children)
            {
                PlatformBaseSubstitute ps = substitute as PlatformBaseSubstitute;
                if (ps != null && ps.LegacyVariableDescription != null)
                {
                    int childResult = (ps.ComDevice as IDeviceState).PreNotifyGlobalState(lGlobalState, lNewValue, lOldValue, vaParam1, vaParam2, vaParam3);
                    if (childResult != 0)
                    {
                        result = childResult;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// A single system calls SetState on the SubstituteSingle object itself, not its ComDevice,
    /// without a null check. A multi system sets the state on every child's device, with or without
    /// a variable description, and returns whatever the last child returned, so -1 followed by 0
    /// gives 0.
    /// </summary>
    public int SetState(int lStateId, object vaStateValue)
    {
        int result = 0;
        if (Parent.IsSingleSystem)
        {
            result = Parent.SubstituteSingle.SetState(lStateId, vaStateValue);
        }
        else
        {
            IPlatformObject[] children = ((IPlatformGroup)Parent).GetChildren();

            foreach (IPlatformObject substitute in children)
            {
                PlatformBaseSubstitute ps = substitute as PlatformBaseSubstitute;
                if (ps != null)
                {
                    result = (ps.ComDevice as IDeviceState).SetState(lStateId, vaStateValue);
                }
            }
        }
        return result;
    }

    public int GetStateAttribute(int lStateId, int lStateAttribute, out object pvaAttribute)
    {
        throw new System.NotImplementedException();
    }

    public int SetStateAttribute(int lStateId, int lStateAttribute, object vaAttribute)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Starts false in the constructor, is set by callers, and is read by GetState for state 2.
    /// </summary>
    public bool IsMeasuring { get; set; }

    /// <summary>
    /// Builds a new ServiceProvider on every call and looks the service up by the GUID of T, which
    /// for a type carrying a GuidAttribute is that attribute's value.
    /// </summary>
    protected object GetFromServiceProvider<T>()
    {
        return ((ISpServiceProvider)new ServiceProvider()).GetService(typeof(T).GUID);
    }

    private void OnVarDescDeletedNotify(int lNotificationId, object vaParam1, object vaParam2, object vaParam3)
    {
    }

    private void OnVarDescCreatedNotify(int lNotificationId, object vaParam1, object vaParam2, object vaParam3)
    {
    }

    #region IMeasurementConfiguration implementation

    // The PAO normally should not track any raster configurations. This would create a second version of the raster data base. As rasters can be added or removed
    // and renamed from within control desk, it would get difficult to keep both data bases synchronized. Therefore the raster configuration is handled in the vardesc.

    /// <summary>
    /// forwards the configuration to every device
    /// </summary>
    public int AddRasterConfiguration(string bstrRasterName, object punkRasterConfiguration)
    {
        // A single system without a substitute returns 0, so a configuration sent before a
        // substitute exists is dropped without an error.
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IMeasurementConfiguration).AddRasterConfiguration(bstrRasterName, punkRasterConfiguration);
            }
            return 0;
        }
        else
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// forwards the deletion to every device
    /// </summary>
    public int RemoveRasterConfiguration(string bstrRasterName)
    {
        // Removal follows the same rule: 0 without a substitute, the device's code otherwise.
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute.ComDevice as IMeasurementConfiguration).RemoveRasterConfiguration(bstrRasterName);
            }
            return 0;
        }
        else
        {
            throw new System.NotImplementedException();
        }
    }
    #endregion

    #region IMeasurementDeviceEvents implementation

    /// <summary>
    /// forwards the call to the predecessor of the PAO
    /// </summary>
    /// <returns>0 on success</returns>
    public int OnPlatformMeasurementDataLost()
    {
        // Device measurement events are passed up to the owner and its return code is returned
        // unchanged; no child is involved.
        return Parent.OnPlatformMeasurementDataLost();
    }

    /// <summary>
    /// forwards the call to the predecessor of the PAO
    /// </summary>
    /// <returns>0 on success</returns>
    public int OnPlatformMeasurementStarted()
    {
        return Parent.OnPlatformMeasurementStarted();
    }

    /// <summary>
    /// forwards the call to the predecessor of the PAO
    /// </summary>
    /// <returns>0 on success</returns>
    public int OnPlatformMeasurementStarting()
    {
        return Parent.OnPlatformMeasurementStarting();
    }

    /// <summary>
    /// forwards the call to the predecessor of the PAO
    /// </summary>
    /// <returns>0 on success</returns>
    public int OnPlatformMeasurementStartingFailed()
    {
        return Parent.OnPlatformMeasurementStartingFailed();
    }

    /// <summary>
    /// forwards the call to the predecessor of the PAO
    /// </summary>
    /// <returns>0 on success</returns>
    public int OnPlatformMeasurementStopped()
    {
        return Parent.OnPlatformMeasurementStopped();
    }

    /// <summary>
    /// forwards the call to the predecessor of the PAO
    /// </summary>
    /// <returns>0 on success</returns>
    public int OnPlatformMeasurementBufferOverflowDetected(double timestamp)
    {
        return Parent.OnPlatformMeasurementBufferOverflowDetected(timestamp);
    }
    #endregion

    #region IMeasurementStateChanges implementation

    /// <summary>
    /// Measurement state changes use the same fan-out as the calibration notifications: the single
    /// substitute's device, or each child device that implements IMeasurementStateChanges, in
    /// collection order.
    /// </summary>
    public void FinalizePresynchronization([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IMeasurementStateChanges).FinalizePresynchronization(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IMeasurementStateChanges;
                    childStateChanges?.FinalizePresynchronization(context);
                }
            }
        }
    }

    /// <summary>
    /// Starting a measurement does not touch IsMeasuring; that flag changes only when a caller
    /// assigns it.
    /// </summary>
    public void MeasurementStarted([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IMeasurementStateChanges).MeasurementStarted(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IMeasurementStateChanges;
                    childStateChanges?.MeasurementStarted(context);
                }
            }
        }
    }

    /// <summary>
    /// A failed start is relayed to the same devices that received MeasurementStarting.
    /// </summary>
    public void MeasurementStartFailed([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IMeasurementStateChanges).MeasurementStartFailed(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IMeasurementStateChanges;
                    childStateChanges?.MeasurementStartFailed(context);
                }
            }
        }
    }

    public void MeasurementStartImminent([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IMeasurementStateChanges).MeasurementStartImminent(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IMeasurementStateChanges;
                    childStateChanges?.MeasurementStartImminent(context);
                }
            }
        }
    }

    /// <summary>
    /// Each child receives the same context reference; children without the interface are skipped.
    /// </summary>
    public void MeasurementStarting([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IMeasurementStateChanges).MeasurementStarting(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IMeasurementStateChanges;
                    childStateChanges?.MeasurementStarting(context);
                }
            }
        }
    }

    /// <summary>
    /// Stop notifications end at the devices; the facade holds no measurement state to reset.
    /// </summary>
    public void MeasurementStopImminent([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IMeasurementStateChanges).MeasurementStopImminent(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IMeasurementStateChanges;
                    childStateChanges?.MeasurementStopImminent(context);
                }
            }
        }
    }

    public void MeasurementStopped([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IMeasurementStateChanges).MeasurementStopped(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IMeasurementStateChanges;
                    childStateChanges?.MeasurementStopped(context);
                }
            }
        }
    }

    public void MeasurementStopping([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IMeasurementStateChanges).MeasurementStopping(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IMeasurementStateChanges;
                    childStateChanges?.MeasurementStopping(context);
                }
            }
        }
    }

    #endregion

    #region IProjectExperimentStateChanges

    /// <summary>
    /// Project and experiment lifecycle events follow the same fan-out; the facade itself keeps no
    /// experiment state to update.
    /// </summary>
    public void OnCloseExperiment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IProjectExperimentStateChanges).OnCloseExperiment(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IProjectExperimentStateChanges;
                    childStateChanges?.OnCloseExperiment(context);
                }
            }
        }
    }

    public void OnCloseProject([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IProjectExperimentStateChanges).OnCloseProject(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IProjectExperimentStateChanges;
                    childStateChanges?.OnCloseProject(context);
                }
            }
        }
    }

    /// <summary>
    /// Loading an experiment is relayed only; the properties seeded in the constructor are not
    /// resent to the devices here.
    /// </summary>
    public void OnLoadExperiment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IProjectExperimentStateChanges).OnLoadExperiment(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IProjectExperimentStateChanges;
                    childStateChanges?.OnLoadExperiment(context);
                }
            }
        }
    }

    /// <summary>
    /// Project loading uses the same routing, with children reached in collection order.
    /// </summary>
    public void OnLoadProject([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IProjectExperimentStateChanges).OnLoadProject(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IProjectExperimentStateChanges;
                    childStateChanges?.OnLoadProject(context);
                }
            }
        }
    }

    public void OnPostCloseExperiment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IProjectExperimentStateChanges).OnPostCloseExperiment(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IProjectExperimentStateChanges;
                    childStateChanges?.OnPostCloseExperiment(context);
                }
            }
        }
    }

    public void OnPostCloseProject([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IProjectExperimentStateChanges).OnPostCloseProject(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IProjectExperimentStateChanges;
                    childStateChanges?.OnPostCloseProject(context);
                }
            }
        }
    }

    /// <summary>
    /// Pre, plain and Post variants are separate calls, each relayed on its own; their order is set
    /// by the caller.
    /// </summary>
    public void OnPostLoadExperiment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IProjectExperimentStateChanges).OnPostLoadExperiment(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IProjectExperimentStateChanges;
                    childStateChanges?.OnPostLoadExperiment(context);
                }
            }
        }
    }

    public void OnPostLoadProject([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IProjectExperimentStateChanges).OnPostLoadProject(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IProjectExperimentStateChanges;
                    childStateChanges?.OnPostLoadProject(context);
                }
            }
        }
    }

    public void OnPreCloseExperiment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IProjectExperimentStateChanges).OnPreCloseExperiment(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IProjectExperimentStateChanges;
                    childStateChanges?.OnPreCloseExperiment(context);
                }
            }
        }
    }

    public void OnPreCloseProject([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IProjectExperimentStateChanges).OnPreCloseProject(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IProjectExperimentStateChanges;
                    childStateChanges?.OnPreCloseProject(context);
                }
            }
        }
    }

    /// <summary>
    /// A Parent that is neither a single system nor an IMultiprocessorPlatform makes this call do
    /// nothing.
    /// </summary>
    public void OnPreLoadExperiment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IProjectExperimentStateChanges).OnPreLoadExperiment(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IProjectExperimentStateChanges;
                    childStateChanges?.OnPreLoadExperiment(context);
                }
            }
        }

    }

    public void OnPreLoadProject([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context)
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IProjectExperimentStateChanges).OnPreLoadProject(context);
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childStateChanges = child?.ComDevice as IProjectExperimentStateChanges;
                    childStateChanges?.OnPreLoadProject(context);
                }
            }
        }
    }
    #endregion

    #region IReferenceClock implementation

    /// <summary>
    /// Clock values come from getReferenceClock, and each getter falls back to 0 or false when
    /// there is no clock, so a caller cannot tell a missing clock from a zero reading.
    /// </summary>
    long IReferenceClock.CalibrationOffsetTargetTime
    {
        get
        {
            long result = 0;
            var clock = getReferenceClock();
            if (clock != null)
            {
                result = clock.CalibrationOffsetTargetTime;
            }
            return result;
        }
    }

    /// <summary>
    /// Without a clock the conversion parameters are reported as unusable.
    /// </summary>
    bool IReferenceClock.ConversionParametersUsable
    {
        get
        {
            bool result = false;
            var clock = this.getReferenceClock();
            if (clock != null)
            {
                result = clock.ConversionParametersUsable;
            }
            return result;
        }
    }

    /// <summary>
    /// Write-only; without a clock the value is discarded.
    /// </summary>
    long IReferenceClock.CurrentIntervalMaxValue
    {
        set
        {
            var clock = this.getReferenceClock();
            if (clock != null)
            {
                clock.CurrentIntervalMaxValue = value;
            }
        }
    }

    double IReferenceClock.MacroTickMeaning
    {
        get
        {
            double result = 0;
            var clock = this.getReferenceClock();
            if (clock != null)
            {
                result = clock.MacroTickMeaning;
            }
            return result;
        }
    }

    /// <summary>
    /// Offsets read 0 when neither the single substitute nor the DAQ system supplies a clock.
    /// </summary>
    long IReferenceClock.MeasurementOffsetPCTime
    {
        get
        {
            long result = 0;
            var clock = this.getReferenceClock();
            if (clock != null)
            {
                result = clock.MeasurementOffsetPCTime;
            }
            return result;
        }
    }

    long IReferenceClock.MeasurementOffsetTargetTime
    {
        get
        {
            long result = 0;
            var clock = this.getReferenceClock();
            if (clock != null)
            {
                result = clock.MeasurementOffsetTargetTime;
            }
            return result;
        }
    }

    double IReferenceClock.MicroTickMeaning
    {
        get
        {
            double result = 0;
            var clock = this.getReferenceClock();
            if (clock != null)
            {
                result = clock.MicroTickMeaning;
            }
            return result;
        }
    }

    long IReferenceClock.TargetFrequency
    {
        get
        {
            long result = 0;
            var clock = this.getReferenceClock();
            if (clock != null)
            {
                result = clock.TargetFrequency;
            }
            return result;
        }
    }

    /// <summary>
    /// The out values are zeroed first, so with no clock the result is 0 with slope, intercept and
    /// offset all 0.
    /// </summary>
    int IReferenceClock.GetConversionParameters(out double dSlope, out double dIntercept, out double dOffsetX)
    {
        int result = 0;
        dSlope = 0;
        dIntercept = 0;
        dOffsetX = 0;

        var clock = this.getReferenceClock();
        if (clock != null)
        {
            result = clock.GetConversionParameters(out dSlope, out dIntercept, out dOffsetX);
        }

        return result;
    }

    /// <summary>
    /// Both interval bounds read 0 and the result is 0 when no clock is available.
    /// </summary>
    int IReferenceClock.GetCurrentInterval(out long maxVal, out long minVal)
    {
        int result = 0;
        maxVal = 0;
        minVal = 0;

        var clock = this.getReferenceClock();
        if (clock != null)
        {
            result = clock.GetCurrentInterval(out maxVal, out minVal);
        }
        return result;
    }

    /// <summary>
    /// Same defaults as GetConversionParameters, applied to the previous parameter set.
    /// </summary>
    int IReferenceClock.GetOldConversionParameters(out double dSlope, out double dIntercept, out double dOffsetX)
    {
        int result = 0;
        dSlope = 0;
        dIntercept = 0;
        dOffsetX = 0;

        var clock = this.getReferenceClock();
        if (clock != null)
        {
            result = clock.GetOldConversionParameters(out dSlope, out dIntercept, out dOffsetX);
        }
        return result;
    }

    /// <summary>
    /// reason and both candidates go to the clock unchanged; without a clock the call does nothing
    /// and returns 0.
    /// </summary>
    int IReferenceClock.RecalcTargetStartTime(int reason, long firstCandidate, long lastCandidate)
    {
        int result = 0;

        var clock = this.getReferenceClock();
        if (clock != null)
        {
            result = clock.RecalcTargetStartTime(reason, firstCandidate, lastCandidate);
        }

        return result;
    }

    /// <summary>
    /// Single system: the substitute object itself, not its ComDevice, must implement
    /// IReferenceClock, else the result is null. Multi system: Parent.DaqSystem provides the clock.
    /// </summary>
    private IReferenceClock getReferenceClock()
    {
        IReferenceClock result = null;
        if (Parent.IsSingleSystem)
        {
            if (Parent.SubstituteSingle != null)
            {
                result = Parent.SubstituteSingle as IReferenceClock;
            }
        }
        else
        {
            if (Parent.DaqSystem != null)
            {
                result = Parent.DaqSystem as IReferenceClock;
            }
        }

        return result;
    }
    #endregion

    #region IStateTransitionSupervision

    /// <summary>
    /// A single system asks the substitute's device. A multi system ORs every child's answer and
    /// then Parent.IsMPMeasurementThreadRunning, so one running thread anywhere makes it true:
    /// children false and true give true.
    /// </summary>
    public bool IsMeasurementThreadRunning
    {
        get
        {
            bool result = false;
            if (Parent.IsSingleSystem)
            {
                PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
                if (substitute != null)
                {
                    result = (substitute.ComDevice as IStateTransitionSupervision).IsMeasurementThreadRunning;
                }
            }
            else
            {
                // Multi Proc
                bool anyChildRunning = false;
                var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
                if (childs != null)
                {
                    foreach (object childObject in childs)
                    {
                        // Entries are cast with as but dereferenced without a null check, so every
                        // entry must be a PlatformBaseSubstitute; a child whose device lacks the
                        // interface is skipped.
                        var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                        var childComDevice = child.ComDevice as IStateTransitionSupervision;
                        if (childComDevice != null)
                        {
                            anyChildRunning |= childComDevice.IsMeasurementThreadRunning;
                        }
                    }
                }

                result = anyChildRunning;
                result |= Parent.IsMPMeasurementThreadRunning;
            }

            return result;
        }
    }

    /// <summary>
    /// Same aggregation as IsMeasurementThreadRunning, but Parent's own thread is not part of it.
    /// </summary>
    public bool IsResynchronizationThreadRunning
    {
        get
        {
            bool result = false;
            if (Parent.IsSingleSystem)
            {
                PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
                if (substitute != null)
                {
                    result = (substitute.ComDevice as IStateTransitionSupervision).IsResynchronizationThreadRunning;
                }
            }
            else
            {
                // Multi Proc
                bool anyChildRunning = false;
                var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
                if (childs != null)
                {
                    foreach (object childObject in childs)
                    {
                        var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                        var childComDevice = child.ComDevice as IStateTransitionSupervision;
                        if (childComDevice != null)
                        {
                            anyChildRunning |= childComDevice.IsResynchronizationThreadRunning;
                        }
                    }
                }
                result = anyChildRunning;
            }

            return result;
        }
    }

    /// <summary>
    /// Children are shut down first, then Parent's multiprocessor measurement thread, and that one
    /// only while IsMPMeasurementThreadRunning still reports it running.
    /// </summary>
    public void ShutdownZombifiedMeasurementThread()
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IStateTransitionSupervision).ShutdownZombifiedMeasurementThread();
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childComDevice = child.ComDevice as IStateTransitionSupervision;
                    childComDevice?.ShutdownZombifiedMeasurementThread();
                }
            }

            if (Parent.IsMPMeasurementThreadRunning)
            {
                Parent.ShutdownZombifiedMPMeasurementThread();
            }
        }
    }

    /// <summary>
    /// For resynchronization only the children are shut down; no thread on Parent is touched.
    /// </summary>
    public void ShutdownZombifiedResynchronizationThread()
    {
        if (Parent.IsSingleSystem)
        {
            PlatformBaseSubstitute substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                (substitute.ComDevice as IStateTransitionSupervision).ShutdownZombifiedResynchronizationThread();
            }
        }
        else
        {
            // Multi Proc
            var childs = (Parent as torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IMultiprocessorPlatform)?.Platforms;
            if (childs != null)
            {
                foreach (object childObject in childs)
                {
                    var child = childObject as torneTec.PlatformAdapterObjects.PlatformBaseSubstitute;
                    var childComDevice = child.ComDevice as IStateTransitionSupervision;
                    childComDevice?.ShutdownZombifiedResynchronizationThread();
                }
            }
        }
    }

    #endregion

    #region ITimeStampConverter

    /// <summary>
    /// The converter comes from getInternalITimeStampConverter; both permission flags read false
    /// without one.
    /// </summary>
    bool ITimeStampConverter.IsConvertTimeStampsCalibrationAllowed
    {
        get
        {
            bool result = false;
            var converter = getInternalITimeStampConverter();
            if (converter != null)
            {
                result = converter.IsConvertTimeStampsCalibrationAllowed;
            }

            return result;
        }
    }

    bool ITimeStampConverter.IsConvertTimeStampsMeasurementAllowed
    {
        get
        {
            bool result = false;
            var converter = getInternalITimeStampConverter();
            if (converter != null)
            {
                result = converter.IsConvertTimeStampsMeasurementAllowed;
            }

            return result;
        }
    }

    /// <summary>
    /// Without a converter the result is -1 and the cookie 0, unlike the reference clock members,
    /// which return 0 when nothing stands behind them.
    /// </summary>
    int ITimeStampConverter.AdviseToTimeStampConverter(object timeStampConverterConfiguration, out uint pdwCookie)
    {
        pdwCookie = 0;
        int result = -1;
        var converter = getInternalITimeStampConverter();
        if (converter != null)
        {
            result = converter.AdviseToTimeStampConverter(timeStampConverterConfiguration, out pdwCookie);
        }

        return result;
    }

    int ITimeStampConverter.AdviseForEarlySynchronization()
    {
        int result = -1;
        var converter = getInternalITimeStampConverter();
        if (converter != null)
        {
            result = converter.AdviseForEarlySynchronization();
        }

        return result;
    }

    /// <summary>
    /// The array is passed by ref, so the converter can hand back a different array; count and
    /// cookie are forwarded unchanged.
    /// </summary>
    int ITimeStampConverter.ConvertTargetTimeStampsWithMeasurementOffset(ref Int64[] timeStamps, int count, uint cookie)
    {
        int result = -1;
        var converter = getInternalITimeStampConverter();
        if (converter != null)
        {
            result = converter.ConvertTargetTimeStampsWithMeasurementOffset(ref timeStamps, count, cookie);
        }

        return result;
    }

    int ITimeStampConverter.ConvertTargetTimeStampsWithoutOffset(ref Int64[] timeStamps, int count, uint cookie)
    {
        int result = -1;
        var converter = getInternalITimeStampConverter();
        if (converter != null)
        {
            result = converter.ConvertTargetTimeStampsWithoutOffset(ref timeStamps, count, cookie);
        }

        return result;
    }

    /// <summary>
    /// Unadvising without a converter returns -1, the same value AdviseToTimeStampConverter
    /// returned in that case.
    /// </summary>
    int ITimeStampConverter.UnadviseFromTimeStampConverter(uint dwCookie)
    {
        int result = -1;
        var converter = getInternalITimeStampConverter();
        if (converter != null)
        {
            result = converter.UnadviseFromTimeStampConverter(dwCookie);
        }

        return result;
    }

    int ITimeStampConverter.UnadviseForEarlySynchronization()
    {
        int result = -1;
        var converter = getInternalITimeStampConverter();
        if (converter != null)
        {
            result = converter.UnadviseForEarlySynchronization();
        }

        return result;
    }
    /// <summary>
    /// Same source choice as getReferenceClock, plus a null check on Parent: the single substitute
    /// itself or Parent.DaqSystem, and null when that object is missing or lacks the interface.
    /// </summary>
    private ITimeStampConverter getInternalITimeStampConverter()
    {
        if (Parent != null)
        {
            if (Parent.IsSingleSystem)
            {
                if (Parent.SubstituteSingle != null)
                {
                    return Parent.SubstituteSingle as ITimeStampConverter;
                }
            }
            else
            {
                if (Parent.DaqSystem != null)
                {
                    return Parent.DaqSystem as ITimeStampConverter;
                }
            }
        }

        return null;
    }
    #endregion

    #region IVariableObserver implementation

    /// <summary>
    /// forwards the call to the comdevice
    /// </summary>
    /// <param name="punkVDE">variable object</param>
    /// <param name="punkVOCallback">VariableObserverCallback</param>
    /// <param name="bstrKey">key</param>
    /// <param name="pbstrSignalName">name of the registered signal</param>
    public int AddSignalToObserver(object punkVDE, object punkVOCallback, string bstrKey, out string pbstrSignalName)
    {
        // The cast is on the substitute object itself, not on its ComDevice, so SubstituteSingle
        // must implement IVariableObserver.
        if (Parent.IsSingleSystem)
        {
            IPlatformObject substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute as IVariableObserver).AddSignalToObserver(punkVDE, punkVOCallback, bstrKey, out pbstrSignalName);
            }
        }

        throw new System.NotImplementedException();
    }

    /// <summary>
    /// forwards the call to the comdevice
    /// </summary>
    /// <param name="punkVOCallback">VariableObserverCallback</param>
    /// <param name="pbstrSignalName">name of the registered x-Axis-signal</param>
    public int AddXAxisToObserver(object punkVOCallback, out string pbstrSignalName)
    {
        // The x-axis signal is registered through the same substitute object, and its name comes
        // back in the out parameter.
        if (Parent.IsSingleSystem)
        {
            IPlatformObject substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute as IVariableObserver).AddXAxisToObserver(punkVOCallback, out pbstrSignalName);
            }
        }

        throw new System.NotImplementedException();
    }

    /// <summary>
    /// forwards the call to the comdevice
    /// </summary>
    public int FetchDataFromObserver()
    {
        // A single system without a substitute throws a COMException, whose default HRESULT is
        // E_FAIL. A multi system asks each child's PoInternalInterfaces, which must all implement
        // IVariableObserver, ignores their return codes and returns 0.
        if (Parent.IsSingleSystem)
        {
            IPlatformObject substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute as IVariableObserver).FetchDataFromObserver();
            }

            throw new COMException();
        }
        else
        {
            var children = Parent.GetChildren();
            foreach (var child in children)
            {
                (child.PoInternalInterfaces as IVariableObserver).FetchDataFromObserver();
            }
        }

        return 0;
    }

    /// <summary>
    /// syncs the signal enable state
    /// </summary>
    public int ObserverEnabled
    {
        // Getter and setter both act on the substitute's observer state; this facade holds no
        // enabled flag of its own.
        get
        {
            if (Parent.IsSingleSystem)
            {
                IPlatformObject substitute = Parent.SubstituteSingle;
                if (substitute != null)
                {
                    return (substitute as IVariableObserver).ObserverEnabled;
                }
            }
            throw new System.NotImplementedException();
        }

        set
        {
            if (Parent.IsSingleSystem)
            {
                IPlatformObject substitute = Parent.SubstituteSingle;
                if (substitute != null)
                {
                    (substitute as IVariableObserver).ObserverEnabled = value;
                    return;
                }
            }

            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// forwards the call to the comdevice
    /// </summary>
    public int RemoveSignalFromObserver(string bstrSignalName)
    {
        // Signal removal goes through the substitute object like the other observer calls.
        if (Parent.IsSingleSystem)
        {
            IPlatformObject substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute as IVariableObserver).RemoveSignalFromObserver(bstrSignalName);
            }
        }

        throw new System.NotImplementedException();
    }

    /// <summary>
    /// forwards the call to the comdevice
    /// </summary>
    public int StartVariableObserver()
    {
        // Start and stop reach the substitute object itself and return its code unchanged.
        if (Parent.IsSingleSystem)
        {
            IPlatformObject substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute as IVariableObserver).StartVariableObserver();
            }
        }

        throw new System.NotImplementedException();
    }

    /// <summary>
    /// forwards the call to the comdevice
    /// </summary>
    public int StopVariableObserver()
    {
        if (Parent.IsSingleSystem)
        {
            IPlatformObject substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return (substitute as IVariableObserver).StopVariableObserver();
            }
        }

        throw new System.NotImplementedException();
    }

    #endregion

    #region _Device Implementation

    /// <summary>
    /// forwards the call to the comdevice
    /// </summary>
    public object AddInManager
    {
        get
        {
            // Reads SubstituteSingle whether or not Parent is a single system, and returns null
            // when Parent or the substitute is missing; the substitute must implement _Device for
            // the cast.
            if (Parent != null)
            {
                IPlatformObject substitute = Parent.SubstituteSingle;
                if (substitute != null)
                {
                    return ((_Device)substitute).AddInManager;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// forwards the call to the comdevice
    /// </summary>
    public int CheckError()
    {
        throw new System.NotImplementedException();
    }


    /// <summary>
    /// Not supported at all, just here to have syronymous method definition with legacy device api
    /// </summary>
    public int CheckVariableDescription(object ppunkVarDesc, out bool pbIsValid)
    {
        throw new NotSupportedException("Legacy method");
    }

    /// <summary>
    /// forwards the call to the comdevice
    /// </summary>
    public int ConnectDevice()
    {
        // The substitute itself is cast to _Device, so connection calls do not go through its
        // ComDevice.
        if (Parent.IsSingleSystem)
        {
            IPlatformObject substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return ((_Device)substitute).ConnectDevice();
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Smart-device connection follows the same route as ConnectDevice.
    /// </summary>
    public int ConnectSmartDevice()
    {
        if (Parent.IsSingleSystem)
        {
            IPlatformObject substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return ((_Device)substitute).ConnectSmartDevice();
            }
        }
        throw new System.NotImplementedException();

    }

    /// <summary>
    /// The handle is created by the substitute and its code returned unchanged.
    /// </summary>
    public int CreateSmartDeviceHandle()
    {
        if (Parent.IsSingleSystem)
        {
            IPlatformObject substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return ((_Device)substitute).CreateSmartDeviceHandle();
            }
        }
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Creation needs no work on this facade, so it reports success.
    /// </summary>
    public int Create()
    {
        return 0;
    }

    public int Destroy()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// forwards the call to the comdevice
    /// </summary>
    public int DetectDevice(ref object Parameter1, ref object Parameter2, ref object Parameter3, ref object Parameter4)
    {
        // Takes the first child of the group instead of SubstituteSingle; the ref parameters come
        // back as that child set them.
        if (Parent.IsSingleSystem)
        {
            IPlatformObject substitute = ((IPlatformGroup)this.Parent).GetChildren().FirstOrDefault();
            if (substitute != null)
            {
                return ((_Device)substitute).DetectDevice(ref Parameter1, ref Parameter2, ref Parameter3, ref Parameter4);
            }
        }
        throw new System.NotImplementedException();
    }

    public int DeviceId
    {
        get { throw new System.NotImplementedException(); }
        set { throw new System.NotImplementedException(); }
    }

    [Browsable(false)]
    public string DeviceName
    {
        get
        {
            // The device name is the parent's experiment name.
            return Parent.PoExperimentName;
        }
        set
        {
            throw new NotImplementedException();
        }
    }

    public int DisconnectDevice()
    {
        throw new System.NotImplementedException();
    }

    public string ECUImageFilePath
    {
        get { throw new System.NotImplementedException(); }
        set { throw new System.NotImplementedException(); }
    }

    /// <summary>
    /// forwards the call to the comdevice
    /// </summary>
    public int ExecuteCommand(int CommandId, ref object Parameter1, ref object Parameter2, ref object Parameter3, ref object Parameter4)
    {
        // Command 147 polls every child and reports busy in Parameter2 if any child answers 0, so
        // children answering 1 and 0 leave Parameter2 false. Every other command goes to the first
        // child in a single system; in a multi system it returns 0 with the parameters untouched.
        int result = 0;
        try
        {
            if (CommandId == 147)  // DXCMD_ ARE_DEVICE_RESOURCESS_BUSY, Is somebody connected to a device
            {
                // With no Parent the command does nothing and returns 0, leaving Parameter2
                // unchanged.
                if (Parent != null)
                {
                    Parameter2 = true; // presumption resource is not busy
                    var children = ((IPlatformGroup)Parent).GetChildren();
                    for (int i = 0; i < children.Length; i++)
                    {
                        // Each child gets a fresh parameter, so one child's answer cannot leak
                        // into the next; result ends as the last child's return code.
                        object parameter = null;
                        IPlatformObject substitute = children[i];
                        if (substitute != null)
                        {
                            result = ((_Device)substitute).ExecuteCommand(CommandId, ref Parameter1, ref parameter, ref Parameter3, ref Parameter4);
                            // If a child leaves the parameter null, this unboxing cast throws, and
                            // the catch block below retries the whole command on the single
                            // substitute, or rethrows in the multiprocessor case.
                            if ((int)parameter == 0)
                            {                            
                                Parameter2 = false; //  resource is busy
                            }
                        }
                    }
                }
            }
            else
            {
                if (Parent.IsSingleSystem)
                {
                    IPlatformObject substitute = ((IPlatformGroup)this.Parent).GetChildren().FirstOrDefault();
                    if (substitute != null)
                    {
                        return ((_Device)substitute).ExecuteCommand(CommandId, ref Parameter1, ref Parameter2, ref Parameter3, ref Parameter4);
                    }
                }
            }
        }
        catch (Exception)
        {
            // A boxed value of a type other than int, such as a bool, also throws
            // InvalidCastException and takes this path. The retry receives Parameter2 as the loop
            // left it, already set to true or false.
            if (Parent.IsSingleSystem)
            {
                IPlatformObject substitute = Parent.SubstituteSingle;
                if (substitute != null)
                {
                    return ((_Device)substitute).ExecuteCommand(CommandId, ref Parameter1, ref Parameter2, ref Parameter3, ref Parameter4);
                }
            }
            else
            {
                throw;
            }
        }

        return result;
    }

    public object FeatureManager
    {
        // Write-only: a value that is not an IFeatureManager stores null.
        set
        {
            if(Parent.IsSingleSystem)
            {
                FeatureManagerInternal = value as IFeatureManager;
            }
            else
            {
                throw new NotImplementedException();
            }
        }
    }

    public int Initialize()
    {
        throw new NotImplementedException();
    }

    public int InsertDeviceInfo(ref object ppunkVarDesc)
    {
        // ppunkVarDesc is ignored; Parent does the work and its code is returned.
        return Parent.InsertDeviceInfo();
    }

    public int LoadConfiguration(string PathName, FileFormats Format)
    {
        throw new System.NotImplementedException();
    }

    public int LoadConfigurationStream(object pStream)
    {
        throw new System.NotImplementedException();
    }

    public int LockDevice()
    {
        throw new System.NotImplementedException();
    }

    public int PreInit()
    {
        throw new System.NotImplementedException();
    }

    public int PrepareDevice()
    {
        // Preparation goes to the substitute object cast to _Device, as ConnectDevice does.
        if (Parent.IsSingleSystem)
        {
            IPlatformObject substitute = Parent.SubstituteSingle;
            if (substitute != null)
            {
                return ((_Device)substitute).PrepareDevice();
            }
        }
        throw new System.NotImplementedException();
    }

    public int ProvideWizardPages(int Purpose, out object PPGObjects, out object Priorities)
    {
        throw new System.NotImplementedException();
    }

    public int RefreshInterfaceConnection()
    {
        throw new System.NotImplementedException();
    }

    public int Serialize(string PathName, FileFormats Format)
    {
        throw new System.NotImplementedException();
    }

    public int SerializeStream(object punkSerialize)
    {
        throw new System.NotImplementedException();
    }

    public int UnlockDevice()
    {
        throw new System.NotImplementedException();
    }

    [Browsable(false)]
    public object VariableDescription
    {
        // Reads Parent's legacy variable description on each access; the facade keeps no copy.
        get { return Parent.LegacyVariableDescription; }
    }

    public int PutVariableDescription(object variableDescription, object context)
    {
        Parent.PutVariableDescription(variableDescription, context);
        // Returning this value has no exception handling, therefore OK by definition
        return 0;
    }

    public int SwitchTransportLayer(object context)
    {
        Parent.SwitchTransportLayer(context);
        // Returning this value has no exception handling, therefore OK by definition
        return 0;
    }

    public int UpdateRasters(object variableDescription)
    {
        // On ControlDesk Next platform level the update rasters command is no more relevant
        return 0;
    }

    /// <summary>
    /// checks all devices contained in that platform
    /// </summary>
    public int Verify()
    {
        // Every child must implement _Device; the result is the last non-zero code, so codes 0, 2,
        // 0 give 2, and 2 then 7 give 7.
        int result = 0;
        foreach (IPlatformObject substitute in ((IPlatformGroup)this.Parent).GetChildren())
        {
            int ret = ((_Device)substitute).Verify();
            if (ret != 0)
            {
                result = ret;
            }
        }

        return result;
    }

    /// <summary>
    /// gets the POs display name
    /// </summary>
    public string DisplayName
    {
        // The name is read from Parent but written to the single substitute's PoInternalInterfaces
        // or, in a multi system, to Parent.DaqSystem.Displayname; with no target the new name is
        // dropped.
        get
        {
            return Parent.PoDisplayName;
        }
        set
        {
            if (Parent.IsSingleSystem)
            {
                if (Parent.SubstituteSingle != null)
                {
                    var iface = Parent.SubstituteSingle.PoInternalInterfaces;
                    if (iface != null)
                    {
                        var poNameSetter = iface as _Device;
                        if (poNameSetter != null)
                        {
                            poNameSetter.DisplayName = value;
                        }
                    }
                }
            }
            else
            {
                if (Parent.DaqSystem != null)
                {
                    Parent.DaqSystem.Displayname = value;
                }
            }
        }
    }

    #endregion
}
}
