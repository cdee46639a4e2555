/*
 * Starts, stops and resynchronizes measurement, forwards sync-group clock settings, and prepares
 * the platform, including recovery after an automatic reconnect. A platform is either a single
 * system, which talks to the COM device of SubstituteSingle, or a multi system, which goes through
 * DaqSystem and then each member substitute in MemberCollection. A nonzero int returned by a
 * device call is a message stack. It goes into the current sequence context when there is one, and
 * to HandleStack otherwise. PreparePlatform calls HandlePlatformForAutomaticReconnect, then
 * HandleApplication, then HandlePlatformForAutomaticReconnectFinish. The first step sets the
 * bReconnectApplCrached flag when an application has crashed, and the last step reads the flag,
 * runs handlePlugged once and clears it.
 */
using System;
using torneTec.Common.MessageHandler;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterObjects.Messages;
using torneTec.PlatformAdapterObjects.ProgressHelper;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.Wizard;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.Common.VariableFramework.VariableDescriptionModel;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using System.ComponentModel;
using IVariableDescriptionNavigatorItemProvider = torneTec.ControlDesk.Devices.NavigatorItem.IVariableDescriptionNavigatorItemProvider;
using torneTec.PlatformObjects.RasterServices;
using torneTec.Common.Automation;
using torneTec.ControlDesk.VariablesManagementInterfaces;
using torneTec.Common.BasicVarDesc;
using torneTec.ControlDesk.Devices.VariableDescription;
using System.Collections.Generic;
using ISupportingVariableDescription = torneTec.ControlDesk.Devices.VariableDescription.ISupportingVariableDescription;
using VDVariableDescription = torneTec.Common.VariableFramework.VariableDescriptionModel.VDVariableDescription;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using IBasePlatform = torneTec.InterfaceDefinitions.PlatformManagement.Internal.IBasePlatform;
using IEnablePlatformProperty = torneTec.InterfaceDefinitions.PlatformManagement.Internal.IEnablePlatformProperty;
using System.Runtime.InteropServices;
using torneTec.DAQServices;
using torneTec.PlatformManagement.Foundation;
using System.Linq;
using torneTec.ControlDesk.ProductMode;
using System.Diagnostics.Contracts;
using torneTec.PlatformAdapterObjects.Interfaces;
using torneTec.PlatformManagement.Foundation.Utils;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;

namespace torneTec.PlatformAdapterObjects
{
    #region using

    using torneTec.Common.BasicVarDesc;
    using torneTec.ControlDesk.Devices.VariableDescription;
    using Common.VariableFramework.VariableDescriptionModel;
    using ControlDeskSequenceController.Interfaces;
    using torneTec.PlatformManagement;
    using torneTec.PlatformManagement.Foundation.Utils;
    using torneTec.PlatformObjects.RasterServices;
    using torneTec.ControlDesk.ProductMode;

    #endregion

    /// <summary>
    /// This class is a very general platform adapter class for platform projects. The encapsulated substitute uses basic implementations 
    /// of the most important platform management interfaces.
    /// </summary>
    public abstract partial class ExtensionNGBase : torneTec.PlatformObjects.ControlDeskPlatform.ControlDeskPlatform, IWizardCaptionStringProvider, INotifyPropertyChanged, IVariableDescriptionNavigatorItemProvider, ISupportingVariableDescription, ISupportingSdfVariableDescription, IBasePlatform, ICalibrationEvents, IConnectionEvents, IContextMenuCallback, ControlDesk.DataLogging.IDataLoggingConfiguration, IEnablePlatformProperty, IExperimentTree, IExtensionInformation, IExtensionSubstituteAccess, IMeasurementEvents, IMultiprocessorPlatform, ICommonPlatform, IPlatformApplicationImageAccess, InterfaceDefinitions.PlatformManagement.Assignment.IPlatformAssignment, InterfaceDefinitions.PlatformManagement.Assignment.IPlatformAssignment2, IPlatformCalibration, IPlatformGroup, IPlatformObject, IPlatformObjectBase, IDisposable, IPlatformInformation, IPlatformMeasurement, IPlatformSyncGroupMember, IPrepareCalibrationMeasurement, ControlDesk.Devices.Raster.IRasterServiceProvider, IResumeCalibrationMeasurement, IRTPEvents
    {
        #region IMeasurement Members

