/*
 * Implements the calibration, child lookup, platform information and measurement steps of the
 * extension platform, each in one of two modes. With IsSingleSystem it drives the single
 * SubstituteSingle device; otherwise it walks MemberCollection and, where present, the shared
 * DaqSystem. Device calls return an int status: calibration paths pass it straight to HandleStack,
 * while measurement paths act only on non-zero codes and route them to the current sequence
 * context or, without one, to HandleStack. Measurement runs PreStartMeasurement, then
 * PostStartMeasurement, then repeated FetchData calls; PostStartMeasurement resets
 * measurementDataLossFilterTimer, which FetchData uses to throttle buffer overflow reports.
 */
namespace torneTec.PlatformAdapterObjects
{
    using torneTec.ControlDesk.DataLogging;
    using torneTec.ControlDesk.Devices.NavigatorItem;
    using torneTec.ControlDesk.Devices.VariableDescription;
    using torneTec.ControlDeskSequenceController.Interfaces;
    using torneTec.COORDINAOTRINTERFACESLib2;
    using torneTec.Common.BasicVarDesc;
    using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
    using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
    using torneTec.Common.Wizard;
    using torneTec.DAQServices;
    using torneTec.InterfaceDefinitions.PlatformManagement;
    using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
    using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
    using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
    using torneTec.PlatformAdapterObjects.Interfaces;
    using torneTec.PlatformManagement.Automation;
    using torneTec.PlatformManagement.PlatformObjects;
    using torneTec.PlatformObjects.ControlDeskPlatform;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Linq;
    using System.Collections.Generic;

#nullable disable
    public abstract partial class ExtensionNGBase : 
      ControlDeskPlatform,
      IWizardCaptionStringProvider,
      INotifyPropertyChanged,
      IVariableDescriptionNavigatorItemProvider,
      ISupportingVariableDescription,
      ISupportingSdfVariableDescription,
      IBasePlatform,
      ICalibrationEvents,
      IConnectionEvents,
      IContextMenuCallback,
      IDataLoggingConfiguration,
      IEnablePlatformProperty,
      IExperimentTree,
      IExtensionInformation,
      IExtensionSubstituteAccess,
      IMeasurementEvents,
      IMultiprocessorPlatform,
      ICommonPlatform,
      torneTec.InterfaceDefinitions.CDNGPlatformManagement.IPlatformApplicationImageAccess,
      IPlatformAssignment,
      IPlatformAssignment2,
      IPlatformCalibration,
      IPlatformGroup,
      IPlatformObject,
      IPlatformObjectBase,
      IDisposable,
      IPlatformInformation,
      IPlatformMeasurement,
      IPlatformSyncGroupMember,
      IPrepareCalibrationMeasurement,
      torneTec.ControlDesk.Devices.Raster.IRasterServiceProvider,
      IResumeCalibrationMeasurement,
      IRTPEvents
    {
        /// <summary>
        /// Deactivates the calibration concept on the devices and, in multi-member mode, stops
        /// calibration on DaqSystem. The trailing event, StatePlatform reset and tree refresh run
        /// whichever branch was taken, even when no device qualified.
        /// </summary>
        public void StopCalibration()
        {
            if (IsSingleSystem)
            {
                // The substitute itself is taken as the calibration interface here, while the
                // measurement methods use its ComDevice instead.
                IDeviceCalibration4 deviceCalibration4 = SubstituteSingle;
                // The block is entered only with a calibration device, either when it has a
                // variable description or for an application without variable description.
                if (deviceCalibration4 != null && (SubstituteSingle != null && SubstituteSingle.LegacyVariableDescription != null || HasApplicationWithoutVariableDescription()))
                {
                    int result = deviceCalibration4.DeactivateCalibrationConcept();
                    // HandleStack receives every result, including 0, because the calibration
                    // paths do not filter status codes the way the measurement paths do.
                    HandleStack(result);
                    // Only a zero result for an application without variable description sets the
                    // state to Inactive; in the other qualifying case this method sets no
                    // calibration state itself.
                    if (result == 0 && HasApplicationWithoutVariableDescription())
                        SetCalibrationState(PlatformCalibrationState.Inactive);
                }
            }
            else
            {
                for (int index = 0; index < MemberCollection.Count; ++index)
                {
                    // Only members whose variable description exists and is active are
                    // deactivated; members with an inactive description keep their calibration
                    // concept.
                    if (MemberCollection[index] is PlatformBaseSubstitute platformBaseSubstitute && MemberCollection[index] is IDeviceCalibration4 deviceCalibration4 && MemberCollection[index] is _Device _Device && _Device.VariableDescription != null && platformBaseSubstitute.IsVarDescActive)
                    {
                        int result = deviceCalibration4.DeactivateCalibrationConcept();
                        HandleStack(result);
                    }
                }
                if (DaqSystem != null)
                {
                    // Without an assigned platform the measurement is first stopped through the
                    // disconnected path and its status output is ignored; StopCalibration on
                    // DaqSystem follows in both cases.
                    if (AssignedPlatformInternal == null)
                    {
                        int measStatus;
                        DaqSystem.StopMeasurementDisconnected(out measStatus);
                    }
                    DaqSystem.StopCalibration();
                }
            }
            // Dynamic verification properties are switched back on only when the assigned platform
            // is a BasePlatformNG.
            if (assignedPlatform != null && assignedPlatform is BasePlatformNG)
                ((BasePlatformNG)assignedPlatform).VerificationHelper.VerificationDynamicPropertiesEnabled = true;
            // UpdatePlatformTree runs before rootNode.Refresh here, the reverse of the order used
            // after a measurement starts.
            OnPlatformOnlineCalibrationStopped();
            StatePlatform = 0;
            UpdatePlatformTree();
            rootNode.Refresh();
        }

        /// <summary>
        /// Uploads from every device that has a variable description. Unlike StopCalibration, the
        /// multi-member loop does not check IsVarDescActive, so members with an inactive
        /// description are uploaded too.
        /// </summary>
        public void Upload()
        {
            if (IsSingleSystem)
            {
                IDeviceCalibration4 deviceCalibration4 = SubstituteSingle;
                if (deviceCalibration4 != null && SubstituteSingle != null && SubstituteSingle.LegacyVariableDescription != null)
                {
                    int result = deviceCalibration4.Upload();
                    HandleStack(result);
                }
            }
            else
            {
                for (int index = 0; index < MemberCollection.Count; ++index)
                {
                    if (MemberCollection[index] is IDeviceCalibration4 deviceCalibration4 && MemberCollection[index] is _Device _Device && _Device.VariableDescription != null)
                    {
                        int result = deviceCalibration4.Upload();
                        HandleStack(result);
                    }
                }
            }
        }

        /// <summary>
        /// Sends command 147 with the boxed iCmd to each device that has a variable description and
        /// returns the bool left in outGridPars. The same ref objects go to every member, so in
        /// multi-member mode the answer is whatever the last device to write it left there.
        /// </summary>
        public bool VerifyCalibrationMemoryCmd(int iCmd)
        {
            object inGridPars = iCmd;
            // Starting at false means the method returns false when no device qualifies to run the
            // command.
            object outGridPars = false;
            object grinArg3 = null;
            object grinArg4 = null;
            if (IsSingleSystem)
            {
                if (SubstituteSingle != null && SubstituteSingle.LegacyVariableDescription != null)
                {
                    int result = SubstituteSingle.ExecuteCommand(147, ref inGridPars, ref outGridPars, ref grinArg3, ref grinArg4);
                    HandleStack(result);
                }
            }
            else
            {
                // inGridPars is shared by reference across the loop, so a device that writes back
                // to it changes the input the next member receives.
                for (int index = 0; index < MemberCollection.Count; ++index)
                {
                    if (MemberCollection[index] is _Device _Device && _Device.VariableDescription != null)
                    {
                        int result = _Device.ExecuteCommand(147, ref inGridPars, ref outGridPars, ref grinArg3, ref grinArg4);
                        HandleStack(result);
                    }
                }
            }
            // The unboxing cast needs outGridPars to hold a bool; any other boxed type makes it
            // throw InvalidCastException.
            return (bool)outGridPars;
        }

        /// <summary>
        /// Returns the first member whose PoExperimentName equals childsName by case-sensitive
        /// ordinal comparison, or null; with duplicate names the earlier member wins.
        /// </summary>
        public IPlatformObject GetChild(string childsName) => MemberCollection.Where(x => x.PoExperimentName == childsName).FirstOrDefault();

        /// <summary>
        /// Counts every match instead of stopping at the first; any count above zero gives true.
        /// </summary>
        public bool ContainsChild(string childsName) => 0 < MemberCollection.Count(x => x.PoExperimentName == childsName);

        public IPlatformObject[] GetChildren() => GetChildren(ChildrenSelection.All);

        /// <summary>
        /// All returns every member, Activated only those whose legacy variable description exists
        /// and is active; any other selector value yields an empty array.
        /// </summary>
        public IPlatformObject[] GetChildren(ChildrenSelection selector)
        {
            List<IPlatformObject> platformObjectList = new List<IPlatformObject>();
            switch (selector)
            {
                case ChildrenSelection.All:
                    // Swapping in the MemberCollection reference is harmless because ToArray below
                    // builds a new array, so callers cannot add or remove members through the
                    // result.
                    platformObjectList = MemberCollection;
                    break;
                case ChildrenSelection.Activated:
                    // The casts assume every member is a PlatformBaseSubstitute; any other member
                    // type throws InvalidCastException here.
                    platformObjectList.AddRange(MemberCollection.Where(t => ((PlatformBaseSubstitute)t).LegacyVariableDescription != null && ((PlatformBaseSubstitute)t).IsVarDescActive));
                    break;
            }
            return platformObjectList.ToArray();
        }

        /// <summary>
        /// Answers experiment-level items locally and forwards platform-specific items to
        /// AssignedPlatformInternal. Forwarded items yield null while no platform is assigned, and
        /// unlisted items also return null.
        /// </summary>
        public virtual object GetPlatformInformation(PlatformInformation poInformation)
        {
            object val = null;
            switch (poInformation)
            {
                case PlatformInformation.ExperimentState:
                    // Returns a boxed bool that is true while a platform is assigned.
                    return AssignedPlatformInternal != null;
                case PlatformInformation.VdName:
                    // The result stays null when the legacy description is not an
                    // IVDVariableDescription or carries no name.
                    if (legacyVariableDescription is IVDVariableDescription variableDescription)
                    {
                        val = variableDescription.Information.Name != null ? variableDescription.Information.Name : null;
                        break;
                    }
                    break;
                case PlatformInformation.ExperimentContainsStaleData:
                    // GetProperty writes straight into val through its out parameter.
                    GetProperty(PlatformProperty.ExperimentIsStale, out val);
                    break;
                case PlatformInformation.FullName:
                case PlatformInformation.PlatformIdentifier:
                case PlatformInformation.IsConnectedToEcu:
                case PlatformInformation.PlatformName:
                case PlatformInformation.PlatformType:
                case PlatformInformation.ConnectionState:
                case PlatformInformation.SerialNumber:
                case PlatformInformation.PfmInfoLocation:
                    if (AssignedPlatformInternal != null)
                    {
                        // The as-cast relies on the assigned platform implementing
                        // IPlatformInformation.
                        val = (AssignedPlatformInternal as IPlatformInformation).GetPlatformInformation(poInformation);
                        break;
                    }
                    break;
                case PlatformInformation.PlatformStateName:
                    // The States value is turned into text and parsed back by name or number. For
                    // example, DS_CALIBRATION maps to "Online", while any other value, defined or
                    // not, maps to "Blank". Text that is neither a member name nor a number makes
                    // Enum.Parse throw.
                    switch ((DS_ENUM_TREE_OVERLAY)Enum.Parse(typeof(DS_ENUM_TREE_OVERLAY), GetInformation(ExtensionInformation.States).ToString()))
                    {
                        case DS_ENUM_TREE_OVERLAY.DS_MEASURING:
                            val = "Measurement";
                            break;
                        case DS_ENUM_TREE_OVERLAY.DS_CALIBRATION:
                            val = "Online";
                            break;
                        default:
                            val = "Blank";
                            break;
                    }
                    break;
                case PlatformInformation.Object:
                    // Returns the assigned platform object itself, or null when none is assigned.
                    val = AssignedPlatformInternal;
                    break;
            }
            return val;
        }

        /// <summary>
        /// Mirrors GetPlatformInformation: locally answered items always report true, forwarded
        /// items depend on the assigned platform and give false without one, and any other item
        /// gives false.
        /// </summary>
        public virtual bool HasPlatformInformation(PlatformInformation poInformation)
        {
            bool flag = false;
            switch (poInformation)
            {
                case PlatformInformation.VdName:
                case PlatformInformation.ExperimentContainsStaleData:
                case PlatformInformation.ExperimentState:
                case PlatformInformation.PlatformStateName:
                case PlatformInformation.Object:
                    flag = true;
                    break;
                case PlatformInformation.FullName:
                case PlatformInformation.PlatformIdentifier:
                case PlatformInformation.IsConnectedToEcu:
                case PlatformInformation.PlatformName:
                case PlatformInformation.PlatformType:
                case PlatformInformation.ConnectionState:
                case PlatformInformation.SerialNumber:
                    if (AssignedPlatformInternal != null)
                    {
                        flag = (AssignedPlatformInternal as IPlatformInformation).HasPlatformInformation(poInformation);
                        break;
                    }
                    break;
            }
            return flag;
        }

        /// <summary>
        /// Gate checked by PreStartMeasurement, PostStartMeasurement and SetMeasurementState;
        /// Browsable(false) hides it from property browsing.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsMeasuringAllowed { get; set; }

        /// <summary>
        /// Collects measurement data only while a platform is assigned. In multi-member mode
        /// DaqSystem is read first, buffer overflows are reported at most once per second, and then
        /// each member device with a variable description is read; IsVarDescActive is not checked
        /// here.
        /// </summary>
        void IPlatformMeasurement.FetchData()
        {
            if (AssignedPlatformInternal != null)
            {
                if (IsSingleSystem)
                {
                    IDeviceMeasurement2 deviceMeasurement2 = SubstituteSingle.ComDevice as IDeviceMeasurement2;
                    if (deviceMeasurement2 != null && SubstituteSingle != null && SubstituteSingle.LegacyVariableDescription != null)
                    {
                        int result = deviceMeasurement2.FetchData();
                        if (result != 0)
                        {
                            // A non-zero status goes to the running sequence context when one
                            // exists: a negative code stops the sequence, and the code is recorded
                            // as a message either way. Without a context, HandleStack takes it.
                            ICSCContext csContext = GetCurrentCSCContext();
                            if (csContext != null)
                            {
                                csContext.ContinueSequence = result >= 0;
                                csContext.Messages.AddMessage(result);
                            }
                            else
                                HandleStack(result);
                        }
                    }
                }
                else
                {
                    int result = DaqSystem.FetchData();
                    if (result != 0)
                    {
                        ICSCContext csContext = GetCurrentCSCContext();
                        if (csContext != null)
                        {
                            csContext.ContinueSequence = result >= 0;
                            csContext.Messages.AddMessage(result);
                        }
                        else
                            HandleStack(result);
                    }
                    long ticks = DateTime.Now.Ticks;
                    if (DaqSystem.isBufferOverflowPending())
                    {
                        // The pending flag is cleared on every detected overflow, including one
                        // suppressed below, so a suppressed overflow is not reported on a later
                        // fetch.
                        DaqSystem.resetBufferOverflowPending();
                        ICollection<double> dataLossTimestamps = DaqSystem.getDataLossTimestamps();
                        // DateTime ticks are 100 ns, so 1E-07 converts a tick gap to seconds. For
                        // example, a gap of 15,000,000 ticks is 1.5 s and reports, while 4,000,000
                        // ticks is 0.4 s and is suppressed. After PostStartMeasurement sets the
                        // timer to -1, the gap is huge, so the first overflow always reports.
                        double secondsPerTick = 1E-07;
                        if ((double)(ticks - measurementDataLossFilterTimer) * secondsPerTick >= 1.0)
                        {
                            // Only the first timestamp of the collection is passed on; an empty
                            // collection reports nothing but still restarts the one-second window.
                            if (0 < dataLossTimestamps.Count)
                                OnPlatformMeasurementBufferOverflowDetected(dataLossTimestamps.First<double>());
                            measurementDataLossFilterTimer = ticks;
                        }
                    }
                    // result still holds the DAQ status, and each qualifying member overwrites it.
                    for (int index = 0; index < MemberCollection.Count; ++index)
                    {
                        if (MemberCollection[index] is PlatformBaseSubstitute platformBaseSubstitute2 && platformBaseSubstitute2.ComDevice is IDeviceMeasurement2 deviceMeasurement2 && MemberCollection[index] is _Device _Device && _Device.VariableDescription != null)
                        {
                            result = deviceMeasurement2.FetchData();
                            if (result != 0)
                            {
                                ICSCContext csContext = GetCurrentCSCContext();
                                if (csContext != null)
                                {
                                    csContext.ContinueSequence = result >= 0;
                                    csContext.Messages.AddMessage(result);
                                }
                                else
                                    HandleStack(result);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the latest timestamp since measurement start from the variable object
        /// coordinator, or 0.0 when the service provider has none. The coordinator must also
        /// implement IVariableObjectCoordinator3 for the cast to succeed.
        /// </summary>
        private double getLatestAvailableTimestamp()
        {
            double Timestamp = 0.0;
            _VariableObjectCoordinator coordinator = this.GetFromServiceProvider<_VariableObjectCoordinator>();
            if (coordinator != null)
                ((IVariableObjectCoordinator3) coordinator).GetLatestTimestampSinceMeasurementStart(ref Timestamp);
            return Timestamp;
        }

        /// <summary>
        /// Reports Active when any polled device returns the int 65536 for state key 2, and
        /// Inactive otherwise. All devices are polled even after one reports active, so every
        /// non-zero status is still routed. In multi-member mode every member must be a
        /// PlatformBaseSubstitute.
        /// </summary>
        MeasurementState IPlatformMeasurement.GetMeasurementState()
        {
            MeasurementState measurementState = MeasurementState.Inactive;
            IEnumerable<IDeviceState2> source;
            if (IsSingleSystem)
            {
                source = ((IEnumerable)new List<IPlatformObject>()
                {
                    (IPlatformObject) SubstituteSingle
                }).Cast<IDeviceState2>();
            }
            else
            {
                source = MemberCollection.Cast<PlatformBaseSubstitute>().Select<PlatformBaseSubstitute, _Device>(x => x.ComDevice).Cast<IDeviceState2>();
            }
            foreach (IDeviceState2 deviceState2 in source)
            {
                object state;
                int deviceState = deviceState2.GetState(2, out state);
                // The type check guards the unboxing, so a state of any other type is ignored
                // instead of cast.
                if (typeof(int) == state.GetType() && (int)state == 65536)
                    measurementState = MeasurementState.Active;
                if (deviceState != 0)
                {
                    ICSCContext csContext = GetCurrentCSCContext();
                    if (csContext != null)
                    {
                        csContext.ContinueSequence = deviceState >= 0;
                        csContext.Messages.AddMessage(deviceState);
                    }
                    else
                        HandleStack(deviceState);
                }
            }
            return measurementState;
        }

        /// <summary>
        /// Starts synchronisation and the member devices, then, whether or not the gate let the
        /// start run, sets StatePlatform to 5 and refreshes the tree if any device now reports
        /// active measurement.
        /// </summary>
        void IPlatformMeasurement.PostStartMeasurement(
          object vaStartTime,
          string bstrRasterName)
        {
            if (AssignedPlatformInternal != null && IsMeasuringAllowed)
            {
                if (IsSingleSystem)
                {
                    IDeviceMeasurement2 deviceMeasurement2 = SubstituteSingle.ComDevice as IDeviceMeasurement2;
                    if (deviceMeasurement2 != null && SubstituteSingle != null && SubstituteSingle.LegacyVariableDescription != null)
                    {
                        int result = deviceMeasurement2.PostStartMeasurement(vaStartTime, bstrRasterName);
                        if (result != 0)
                        {
                            ICSCContext csContext = GetCurrentCSCContext();
                            if (csContext != null)
                            {
                                csContext.ContinueSequence = result >= 0;
                                csContext.Messages.AddMessage(result);
                            }
                            else
                                HandleStack(result);
                        }
                    }
                }
                else
                {
                    // Resetting the data loss timer to -1 makes the first overflow that FetchData
                    // sees report immediately.
                    this.measurementDataLossFilterTimer = -1L;
                    // A null start time synchronises with -1; otherwise vaStartTime must be a
                    // boxed long, since the unboxing cast accepts no other type.
                    if (vaStartTime == null)
                    {
                        long timepoint = -1;
                        this.DaqSystem.StartSynchronize(timepoint);
                    }
                    else
                    {
                        IDSDaqMPSystem daqSystem = DaqSystem;
                        long timepoint = (long)vaStartTime;
                        daqSystem.StartSynchronize(timepoint);
                    }
                    for (int index = 0; index < MemberCollection.Count; ++index)
                    {
                        // Only members with an existing and active variable description are
                        // started.
                        if (MemberCollection[index] is PlatformBaseSubstitute platformBaseSubstitute && platformBaseSubstitute.ComDevice is IDeviceMeasurement2 deviceMeasurement2 && MemberCollection[index] is _Device _Device && _Device.VariableDescription != null && platformBaseSubstitute.IsVarDescActive)
                        {
                            int result = deviceMeasurement2.PostStartMeasurement(vaStartTime, bstrRasterName);
                            if (result != 0)
                            {
                                ICSCContext csContext = GetCurrentCSCContext();
                                if (csContext != null)
                                {
                                    csContext.ContinueSequence = result >= 0;
                                    csContext.Messages.AddMessage(result);
                                }
                                else
                                    HandleStack(result);
                            }
                        }
                    }
                }
            }
            // This check runs even when the gate above skipped the start, so a measurement that is
            // already active still moves the platform to state 5.
            if (GetMeasurementState() == MeasurementState.Active)
            {
                StatePlatform = 5;
                rootNode.Refresh();
                UpdatePlatformTree();
            }
        }

        /// <summary>
        /// Prepares the devices before PostStartMeasurement: it reapplies the experiment's
        /// SynchronisationTyp property, advises buffer overflow connection points and pre-starts
        /// the devices.
        /// </summary>
        void IPlatformMeasurement.PreStartMeasurement(string bstrRasterName)
        {
            if (AssignedPlatformInternal != null && IsMeasuringAllowed)
            {
                object synchronisationType;
                // The property is read and written back unchanged before any device is prepared.
                ExperimentFacadeInternal.GetProperty("SynchronisationTyp", out synchronisationType);
                ExperimentFacadeInternal.SetProperty("SynchronisationTyp", synchronisationType);
                if (IsSingleSystem)
                {
                    PlatformBaseSubstitute substituteSingle = SubstituteSingle;
                    // The connection point is advised before the checks below, so it happens even
                    // when the device cannot measure or has no variable description.
                    substituteSingle.adviseForBufferOverflowConnectionPoint();
                    if (substituteSingle.ComDevice is IDeviceMeasurement2 deviceMeasurement2 && SubstituteSingle != null && SubstituteSingle.LegacyVariableDescription != null)
                    {
                        // The property is added only when the substitute asks for it; nothing here
                        // sets it back to false.
                        if (substituteSingle.createsMessageOnApplicationStop())
                            (substituteSingle.ComDevice as IDeviceProperties).AddProperty("createMessageOnApplicationStop", (object)true);
                        int result = deviceMeasurement2.PreStartMeasurement(bstrRasterName);
                        if (result != 0)
                        {
                            ICSCContext csContext = GetCurrentCSCContext();
                            if (csContext != null)
                            {
                                csContext.ContinueSequence = result >= 0;
                                csContext.Messages.AddMessage(result);
                            }
                            else
                                HandleStack(result);
                        }
                    }
                }
                else
                {
                    if (DaqSystem != null)
                        DaqSystem.PreStartMeasurement((int)synchronisationType);
                    for (int index = 0; index < MemberCollection.Count; ++index)
                    {
                        if (MemberCollection[index] is PlatformBaseSubstitute platformBaseSubstitute)
                        {
                            // Every substitute is advised for buffer overflow, but only those with
                            // an existing and active variable description are pre-started.
                            platformBaseSubstitute.adviseForBufferOverflowConnectionPoint();
                            if (platformBaseSubstitute.ComDevice is IDeviceMeasurement2 deviceMeasurement2 && MemberCollection[index] is _Device _Device && _Device.VariableDescription != null && platformBaseSubstitute.IsVarDescActive)
                            {
                                int result = deviceMeasurement2.PreStartMeasurement(bstrRasterName);
                                if (result != 0)
                                {
                                    ICSCContext csContext = GetCurrentCSCContext();
                                    if (csContext != null)
                                    {
                                        csContext.ContinueSequence = result >= 0;
                                        csContext.Messages.AddMessage(result);
                                    }
                                    else
                                        HandleStack(result);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets state key 2 on each device: ACTIVE when Active is requested, PENDING for any other
        /// requested state, and NOMEASDEF for a device without a variable description. The
        /// multi-member loop does not check IsVarDescActive.
        /// </summary>
        void IPlatformMeasurement.SetMeasurementState(MeasurementState measurementState)
        {
            if (IsMeasuringAllowed)
            {
                if (IsSingleSystem)
                {
                    IDeviceState2 deviceState2 = SubstituteSingle.ComDevice as IDeviceState2;
                    if (deviceState2 != null && SubstituteSingle != null)
                    {
                        int result;
                        // Single mode tests the substitute's legacy description, while
                        // multi-member mode tests the device's VariableDescription.
                        if (SubstituteSingle.LegacyVariableDescription != null)
                            result = deviceState2.SetState(2, measurementState != MeasurementState.Active ? (object)DeviceMeasurementStateValues.DSMEAS_STATE_PENDING : (object)DeviceMeasurementStateValues.DSMEAS_STATE_ACTIVE);
                        else
                            result = deviceState2.SetState(2, (object)DeviceMeasurementStateValues.DSMEAS_STATE_NOMEASDEF);
                        if (result != 0)
                        {
                            ICSCContext csContext = GetCurrentCSCContext();
                            if (csContext != null)
                            {
                                csContext.ContinueSequence = result >= 0;
                                csContext.Messages.AddMessage(result);
                            }
                            else
                                HandleStack(result);
                        }
                    }
                }
                else
                {
                    for (int index = 0; index < MemberCollection.Count; ++index)
                    {
                        if (MemberCollection[index] is PlatformBaseSubstitute platformBaseSubstitute && platformBaseSubstitute.ComDevice is IDeviceState2 deviceState2 && MemberCollection[index] is _Device _Device)
                        {
                            int result;
                            if (_Device.VariableDescription != null)
                                result = deviceState2.SetState(2, measurementState != MeasurementState.Active ? (object)DeviceMeasurementStateValues.DSMEAS_STATE_PENDING : (object)DeviceMeasurementStateValues.DSMEAS_STATE_ACTIVE);
                            else
                                result = deviceState2.SetState(2, (object)DeviceMeasurementStateValues.DSMEAS_STATE_NOMEASDEF);
                            if (result != 0)
                            {
                                ICSCContext csContext = GetCurrentCSCContext();
                                if (csContext != null)
                                {
                                    csContext.ContinueSequence = result >= 0;
                                    csContext.Messages.AddMessage(result);
                                }
                                else
                                    HandleStack(result);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Treats a member as started unless its state key 2 reports the int 262144 or 131072. A
        /// device without IDeviceState2, or one whose state is not an int, also counts as started.
        /// </summary>
        private bool memberDeviceMeasurementWasStarted(_Device device)
        {
            IDeviceState2 deviceState2 = device as IDeviceState2;
            if (deviceState2 != null)
            {
                object grpOutParams = null;
                // The status returned by GetState is discarded, so a failed query is judged only
                // by the value it leaves in the out parameter.
                deviceState2.GetState(2, out grpOutParams);
                if (typeof(int) == grpOutParams.GetType())
                {
                    int num2 = (int)grpOutParams;
                    return num2 != 262144 && num2 != 131072;
                }
            }
            return true;
        }
    }
}