        /// <summary>
        /// Does nothing unless a platform is assigned, measuring is allowed and PlatformAllowed()
        /// agrees. Success is tracked in messageStack. Only PFM_SUCCESS sets IsMeasuring and raises
        /// the started event. In a multi system only the DaqSystem result decides success: a
        /// failing member raises the starting-failed event but does not change messageStack.
        /// </summary>
        void IPlatformMeasurement.StartMeasurement(string bstrRasterName)
        {
            if (AssignedPlatformInternal != null && IsMeasuringAllowed && PlatformAllowed())
            {
                OnPlatformMeasurementStarting();

                // Starts at -1 so a single system counts as failed unless its device call returns
                // a non-negative value. An example is a device without IDeviceMeasurement2 or
                // without a legacy variable description, where the value stays -1 and IsMeasuring
                // ends up false.
                int messageStack = -1;
                if (IsSingleSystem)
                {
                    IDeviceMeasurement2 deviceFunc = SubstituteSingle.ComDevice as IDeviceMeasurement2;
                    if (deviceFunc != null && SubstituteSingle != null && SubstituteSingle.LegacyVariableDescription != null)
                    {
                        // Zero means no messages. A negative value is a failing stack and a
                        // positive value is a stack that lets the sequence continue, as the
                        // ContinueSequence assignment below shows.
                        int thisStackToAdd = deviceFunc.StartMeasurement(bstrRasterName);
                        if (thisStackToAdd != 0)
                            // Immediately check stack, because now new stacks may be added after the next device. 
                        {
                            // With an active sequence context the stack is queued, and
                            // ContinueSequence becomes false only for a negative value (for
                            // example -3 gives false and 7 gives true). Without a context the
                            // stack is handled at once, before the next device can add its own.
                            var currCSCContext = GetCurrentCSCContext();
                            if (currCSCContext != null) { currCSCContext.ContinueSequence = 0 <= thisStackToAdd; currCSCContext.Messages.AddMessage(thisStackToAdd); }
                            else
                                HandleStack(thisStackToAdd);
                        }

                        // Zero and positive results both count as a successful start here, so
                        // messages that do not fail still let the measurement start.
                        if (thisStackToAdd < 0)
                        {
                            OnPlatformMeasurementStartingFailed();
                        }
                        else
                        {
                            messageStack = PfmConstants.PFM_SUCCESS;
                        }

                    }
                }
                else
                {
                    // The DAQ system's result alone becomes messageStack. The member loop below
                    // only reports its stacks and failures.
                    messageStack = DaqSystem.StartMeasurement(bstrRasterName);

                    // Start the measurement for on all slave devices.
                    for (int i = 0; i < MemberCollection.Count; i++)
                    {
                        // Members are started only if they are PlatformBaseSubstitute, expose
                        // IDeviceMeasurement2, cast to _Device with a variable description, and
                        // have an active variable description. All other members are skipped
                        // silently.
                        PlatformBaseSubstitute membersubstitute = MemberCollection[i] as PlatformBaseSubstitute;
                        if (membersubstitute != null)
                        {
                            IDeviceMeasurement2 viewDeviceFunc = membersubstitute.ComDevice as IDeviceMeasurement2;
                            Common.InterfaceDefinitions.DeviceInterfacesLib._Device memberDevice = MemberCollection[i] as Common.InterfaceDefinitions.DeviceInterfacesLib._Device;

                            if (viewDeviceFunc != null && memberDevice != null && memberDevice.VariableDescription != null)
                            {
                                if (membersubstitute.IsVarDescActive)
                                {
                                    int thisStackToAdd = viewDeviceFunc.StartMeasurement(bstrRasterName);
                                    if (thisStackToAdd != 0)
                                        // Immediately check stack,
                                    {
                                        // because now new stacks may be added after the next device.
                                        var currCSCContext = GetCurrentCSCContext();
                                        if (currCSCContext != null)
                                        {
                                            currCSCContext.ContinueSequence = 0 <= thisStackToAdd; currCSCContext.Messages.AddMessage(thisStackToAdd);
                                        }
                                        else
                                            HandleStack(thisStackToAdd);
                                    }
                                    // A failing member raises the starting-failed event, but the
                                    // loop goes on with the remaining members.
                                    if (thisStackToAdd < 0)
                                    {
                                        OnPlatformMeasurementStartingFailed();
                                    }
                                }
                            }
                        }
                    }
                }

                // Set on every path through the guarded block, so a failed start actively resets
                // IsMeasuring to false.
                ExperimentFacadeInternal.IsMeasuring = (messageStack == PfmConstants.PFM_SUCCESS);

                if (messageStack == PfmConstants.PFM_SUCCESS)
                {
                    OnPlatformMeasurementStarted();
                }
            }

            // Checked outside the guarded block, so the "not possible" message appears only when
            // measuring is disallowed, not when the platform is unassigned. PlatformType is used
            // as the name when PlatformName is empty.
            if (!IsMeasuringAllowed && MsgHandler != null)
                MessageWrapper.Submit(new IDS_START_MEASUREMENT_NOT_POSSIBLE((string.IsNullOrEmpty(PlatformName) ? PlatformType.ToString() : PlatformName)) { ModuleName = this.PoName }
                    );
        }

        /// <summary>
        /// The stopped event is raised before any device is stopped. Afterwards IsMeasuring is
        /// cleared whatever the device results were. A StatePlatform of 5 becomes 6, other values
        /// are left as they are, and the tree is refreshed.
        /// </summary>
        void IPlatformMeasurement.StopMeasurement(string bstrRasterName)
        {
            OnPlatformMeasurementStopped();

            if (IsSingleSystem)
            {
                StopMeasurementForSingleSystem(bstrRasterName);
            }
            else
                StopMeasurementForMPSystem(bstrRasterName);

            ExperimentFacadeInternal.IsMeasuring = false;
            if (StatePlatform == 5)
                StatePlatform = 6;
            UpdatePlatformTree();
            rootNode.Refresh();
        }

        /// <summary>
        /// An unassigned platform first calls Verify on the COM device. The buffer-overflow advise
        /// is removed before stopping, so no overflow notifications arrive during or after the
        /// stop. Stop stacks never change ContinueSequence.
        /// </summary>
        private void StopMeasurementForSingleSystem(string bstrRasterName)
        {
            if (AssignedPlatformInternal == null)
                SubstituteSingle.ComDevice.Verify();

            var device = SubstituteSingle;
            device.unadviseFromBufferOverflowConnectionPoint();

            IDeviceMeasurement2 deviceFunc = device.ComDevice as IDeviceMeasurement2;
            if (deviceFunc != null && SubstituteSingle != null && SubstituteSingle.LegacyVariableDescription != null)
            {
                int messageStack = deviceFunc.StopMeasurement(bstrRasterName);
                if (messageStack != 0)
                {
                    HandleStackOrTerminateCSCSequence(messageStack);
                }
            }
        }

        private void StopMeasurementForMPSystem(string bstrRasterName)
        {
            // Receives the DAQ state from the out parameter. It stays 0 when there is no
            // DaqSystem, and then the data-lost check below does not fire.
            int status = 0;
            if (AssignedPlatformInternal != null)
            {
                // After the assignment dSRT exists, so STOP receives the Stack.
                if (DaqSystem != null)
                {
                    int messageStackToAdd = DaqSystem.StopMeasurement(out status);
                    if (messageStackToAdd != 0)
                    {
                        // E_FAIL is reported as a dedicated stop-failed message, naming "all
                        // raster" when no raster name was given. Any other nonzero stack goes
                        // through the usual routing.
                        if (IsE_FAIL(messageStackToAdd))
                        {
                            MessageWrapper.SubmitAndForget(new IDS_STOP_MEAUSREMENT_FAILED(string.IsNullOrEmpty(bstrRasterName) ? "all raster" : bstrRasterName));
                        }
                        else
                            HandleStackOrTerminateCSCSequence(messageStackToAdd);
                    }
                }
            }
            else
            { // AssignedPlatform == null
                // Without an assigned platform the disconnected variant is used. It returns no
                // stack, only the DAQ state.
                if (DaqSystem != null)
                    DaqSystem.StopMeasurementDisconnected(out status);
            }

            /* handle dDAQ state */
            if (status == (int)DaqStateValues.STATE_DATA_LOST)
            {
                // A DAQ state of STATE_DATA_LOST produces a message and the data-lost event. The
                // member devices are still stopped afterwards.
                MessageWrapper.Submit(new IDS_DATA_LOST(ExperimentName) { ModuleName = this.ExperimentName });
                OnPlatformMeasurementDataLost();
            }

            // Stop the measurement for all slave devices.
            for (int i = 0; i < MemberCollection.Count; i++)
            {
                // Members are stopped whatever the DAQ outcome was. The unadvise runs for every
                // substitute, even one that is then skipped for lacking the interface or an active
                // variable description.
                PlatformBaseSubstitute membersubstitute = MemberCollection[i] as PlatformBaseSubstitute;
                if (membersubstitute != null)
                {
                    membersubstitute.unadviseFromBufferOverflowConnectionPoint();

                    IDeviceMeasurement2 deviceFunc = membersubstitute.ComDevice as IDeviceMeasurement2;
                    Common.InterfaceDefinitions.DeviceInterfacesLib._Device memberDevice = MemberCollection[i] as Common.InterfaceDefinitions.DeviceInterfacesLib._Device;

                    if (deviceFunc != null && memberDevice != null && memberDevice.VariableDescription != null)
                    {
                        if (membersubstitute.IsVarDescActive)
                        {
                            int messageStackToAdd = deviceFunc.StopMeasurement(bstrRasterName);
                            if (messageStackToAdd != 0)
                            {
                                HandleStackOrTerminateCSCSequence(messageStackToAdd);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues the stack in the current sequence context or handles it directly. Unlike the
        /// start path, it never sets ContinueSequence, so a failing stop does not halt the sequence
        /// by itself.
        /// </summary>
        private void HandleStackOrTerminateCSCSequence(int messageStack)
        {
            var currCSCContext = GetCurrentCSCContext();
            if (currCSCContext != null)
                currCSCContext.Messages.AddMessage(messageStack);
            else
                HandleStack(messageStack);
        }

        private static bool IsE_FAIL(int messageStack)
        {
            // E_FAIL is the standard COM HRESULT 0x80004005. unchecked is needed because that
            // literal is larger than int.MaxValue and must wrap to the negative int the device
            // returns.
            const int E_FAIL = unchecked((int)0x80004005);
            return messageStack == E_FAIL;
        }

        /// <summary>
        /// A single system with a usable device uses its Synchronize. Otherwise the call goes to
        /// DaqSystem.Resynchronize when DaqSystem exists, and that includes a single system without
        /// SubstituteSingle or without a legacy variable description. Stacks are routed as in
        /// StartMeasurement, with a negative value stopping the sequence.
        /// </summary>
        void IPlatformMeasurement.Synchronize()
        {
            if (IsSingleSystem && SubstituteSingle != null && SubstituteSingle.LegacyVariableDescription != null)
            {
                IDeviceMeasurement2 deviceFunc = SubstituteSingle.ComDevice as IDeviceMeasurement2;
                if (deviceFunc != null)
                {
                    int messageStack = deviceFunc.Synchronize();
                    if (messageStack != 0)
                    {
                        var currCSCContext = GetCurrentCSCContext();
                        if (currCSCContext != null) { currCSCContext.ContinueSequence = 0 <= messageStack; currCSCContext.Messages.AddMessage(messageStack); }
                        else
                            HandleStack(messageStack);
                    }
                }
            }
            else if (DaqSystem != null)
            {
                int messageStack = DaqSystem.Resynchronize();
                if (messageStack != 0)
                {
                    var currCSCContext = GetCurrentCSCContext();
                    if (currCSCContext != null) { currCSCContext.ContinueSequence = 0 <= messageStack; currCSCContext.Messages.AddMessage(messageStack); }
                    else
                        HandleStack(messageStack);
                }
            }
        }

        #endregion
        #region IMultiprocessorPlatform.NonPublicImplementation

        /// <summary>
        /// Every sync-group member reads false and ignores writes when SyncGroupMemberInterface is
        /// null, so callers need no null check of their own.
        /// </summary>
        bool IPlatformSyncGroupMember.HasMasterReferenceClock
        {
            get
            {
                return this.SyncGroupMemberInterface != null && this.SyncGroupMemberInterface.HasMasterReferenceClock;
            }
        }

        bool IPlatformSyncGroupMember.SyncGroupMaster
        {
            get
            {
                return this.SyncGroupMemberInterface != null && this.SyncGroupMemberInterface.SyncGroupMaster;
            }
            set
            {
                if (this.SyncGroupMemberInterface != null)
                {
                    this.SyncGroupMemberInterface.SyncGroupMaster = value;
                }
            }
        }

        bool IPlatformSyncGroupMember.SyncGroupMember
        {
            get
            {
                return this.SyncGroupMemberInterface != null && this.SyncGroupMemberInterface.SyncGroupMember;
            }
            set
            {
                if (this.SyncGroupMemberInterface != null)
                {
                    this.SyncGroupMemberInterface.SyncGroupMember = value;
                }
            }
        }

        bool IPlatformSyncGroupMember.UseSimTimestamps
        {
            set
            {
                if (this.SyncGroupMemberInterface != null)
                {
                    this.SyncGroupMemberInterface.UseSimTimestamps = value;
                }
            }
        }

        void IPlatformSyncGroupMember.disableMasterReferenceClock()
        {
            if (this.SyncGroupMemberInterface != null)
            {
                this.SyncGroupMemberInterface.disableMasterReferenceClock();
            }
        }

        void IPlatformSyncGroupMember.enableMasterReferenceClock(object masterReferenceClock)
        {
            if (this.SyncGroupMemberInterface != null)
            {
                this.SyncGroupMemberInterface.enableMasterReferenceClock(masterReferenceClock);
            }
        }

        /// <summary>
        /// Returns null both when there is no sync-group interface and when the call does not
        /// return PFM_SUCCESS. Anything the failing call wrote into referenceClock is discarded.
        /// </summary>
        object IPlatformSyncGroupMember.getReferenceClock()
        {
            object referenceClock = null;

            if (this.SyncGroupMemberInterface == null ||
                this.SyncGroupMemberInterface.getReferenceClock(
                    ref referenceClock) !=
                    PfmConstants.PFM_SUCCESS)
            {
                // consume the return value and assign null instead
                referenceClock = null;
            }

            return referenceClock;
        }

        /// <summary>
        /// Worked out again on every access, not cached. A single system uses its COM device, which
        /// is null if the device lacks ISyncGroupMember. A multi system uses DaqSystem, which may
        /// also be null.
        /// </summary>
        private InterfaceDefinitions.DeviceInterfaces.ISyncGroupMember SyncGroupMemberInterface
        {
            get
            {
                InterfaceDefinitions.DeviceInterfaces.ISyncGroupMember syncGroupMember = null;

                if (this.IsSingleSystem)
                {
                    syncGroupMember = this.SubstituteSingle.ComDevice as InterfaceDefinitions.DeviceInterfaces.ISyncGroupMember;
                }
                else
                {
                    syncGroupMember = this.DaqSystem;
                }

                return syncGroupMember;
            }
        }

        bool IPlatformSyncGroupMember.UseTimeStampRounding
        {
            get
            {
                return this.SyncGroupMemberInterface != null && this.SyncGroupMemberInterface.UseTimeStampRounding;
            }
            set
            {
                if (this.SyncGroupMemberInterface != null)
                {
                    this.SyncGroupMemberInterface.UseTimeStampRounding = value;
                }
            }
        }

        #endregion

        #region IPlatformCalibration Members.
        /// <summary>
        /// Insert one single device into the SDF by Active X controls
        /// </summary>
        /// <param name="varDesc"></param>
        public void InsertVariableDescription(object varDesc)
        {
            // A null argument is ignored. A non-null argument must be an IVDVariableDescription,
            // or the explicit cast throws InvalidCastException.
            if (varDesc != null)
                this.AddDeviceInfoToVarDescInternal(this, (IVDVariableDescription)varDesc);
        }
        #endregion
        #region IPlugEvents Members.

        #region ProtectedMethods
        /// <summary>
        /// When called off the STA thread, the call is marshalled onto it and the current
        /// invocation returns. It finishes the online transaction only when exactly one
        /// StartOrStopPlatformsOnline transaction names this PoName. With zero or several matches
        /// nothing happens.
        /// </summary>
        protected void StopOnlineActivity()
        {
            if (m_STAInvokerBase.InvokeRequired)
            {
                m_STAInvokerBase.Call(this.StopOnlineActivity);
                return;
            }
            var onlineTransactions =
                ((ITransactionState)FeatureManager).GetTransactions(
                    (x) =>
                        x.Type == TransactionType.StartOrStopPlatformsOnline
                        && x.AffectedPlatforms.Keys.Contains(this.PoName));
            if (onlineTransactions.Count() == 1)
            {
                new TransactionHelper(FeatureManager, onlineTransactions.First().ID).FinishTransaction();
            }
        }
        /// <summary>
        /// Marshals to the STA thread like StopOnlineActivity. The transaction is committed for
        /// this platform only when the request succeeded and returned a non-empty id. Otherwise no
        /// transaction is left open by this method.
        /// </summary>
        protected void StartOnlineActivity()
        {
            if (m_STAInvokerBase.InvokeRequired)
            {
                m_STAInvokerBase.Call(this.StartOnlineActivity);
                return;
            }

            ITransactionState transactionReq = (ITransactionState)FeatureManager;
            Guid transactionId = Guid.Empty;
            bool success = transactionReq.RequestTransaction(TransactionType.StartOrStopPlatformsOnline, new[] { this.PoName },
                    out transactionId);
            if (success && transactionId != Guid.Empty)
            {
                transactionReq.SetTransactionState(
                    transactionId,
                    TransactionState.Committed,
                    new[] { this.PoName }
                );
            }
        }
        #endregion

        #region Not interface implementing methods
        /// <summary>
        /// Reconnect sequence in a fixed order: start online activity, resume the platform, stop
        /// measurement, stop the observer, reconnect, restart the observer, restart measurement,
        /// resume calibration. Measurement and observer are stopped before the reconnect and
        /// restarted after it, so they run on the new connection.
        /// HandlePlatformForAutomaticReconnectFinish passes false for both flags, so there only
        /// ResumePlatform and ReconnectPlug run.
        /// </summary>
        private void handlePlugged(bool online, bool measuring)
        {
            if (online)
            {
                StartOnlineActivity();
            }

            int status = PfmConstants.PFM_SUCCESS;
            torneTec.InterfaceDefinitions.PlatformManagement.IResumeCalibrationMeasurement pfm =
                this as torneTec.InterfaceDefinitions.PlatformManagement.IResumeCalibrationMeasurement;
            if (pfm != null)
            {
                pfm.ResumePlatform();
            }
            if (measuring)
            {
                StopMeasurement();
            }
            if (online)
            {
                // A failing observer stop is only reported. The reconnect still goes ahead.
                status = StopObserver();
                if (status != PfmConstants.PFM_SUCCESS)
                {
                    this.HandleStack(status);
                }
            }

            ReconnectPlug();

            if (online)
            {
                status = StartObserver();
                if (status != PfmConstants.PFM_SUCCESS)
                {
                    this.HandleStack(status);
                }
            }

            if (measuring)
            {
                // The restart message goes out before StartMeasurement, so it appears even if the
                // new start then fails.
                MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(new IDS_MEASUREMENT_RESTARTED(PoDisplayName), PoDisplayName));

                StartMeasurement();
            }

            if (online)
            {
                ResumeCalibration();
            }
        }

        private void ResumeCalibration()
        {
            // The resume behaviour comes from the general settings as a predefined calibration
            // command. A non-success status is passed to HandleStack.
            object behavior = this.GeneralSettings.ResumeOnlineCalibrationBehaviorAsPredefCalCommand;
            int status = ResumeCalibration(behavior);
            if (status != PfmConstants.PFM_SUCCESS)
            {
                HandleStack(status);
            }
        }
        private void ReconnectPlug()
        {
            // A non-success status from ReconnectPlugged is reported but not rethrown, so
            // handlePlugged goes on with the observer and measurement restart.
            int status = ReconnectPlugged();
            if (status != PfmConstants.PFM_SUCCESS)
            {
                HandleStack(status);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Does nothing without an assigned platform. It needs a legacy variable description or an
        /// application without one; otherwise both permission flags are cleared and NO_VARDESC is
        /// submitted. On the non-prompting path it enables both flags, runs the reconnect handling
        /// around HandleApplication, and then prepares the members and the DAQ access.
        /// </summary>
        public virtual void PreparePlatform()
        {
            if (AssignedPlatformInternal != null)
            {
                if (this.LegacyVariableDescription != null || this.HasApplicationWithoutVariableDescription() == true)
                {
                    if (false == IsPromptUser(LegacyVariableDescription != null))
                    {
                        if (PlatformAllowed() == true)
                        {
                            IsStartOnlineCalibrationAllowed = IsMeasuringAllowed = true;
                            #region Online Calibration during Automatic Reconnect: Variant 2: Stop, reconnect, download, resume

                            // Must stay paired with HandlePlatformForAutomaticReconnectFinish
                            // below: this call may set the crash flag and unload applications, and
                            // Finish consumes that flag after HandleApplication has reloaded.
                            this.HandlePlatformForAutomaticReconnect(); // keep this synchronized with HandlePlatformForAutomaticReconnectFinish()

                            // Stop Plattform and applications
                            this.HandleApplication(ApplicationPath);

                            #endregion

                            this.HandlePlatformForAutomaticReconnectFinish();
                            // HandleApplication or the reconnect finish may clear this flag.
                            // Returning here skips member preparation and DAQ access creation.
                            if (IsStartOnlineCalibrationAllowed == false)
                            {
                                return;
                            }

                            // create the DAQ system if not yet done
                            // this may have happened during application loading
                            if (LegacyVariableDescription != null
                                && this.GeneralSettingsInternal.StartOnlineCalibrationBehavior == OnlineCalibrationBehavior.PromptUserAndDownloadConnectedVia)
                            {
                                object value;
                                ExperimentFacadeInternal.GetProperty("InitialValExperiment", out value);
                                // The download-connected message is sent only when the
                                // "InitialValExperiment" property exists and is false. A missing
                                // property leaves value null and sends nothing.
                                if (value != null && !(bool)value)
                                {
                                    IDS_NID_DOWNLOAD_CONNECTED_VAR msg = new IDS_NID_DOWNLOAD_CONNECTED_VAR(PoDisplayName);
                                    msg.ModuleName = this.PoDisplayName;
                                    MsgHandler.SubmitMessage(msg);
                                }
                            }

                            // Members are prepared before CreateDaqAccess, so in a multi system
                            // the DAQ access is created after every active member has been
                            // prepared.
                            PrepareMemberDevices();

                            if (IsMultiSystem && DaqSystem != null)
                            {
                                DaqSystem.CreateDaqAccess();
                            }
                        }
                    }
                    else
                    {
                        // Prompting path: the tool state is read from the experiment facade. When
                        // no value comes back, tState stays 0 and is compared as is. Any state
                        // other than Offline clears both permission flags.
                        object value = null;
                        int tState = 0;
                        if (this != null && ExperimentFacadeInternal != null)
                        {
                            ExperimentFacadeInternal.GetState((int)ExperimentFacadeState.ToolState, out value);
                        }

                        if (value != null)
                        {
                            tState = (int)value;
                        }

                        if (tState != (int)ToolState.Offline)
                        {
                            IsStartOnlineCalibrationAllowed = false;
                            IsMeasuringAllowed = false;
                            return;
                        }
                    }
                }
                else
                {
                    IsStartOnlineCalibrationAllowed = false;
                    IsMeasuringAllowed = false;
                    IDS_NO_VARDESC msg = new IDS_NO_VARDESC(PoDisplayName);
                    msg.ModuleName = this.PoDisplayName;
                    MsgHandler.SubmitMessage(msg);
                }


            }

        }


        #region Online Calibration during Automatic Reconnect

        /// <summary>
        /// Check for Stop Online Calibration or Measurement before automatic reconnect of platform. After complete reconnect Calibration and/or
        /// Measurement is Resumed
        /// </summary>
        private bool DisconnectAfterReconnectDisable(out bool platformIsOnline, out bool platformIsMeasuring, out int intToolState)
        {
            // Returns false, meaning the platform is reconnected rather than treated as
            // disconnected, only when AutomaticReconnectBehavior is Reconnect. The three clauses
            // together reduce to that single equality. Online and measuring are reported through
            // the out parameters in every case.
            bool HandlePlatformDisconnected = true;

            platformIsOnline =
                (CalibrationState == PlatformCalibrationState.Online);

            var measState = this.GetDeviceMeasurementState();
            platformIsMeasuring =
                (measState == DeviceMeasurementStateValues.DEVMSM_STATE_RUNACTIVE) ||
                (measState == DeviceMeasurementStateValues.DEVMSM_STATE_RUNINACTIVE);

            intToolState = 0;

            if ((this.GeneralSettings.AutomaticReconnectBehavior != AutomaticReconnectBehavior.Disable)
           && (this.GeneralSettings.AutomaticReconnectBehavior != AutomaticReconnectBehavior.WaitUntilCpuIsOnline)
           && (this.GeneralSettings.AutomaticReconnectBehavior == AutomaticReconnectBehavior.Reconnect))
            {
                HandlePlatformDisconnected = false;
            }

            // DCM may throw invalid state Exception
            if (HandlePlatformDisconnected == false)
            {
                // IsOnline is queried only in Reconnect mode. In other modes intToolState stays 0.
                intToolState = (IsOnline() ? 1 : 0);
            }

            return HandlePlatformDisconnected;
        }

        /// <summary>
        /// Acts only when the platform is neither calibrating online nor measuring, and the global
        /// event-handling state is Online. toolState stays 0 when no global state provider is
        /// registered. If an application has crashed, it raises the plugged event, stops the online
        /// activity on the STA thread and unloads every application so that the later
        /// HandleApplication reloads them.
        /// </summary>
        private void HandlePlatformForAutomaticReconnect()
        {
            bool platformIsOnline =
               (CalibrationState == PlatformCalibrationState.Online);

            var measState = this.GetDeviceMeasurementState();
            bool platformIsMeasuring =
            (measState == DeviceMeasurementStateValues.DEVMSM_STATE_RUNACTIVE) ||
            (measState == DeviceMeasurementStateValues.DEVMSM_STATE_RUNINACTIVE);

            int toolState = 0;
            IGlobalStateProvider globalStateProvider = (this.FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderGlobaleStateManager) as IGlobalStateProvider);
            if (globalStateProvider != null)
            {
                globalStateProvider.GetGlobalState(GlobalState.EventHandling, out toolState);
            }

            if (platformIsOnline == false)
            {
                if ((platformIsMeasuring == false))
                {
                    if ((ToolState)toolState == ToolState.Online)
                    {
                        IRTApplicationSupportingPlatform instance;
                        if (IsRunningApplicationCrashed(out instance))
                        {
                            this.OnPlatformPlugged();
                            m_STAInvokerBase.Call(this.StopOnlineActivity);
                            // this is necessary to do a clean and full reload of everything
                            if (instance != null)
                            {
                                // Each application is cast explicitly to
                                // IControllableRealTimeApplication, so one that lacks the
                                // interface throws here.
                                foreach (var application in instance.RTApplications)
                                {
                                    ((IControllableRealTimeApplication)application).Unload();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans the applications in order and stops at the first one without
        /// IControllableRealTimeApplication2, so later applications are not checked. For example,
        /// [running, crashed] gives true, but [non-v2, crashed] gives false. Unloaded, Malformed
        /// and Crashed all count, and a match also sets bReconnectApplCrached for
        /// HandlePlatformForAutomaticReconnectFinish.
        /// </summary>
        private bool IsRunningApplicationCrashed(out IRTApplicationSupportingPlatform platform)
        {
            bool crashed = false;
            platform = this.AssignedPlatformInternal as IRTApplicationSupportingPlatform;
            if (platform != null)
            {
                if (platform.RTApplications.Count > 0)
                {
                    foreach (var application in platform.RTApplications)
                    {
                        var dcmApplicationInterface = application as IControllableRealTimeApplication2;
                        if (dcmApplicationInterface == null)
                        {
                            break;
                        }

                        var applicationState = dcmApplicationInterface.State;
                        if ((applicationState == PfmApplicationState.Unloaded) || (applicationState == PfmApplicationState.Malformed) ||
                            (applicationState == PfmApplicationState.Crashed))
                        {
                            crashed = true;
                            bReconnectApplCrached = true;
                            break;
                        }
                    }
                }
            }
            return crashed;
        }

        private void HandlePlatformForAutomaticReconnectFinish()
        {
            bool platformIsOnline = false;
            bool platformIsMeasuring = false;
            int toolState = 0;

            // All five conditions must hold: Reconnect mode, not online, not measuring, tool state
            // Online, and the crash flag set. If any fails, the flag stays set for a later call.
            if (DisconnectAfterReconnectDisable(out platformIsOnline, out platformIsMeasuring, out toolState) == false)
                if (platformIsOnline == false)
                    if (platformIsMeasuring == false)
                        if ((ToolState)toolState == ToolState.Online)
                            if (bReconnectApplCrached)
                            {
                                // handlePlugged runs through the STA invoker with both flags
                                // false. Clearing the flag afterwards makes the recovery run once
                                // per detected crash.
                                m_STAInvokerBase.Call(this.handlePlugged, platformIsOnline, platformIsMeasuring);
                                bReconnectApplCrached = false;
                            }
        }

        /// <summary>
        /// Returns true only when bIsRequired is true, automation is active, and the start
        /// behaviour is PromptUser. Every other combination, including interactive use, returns
        /// false.
        /// </summary>
        private bool IsPromptUser(bool bIsRequired)
        {
            bool prompt = false;

            if (bIsRequired == true)
            {
                if (torneTec.Common.Automation.AutomationFlag.IsAutomated)
                {
                    if (this != null && this.GeneralSettings != null)
                    {
                        return (this.GeneralSettings.StartOnlineCalibrationBehavior ==
                                OnlineCalibrationBehavior.PromptUser);

                    }
                }
            }

            return prompt;
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// This method prepares the complete substitute (including all member devices).
        /// </summary>
        protected virtual void PrepareMemberDevices()
        {
            // The measurement service type is written into the device properties before the
            // progress scope opens, so every prepared device sees it.
            SetServiceTypeInDeviceProps(this.GeneralSettings.MeasurementServiceType);

            using (new ScopedProgressHelper(ProgressedSubActivities.Prepare, this.ProgressHelper))
            {
                if (this.IsSingleSystem)
                {
                    if (this.SubstituteSingle != null && (this.SubstituteSingle.LegacyVariableDescription != null || this.HasApplicationWithoutVariableDescription() == true))
                    {
                        IDeviceProperties2 deviceProps = this.SubstituteSingle;
                        // A nonzero IsProperty means the property already exists. Setting or
                        // adding accordingly keeps a single "PredefinedBehavior" entry carrying
                        // the current start behaviour.
                        if (deviceProps.IsProperty("PredefinedBehavior") != 0)
                        {
                            deviceProps.SetProperty("PredefinedBehavior", this.GeneralSettingsInternal.StartBehaviorAsPredefCalCommand);
                        }
                        else
                        {
                            deviceProps.AddProperty("PredefinedBehavior", this.GeneralSettingsInternal.StartBehaviorAsPredefCalCommand);
                        }

                        // If the Platform has no VarDesc It should be PLUGGED instead of PREPARED, so the Application can be download in 
                        // AutomationScript or DCO after Platform Assignment 
                        int statusToAdd = this.SubstituteSingle.PrepareDevice();
                        // A single system that has an application without a variable description
                        // is moved to Online calibration after a successful prepare. HandleStack
                        // receives the status even on success.
                        if (statusToAdd == PfmConstants.PFM_SUCCESS && this.HasApplicationWithoutVariableDescription() == true)
                        {
                            this.SetCalibrationState(PlatformCalibrationState.Online);
                        }


                        this.HandleStack(statusToAdd);
                    }
                }
                else
                {
                    // Only members with an active variable description are prepared. Each one gets
                    // the same PredefinedBehavior setting, and its status is handled before the
                    // next member is prepared.
                    foreach (PlatformBaseSubstitute memberSubstitute in MemberCollection)
                    {
                        if (memberSubstitute != null && memberSubstitute.IsVarDescActive)
                        {
                            IDeviceProperties2 deviceProps = memberSubstitute;
                            if (deviceProps.IsProperty("PredefinedBehavior") != 0)
                            {
                                deviceProps.SetProperty("PredefinedBehavior", this.GeneralSettingsInternal.StartBehaviorAsPredefCalCommand);
                            }
                            else
                            {
                                deviceProps.AddProperty("PredefinedBehavior", this.GeneralSettingsInternal.StartBehaviorAsPredefCalCommand);
                            }

                            int statusToAdd = memberSubstitute.PrepareDevice();
                            this.HandleStack(statusToAdd);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// A new ServiceProvider is made on every access. The legacy raster service is registered
        /// with it if none is found, so later lookups reuse that instance. The service must also
        /// implement ILegacyRasterServiceConfigurator, or the cast in the return throws.
        /// </summary>
        private RasterServiceProvider rasterServiceProvider
        {
            get
            {
                var sp = new torneTec.Common.ServiceProvider.ServiceProvider();

                var variablesManagement = (IVariablesManagement)sp.GetService(typeof(IVariablesManagement).GUID);
                var rasterService = sp.GetService<torneTec.LegacyRasterService.Interfaces.ILegacyRasterService>();

                if (rasterService == null)
                {
                    var newService = new torneTec.LegacyRasterService.LegacyRasterService(variablesManagement);
                    sp.RegisterService<torneTec.LegacyRasterService.Interfaces.ILegacyRasterService,
                        torneTec.LegacyRasterService.LegacyRasterService>(newService);

                    rasterService = newService;
                }

                return new
                    RasterServiceProvider((torneTec.LegacyRasterService.Interfaces.ILegacyRasterServiceConfigurator)rasterService);
            }
        }
        #endregion
    }
}
