namespace torneTec.PlatformAdapterObjects
{
    using torneTec.Common.BasicVarDesc;
    using torneTec.Common.DSERRORMODULEWRAPPERLib3;
    using torneTec.Common.MessageHandler.MessageWrapper;
    using torneTec.Common.Serialization;
    using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
    using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
    using torneTec.Common.VariableFramework.RasterService.Interfaces;
    using torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer;
    using torneTec.Common.VariableFramework.VariableDescriptionModel;
    using torneTec.Common.Wizard;
    using torneTec.ControlDesk.DataLogging;
    using torneTec.ControlDesk.Devices.NavigatorItem;
    using torneTec.ControlDesk.Devices.Raster;
    using torneTec.ControlDesk.Devices.VariableDescription;
    using torneTec.ControlDesk.ReentrancyLib.Sync;
    using torneTec.ControlDesk.StateChanges;
    using torneTec.ControlDesk.VariablesManagementInterfaces;
    using torneTec.ControlDesk.VariablesManagementInterfaces.Model;
    using torneTec.ControlDeskSequenceController.Interfaces;
    using torneTec.DAQServices;
    using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
    using torneTec.InterfaceDefinitions.PlatformManagement;
    using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
    using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
    using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
    using torneTec.PlatformAdapterObjects.Interfaces;
    using torneTec.PlatformAdapterObjects.Messages;
    using torneTec.PlatformAdapterObjects.Properties;
    using torneTec.PlatformManagement.Automation;
    using torneTec.PlatformManagement.PlatformObjects;
    using torneTec.PlatformManagement.Foundation.Utils;
    using torneTec.PlatformObjects.Common.Resources;
    using torneTec.PlatformObjects.ControlDeskPlatform;
    using torneTec.ProjectExperimentInternalLib5;
    using torneTec.Visualization;
    using torneTec.Visualization.PropertyGrid;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Common.Types.Utilities;
    using Common;
    using Common.MeasurementConfiguration;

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
        IPlatformApplicationImageAccess,
        IPlatformAssignment,
        IPlatformAssignment2,
        IPlatformCalibration,
        IPlatformGroup,
        IPlatformObject,
        IPlatformInformation,
        IPlatformMeasurement,
        IPlatformSyncGroupMember,
        IPrepareCalibrationMeasurement,
        IRasterServiceProvider,
        IResumeCalibrationMeasurement,
        IRTPEvents
    {
        #region properties

        #region public

        /// <summary>
        /// Returns the measurement state of this platform.<br/>
        /// In case multi system, the system state is checked.<br/>
        /// Otherwise the current measurement state of the substitute will be queried and returned.
        /// </summary>
        /// <returns>the current measurement state of this platform.</returns>
        public virtual MeasurementState GetMeasurementState()
        {
            var result = MeasurementState.Stopped;

            DAQMeasurementState stackResult = DAQMeasurementState.dsMSDisabled;
            // Multi-system reads the DAQ system state first. If that yields dsMSDisabled, or
            // DaqSystem is null, the device state below is used as the fallback. A running DAQ
            // system skips the fallback, and so does any other non-disabled state.
            if (IsMultiSystem && DaqSystem != null)
            {
                stackResult = DaqSystem.getMeasurementState();
                if (DAQMeasurementState.dsMSMeasureRunning == stackResult)
                    result = MeasurementState.Running;
            }
            if (IsSingleSystem || stackResult == DAQMeasurementState.dsMSDisabled)
            {
                // A single system asks the substitute directly. A multi-system fallback asks the
                // experiment facade instead, which aggregates the members.
                IDeviceState2 state = IsSingleSystem ? (IDeviceState2)SubstituteSingle : (IDeviceState2)ExperimentFacadeInternal;
                if (state != null)
                {
                    object measState;
                    // The returned integer identifies a message stack and must be passed to
                    // HandleStack. Otherwise its messages are never reported.
                    int stack = state.GetState((int)ConnectionStateValues.dsMeasurementState, out measState);
                    // measState is only treated as a running state when it is boxed as an int. Any
                    // other boxed type leaves the result at Stopped. A null measState would throw
                    // here before the stack is handled.
                    if (typeof(int) == measState.GetType() && (int)measState == (int)MeasurementStateValues.dsMSRunning)
                        result = MeasurementState.Running;

                    // This runs after the state has been evaluated. A non-critical error in the
                    // stack then throws a COMException instead of returning the computed state.
                    HandleStack(stack);
                }
            }
            return result;
        }

        /// <summary>
        /// Handles the given stack with exceptions.<br/>
        /// It will process all messages in the stack. All Information or warnings will be represented by the MessageWrapper.<br/>
        /// In case at least one error is present (but no critical error), an Exception will be thrown which contains all error messages.<br/>
        /// Otherwise in case at least one critical error is present, the application will be terminated.
        /// </summary>
        /// <param name="stack">the integer representing the stack</param>
        /// <seealso cref="Common.MessageHandler.MessageWrapper"/>
        /// <seealso cref="Common.MessageHandler.MessageWrapper.StackMessages.ExceptionStackMessage"/>
        /// <seealso cref="MessageStackHandler.HandleStack(int, _IDSMessageModule2, MessageWrapperBase)"/>
        /// <exception cref="System.Runtime.InteropServices.COMException">thrown, whenever a non critical error occurred in the given stack.</exception>
        /// <exception cref="AbortExecutionException">thrown, whenever a critical error occurred in the given stack.</exception>
        protected internal void HandleStack(int stack)
        {
            MessageStackHandler.HandleStack(stack, this.errorModuleWrapper, MessageWrapper);
        }

        /// <summary>
        /// Handles the given stack without exceptions.<br/>
        /// It will process all messages in the stack which will be represented by the MessageWrapper.<br/>
        /// Additionally, in case at least one critical error occurred, the application will be terminated.
        /// </summary>
        /// <param name="stack">the integer representing the stack</param>
        /// <seealso cref="Common.MessageHandler.MessageWrapper"/>
        /// <seealso cref="Common.MessageHandler.MessageWrapper.StackMessages.ExceptionStackMessage"/>
        /// <seealso cref="MessageStackHandler.SubmitMessages(int, _IDSMessageModule2, MessageWrapperBase)"/>
        protected internal void HandleStackNoThrow(int stack)
        {
            MessageStackHandler.SubmitMessages(stack, this.errorModuleWrapper, MessageWrapper);
        }

        /// <summary>
        /// Each read queries the feature manager again. The result is not cached.
        /// </summary>
        private bool HasSeeker
        {
            get
            {
                return AssignmentHelper.GetSeeker(this, FeatureManager) != null;
            }
        }

        /// <summary>
        /// Returns false only when an assignment was applied but no platform got assigned. It
        /// returns true when already connected or when no seeker exists, because nothing had to be
        /// applied in those cases.
        /// </summary>
        protected bool ApplyAssignment()
        {
            var state = GetPlatformState(PlatformStates.ConnectionState);

            // do we have to apply an assignment, i.e. that substitutes are attached/created
            // corresponding to physical devices?
            if (((ConnectionState.Idle).Equals((ConnectionState)state)))
            {
                IPlatformSeeker seeker = AssignmentHelper.GetSeeker(this, FeatureManager);

                if (seeker != null)
                {
                    // get device section that is to be serialized, store in stream
                    if (configSerializer != null && configSerializer.OpenDeviceSection(StreamMode.StreamModeRead))
                    {
                        // The serializer is single use. It is disposed and cleared even if
                        // ApplyPlatformAssignment throws, so a second call falls through to the
                        // default assignment.
                        try
                        {
                            // apply assignment
                            seeker.ApplyPlatformAssignment(configSerializer.Stream, this);

                            return (AssignedPlatformInternal != null);
                        }
                        finally
                        {
                            configSerializer.Dispose();

                            configSerializer = null;
                        }
                    }
                    else
                    {
                        // apply default configuration: assignment when no ecf file is available
                        seeker.ApplyPlatformAssignment(null, this);

                        return (AssignedPlatformInternal != null);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Synchronize Action
        /// </summary>
        /// <param name="p">Nanoseconds to wait for synchronisation. 0 for endless waiting</param>
        internal void DaqSystemStartSynchronize(long p)
        {
            if (DaqSystem != null)
            {
                DaqSystem.StartSynchronize(p);
            }
        }
        #endregion

        #endregion

        #region interface methods

        #region IMeasurementEvents

        [Browsable(false)]
        public GeneralSettings GeneralSettings
        {
            get
            {
                return GeneralSettingsInternal;
            }
        }

        [Browsable(false)]
        public string CaptionString
        {
            get
            {
                return this.Caption;
            }
        }

        /// <summary>
        /// Raised when the PropertyValue of a platform property has been changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region INavigatorItemTag

        [Browsable(true)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ACTIVE_VARIABLE_DESCRIPTION", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_ACTIVE_VARIABLE_DESCRIPTION", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_COMMON", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", 90000)]
        [SortOrder(6000)]
        [HelpID(50344029)]
        public virtual string ActiveVariableDescriptionInternal
        {
            get
            {
                // The field is copied to a local so that the null check and the Name access use
                // the same reference.
                var activeVariableDescription = legacyVariableDescription;

                if (activeVariableDescription != null)
                {
                    return activeVariableDescription.Information.Name;
                }

                // "---" is the placeholder shown in the property grid when no variable description
                // is active.
                return "---";
            }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        [LocalizableCategory("IDS_CATEGORY_COMMON", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", 90000)]
        [LocalizableDisplayName("IDS_EXPERIMENT_PLATFORM_DISPLAYNAME", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_EXPERIMENT_NAME", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [SortOrder(7000)]
        [HelpID(50344059)]
        public virtual string ExperimentName
        {
            get
            {
                if (!string.IsNullOrEmpty(PoDisplayName))
                {
                    return PoDisplayName;
                }

                // An empty or null display name is shown as "---", the same placeholder as for the
                // variable description.
                return "---";
            }
        }
        #endregion

        #region public

        #region IExtensionInformation

        [Browsable(false)]
        public ExtensionNGExperimentFacade ExperimentFacade
        {
            get
            {
                return ExperimentFacadeInternal;
            }
        }

        #endregion

        public void CheckDeviceStateConnectedForMethod()
        {
            // The assigned platform is null whenever no device is connected. Methods that need
            // hardware call this first to fail with a COMException.
            if (AssignedPlatformInternal == null)
            {
                throw new COMException(CommonResources.IDS_EXCEPT_METHOD_NOT_AVAILABLE_DEVICE_DISCONNECTED);
            }
        }
        #endregion

        #region internal

        public void OnPropertyChanged(string property)
        {
            // The handler is read twice, so a handler removed between the check and the call on
            // another thread can throw a NullReferenceException.
            if (PropertyChanged != null)
            {
                var e = new PropertyChangedEventArgs(property);
                PropertyChanged(this, e);
            }
        }
        #endregion

        #region FileName properties

        #region protected internal
        /// <summary>
        /// Implementation of the IPlatformApplicationImageAccess interface property 'ApplicationPath'
        /// </summary>
        protected internal string ApplicationPath
        {
            get
            {
                // variable description is used for active application (application passed via command line or active application if none is passed)
                if (LegacyVariableDescription != null)
                {
                    // With a variable description, the path is resolved once and then cached. It
                    // is resolved again only while it is null or empty.
                    if (string.IsNullOrEmpty(ApplicationPathInternal))
                    {
                        ApplicationPathInternal = GetApplicatonFileFromVarDesc();
                    }
                }
                else if (HasApplicationWithoutVariableDescription())
                {
                    // Without a variable description, the path is recomputed on every read and
                    // overwrites the cached value.
                    ApplicationPathInternal = GetActiveApplicationPath();
                }

                return ApplicationPathInternal;
            }
        }

        #endregion

        #region public
        public void SetSyncTypeForDaqSystem(object oSyncType)
        {
            // Single systems ignore the call entirely.
            if (IsMultiSystem)
            {
                // according to 'CDeviceMultiPlatform::SetSynchroTypeForDaqSystem()' we have to set
                // the members' sync states too
                // (see 'ServiceDP/Source/Devices/MasterSlave6/DeviceLib/DeviceMultiPlatform.cpp')
                foreach (IPlatformObject member in MemberCollection)
                {
                    var propFacade = ((PlatformBaseSubstitute)member).ComDevice as IDeviceProperties;
                    if (propFacade != null)
                    {
                        propFacade.SetProperty("SynchronisationTyp", oSyncType);
                    }
                }
                if (DaqSystem != null)
                {
                    // oSyncType must box an int, otherwise the unboxing cast throws. It is applied
                    // after all members have been updated.
                    DaqSystem.SyncType = (int)oSyncType;
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// An application matches when its parts contain every active variable description GUID.
        /// The first such application wins. Example: active GUIDs {A,B} match the parts {A,B,C} but
        /// not {A,C}. Returns null when nothing matches.
        /// </summary>
        internal object GetAssignedPlatformActiveApplication()
        {
            Dictionary<string, IRealTimeApplicationPart> activeApplication = null;

            if (assignedPlatform != null)
            {
                var activeVarDescGUIDs = GetActiveVarDescGUIDs();
                if (activeVarDescGUIDs != null && activeVarDescGUIDs.Count > 0)
                {
                    foreach (var currentApplication in GetAssignedPlatformApplications())
                    {
                        // All() is true for an empty list, but empty lists never reach this point
                        // because of the Count > 0 guard.
                        if (activeVarDescGUIDs.All(guid => currentApplication.ContainsKey(guid)))
                        {
                            activeApplication = currentApplication;
                            break;
                        }
                    }
                }
                else if (HasApplicationWithoutVariableDescription())
                {
                    var assignedApplications = GetAssignedPlatformApplications();
                    // Without variable descriptions, the active application can be identified only
                    // when exactly one application is loaded. Zero or several loaded applications
                    // give null.
                    if (assignedApplications.Count == 1)
                    {
                        activeApplication = assignedApplications.First();
                    }
                }
            }

            return activeApplication;
        }

        private bool GetActiveApplicationIsLoaded()
        {
            return GetAssignedPlatformActiveApplication() != null;
        }

        private List<string> GetActiveVarDescGUIDs()
        {
            // Stays null when no description exists, when a multi-system description is not a
            // group, or when a single description has no ID. A group whose members all lack IDs
            // yields an empty list instead.
            List<string> activeVarDescGUIDs = null;

            // check if the app has variable descriptions
            if (legacyVariableDescription != null)
            {
                if (IsSingleSystem)
                {
                    var varDescGUID = GetIdFromVarDesc(LegacyVariableDescription);
                    if (varDescGUID != null)
                    {
                        activeVarDescGUIDs = new List<string> { varDescGUID };
                    }
                }
                else
                {
                    var vardescGroup = legacyVariableDescription as IVDVariableDescriptionGroup;
                    if (vardescGroup != null)
                    {
                        activeVarDescGUIDs = new List<string>();
                        foreach (var memberVarDesc in vardescGroup.VariableDescriptions)
                        {
                            var varDescGUID = GetIdFromVarDesc(memberVarDesc);
                            if (varDescGUID != null)
                            {
                                activeVarDescGUIDs.Add(varDescGUID);
                            }
                        }
                    }
                }
            }
            return activeVarDescGUIDs;
        }

        private List<Dictionary<string, IRealTimeApplicationPart>> GetAssignedPlatformApplications()
        {
            var assignedPlatformApplications = new List<Dictionary<string, IRealTimeApplicationPart>>();

            var testman = assignedPlatform as IRTApplicationSupportingPlatform;
            if (testman != null)
            {
                foreach (var assignedPlatformApplication in testman.RTApplications)
                {
                    var application = assignedPlatformApplication as IControllableRealTimeApplication2;
                    if (application != null)
                    {
                        var applicationparts = new Dictionary<string, IRealTimeApplicationPart>();
                        foreach (var applicationPart in application.ApplicationParts)
                        {
                            // Parts with a duplicate GUID are dropped, so the first part for each
                            // GUID is kept. This prevents Add from throwing.
                            if (!applicationparts.ContainsKey(applicationPart.GUID))
                            {
                                applicationparts.Add(applicationPart.GUID, applicationPart);
                            }
                        }

                        assignedPlatformApplications.Add(applicationparts);
                    }
                }
            }

            return assignedPlatformApplications;
        }

        private string GetIdFromVarDesc(object vd)
        {
            string result = null;
            var vardesc = vd as IVDVariableDescription;

            if (vardesc != null)
            {
                foreach (var meta in vardesc.Information.MetaInformations)
                {
                    // The match is ordinal and case-sensitive on "ID". The first matching entry
                    // wins.
                    if (meta.Name.Equals("ID"))
                    {
                        result = meta.Value.ToString();
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Function indicates whether there are applications in the experiment that have no variable description available
        /// </summary>
        /// <returns>bool per indicates whether an application has no variable description</returns>
        public bool HasApplicationWithoutVariableDescription()
        {
            return hasApplicationWithoutVariableDescription;
        }

        private void SerializeApplications(IDSSerializeExt punkSerialize)
        {
            if (punkSerialize != null)
            {
                var sectionName = "applications";
                // OpenSection returns 0 on success. On failure nothing is written, including the
                // section close.
                var status = punkSerialize.OpenSection(ref sectionName);

                if (status == 0)
                {
                    foreach (IExperimentNode item in Root.Children)
                    {
                        // serialize applications too
                        if (item.NodeType.Equals("LoadableApplication"))
                        {
                            var uniqueId = item.UniqueID;
                            var filepath = ApplicationImageHelper.GetExternalFilePath(item);

                            var sectionNameNew = "UniqueIDFilePathPair";
                            // Each loadable application becomes its own UniqueIDFilePathPair
                            // subsection, holding its ID and file path. DeserializeApplications
                            // reads this layout back.
                            punkSerialize.NewSection(sectionNameNew);
                            punkSerialize.WriteData("UniqueID", uniqueId);
                            punkSerialize.WriteData("FilePath", filepath);
                            punkSerialize.CloseSection();
                        }
                    }

                    // This closes the "applications" section. It must pair with the successful
                    // OpenSection above.
                    punkSerialize.CloseSection();
                }
            }
        }

        internal Dictionary<string, string> DeserializeApplications(IDSSerializeExt punkSerialize)
        {
            var applications = new Dictionary<string, string>();

            var sectionname = punkSerialize.SectionName;
            var applicationsSectionName = "applications";
            var status = punkSerialize.OpenSection(ref applicationsSectionName);

            // There are already achived projects with empty sections, so if platform is initialized with these project we have to use the default behavior
            if (status == 0)
            {
                // A null name passed by ref opens the next subsection and receives its name. The
                // loop ends when no further subsection can be opened.
                sectionname = null;
                var subsectionStatus = punkSerialize.OpenSection(ref sectionname);

                while (status == 0 && subsectionStatus == 0)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(sectionname) && sectionname.Equals("UniqueIDFilePathPair"))
                        {
                            var uniqueID = ReadPropertyValue(punkSerialize, "UniqueID");
                            var filepath = ReadPropertyValue(punkSerialize, "FilePath");

                            // A duplicate UniqueID makes Add throw. The finally block still closes
                            // the subsection, but the exception leaves the outer section open.
                            applications.Add(uniqueID, filepath);
                        }
                    }
                    finally
                    {
                        punkSerialize.CloseSection();
                        sectionname = null;
                        subsectionStatus = punkSerialize.OpenSection(ref sectionname);
                    }
                }

                // This closes the "applications" section opened above.
                punkSerialize.CloseSection();
            }

            return applications;
        }



        /// <summary>
        /// This Method is to provide the old DSMF device the inofrmation of the old device
        /// due to that this information is tested by the measurement wizard, even there is one sucessfull connection
        /// </summary>
        internal int InsertDeviceInfo()
        {
            int hresult = 0;
            if (IsSingleSystem)
            {
                // single
                var deviceFacade = SubstituteSingle as _Device;
                if (deviceFacade != null)
                {
                    object vD = deviceFacade.VariableDescription;
                    hresult = deviceFacade.InsertDeviceInfo(ref vD);
                }
                else
                {
                    // Without a _Device substitute, a failure HRESULT is produced from a generic
                    // exception.
                    hresult = Marshal.GetHRForException(new Exception());
                }
            }
            else
            {
                try
                {
                    // multi
                    foreach (_Device device in MemberCollection)
                    {
                        object vD = device.VariableDescription;
                        if (vD != null)
                            hresult = device.InsertDeviceInfo(ref vD);
                        else
                            hresult = Marshal.GetHRForException(new Exception());

                    }
                }
                catch (InvalidCastException exc)
                {
                    hresult = Marshal.GetHRForException(exc);
                }
            }
            return hresult;
        }

        protected ISequenceController getSequenceController()
        {
            return GetFromServiceProvider<ISequenceController>();
        }

        protected bool IsOnline()
        { 
            var sequenceControllerStates = getSequenceController() as ICSCStates;
            // Returns false when no sequence controller is available or it does not expose
            // ICSCStates.
            return sequenceControllerStates != null && sequenceControllerStates.IsOnline;
        }

        protected ICSCContext GetCurrentCSCContext()
        {
            return getSequenceController()?.CurrentContext;
        }

        /// <summary>
        /// This Method return whether the DaqMP thread still running
        /// </summary>
        [Browsable(false)]
        public bool IsMPMeasurementThreadRunning
        {
            get
            {
                bool isMeasurementThreadRunning = false;
                // Returns false when no DAQ system exists or it does not support state transition
                // supervision.
                var ssTransition = DaqSystem as IStateTransitionSupervision;
                if (ssTransition != null)
                {
                    isMeasurementThreadRunning = ssTransition.IsMeasurementThreadRunning;
                }
                return isMeasurementThreadRunning;
            }
        }
        /// <summary>
        /// This Method terminates the zombiefied DaqMP thread 
        /// </summary>
        public void ShutdownZombifiedMPMeasurementThread()
        {
            var ssTransition = DaqSystem as IStateTransitionSupervision;
            if (ssTransition != null)
            {
                ssTransition.ShutdownZombifiedMeasurementThread();
            }
        }

        public IDSNavigatorItem7 GetParentNavigatorItemForVariableDescription(IVariableDescriptionContainer variableDescription)
        {
            IDSNavigatorItem7 ret;
            var variableDescriptionNavigatorItemProvider = PoInternalInterfaces as IVariableDescriptionNavigatorItemProvider;
            if (variableDescriptionNavigatorItemProvider != null)
            {
                ret = variableDescriptionNavigatorItemProvider.GetParentNavigatorItemForVariableDescription(variableDescription);
            }
            else
            {
                // The cast and the feature lookup assume the project experiment support feature is
                // registered. A platform outside an experiment throws InvalidOperationException.
                var projectExperimentHelper = (IProjectExperimentHelper)FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderProjectExperimentSupport);
                if (!projectExperimentHelper.IsPlatformInExperiment(this))
                {
                    throw new System.InvalidOperationException();
                }
                ret = projectExperimentHelper.GetCorrespondingPlatformItem(this, false) as IDSNavigatorItem7;
            }
            return ret;
        }

        protected TriggerCapabilities GetTriggerCapabilities()
        {
            TriggerCapabilities triggerCapabilityState = TriggerCapabilities.TriggerCapabilityDataOnly;
            // Each raster capability maps to the trigger capability of the same name. Any unmapped
            // value throws instead of defaulting.
            switch (RasterCapabilities)
            {
                case RasterCapabilities.NoMeasurementSupport:
                    triggerCapabilityState = TriggerCapabilities.NoMeasurementSupport;
                    break;
                case RasterCapabilities.TriggerCapabilityDataAndTrigger:
                    triggerCapabilityState = TriggerCapabilities.TriggerCapabilityDataAndTrigger;
                    break;
                case RasterCapabilities.TriggerCapabilityDataOnly:
                    triggerCapabilityState = TriggerCapabilities.TriggerCapabilityDataOnly;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return triggerCapabilityState;
        }

        protected void StaInvokerDecoration(Action action)
        {
            // The action runs while holding the tool automation lock. The lock is released even if
            // the action throws.
            using (ReentrancyLock.GetToolautomationLock())
            {
                action.Invoke();
            }
        }

        /// <summary>
        /// Definition of the platform that fits to the current assignment.
        /// </summary>
        [Browsable(false)]
        public virtual object AssignedPlatform
        {
            get
            {
                // determine automation API version
                var psp = FeatureManager.GetFeature(PlatformManagementConstants.ProductSettingsProvider)
                          as IProductSettingsProviderInternal;

                if (psp != null)
                {
                    // When the setting is absent, it defaults to "2.0". A null read result would
                    // make the Equals call below throw.
                    var automationApiVersionAsString =
                        psp.ReadSetting(PlatformManagementSettings.SectionGeneralSettings,
                            PlatformManagementSettings.SettingPlatformAutomationAPIVersion,
                            "2.0", typeof(string))?.ToString();

                    if (automationApiVersionAsString.Equals("2.0"))
                    {
                        return AssignedAutomationFacade;
                    }
                }

                // A missing settings provider and a version other than "2.0" both end in this
                // exception.
                throw new COMException(Resources.IDS_API_VERSION1_NOT_SUPPORTED);
            }
        }

        // implementation of direct access to selected node in variable description tree
        [Browsable(false)]
        public virtual object ActiveVariableDescription
        {
            get
            {
                object result = null;

                var vdi =
                    ServiceAccess.GetService<IVariablesManagement>();
                var vdiAutomation = ServiceAccess.GetService<IVariablesManagementToolAutomationProvider>();

                // The platform is looked up by its experiment name in the active experiment. A
                // missing service or active experiment throws here.
                IVariableDescription vd = vdi.ActiveExperiment.Platforms[this.PoExperimentName].ActiveVariableDescription;

                if (vd != null)
                {
                    result = vdiAutomation.GetActiveVariableDescription(vd);
                }

                return result;
            }
        }

        // implementation of direct reference to selected variable description file
        [Browsable(false)]
        public virtual object Assignment
        {
            get
            {
                return GetAssignmentFacadeInternal();
            }
        }

        /// <summary>
        /// Indicates if the given platform is calibrated online.
        /// </summary>
        /// <remarks>
        /// This returns <see cref="PlatformCalibrationState.Unknown"/> if the platform has not been connected up to now.
        /// </remarks>
        [Browsable(false)]
        public virtual PlatformCalibrationState CalibrationState
        {
            get
            {
                return GetCalibrationState();
            }
        }

        /// <summary>
        /// Indicates, wether a measurement is possible.
        /// </summary>
        /// <returns>true, if a measurement can be started, false otherwise</returns>
        public bool CanStartMeasurement()
        {
            bool canStart = false;

            MeasureState measState = MeasureState.NotMeasurable;
            MeasurementState roMeasState = MeasurementState.Stopped;
            BoolState valid = BoolState.Invalid;
            PlatformCalibrationState calibState = PlatformCalibrationState.Offline;

            this.GetMeasurementState(out measState, out roMeasState);
            this.GetCalibrationState(out valid, out calibState);

            // Starting requires three conditions: the platform is measurable, no measurement is
            // running, and calibration is online.
            if ((MeasureState.Measurable == measState) &&
               (MeasurementState.Running != roMeasState) &&
               (PlatformCalibrationState.Online == calibState))
            {
                canStart = true;
            }

            return canStart;
        }

        /// <summary>
        /// Indicates, wether a measurement can be stopped.
        /// </summary>
        /// <returns>true, if a measurement can be stopped, false otherwise</returns>
        public bool CanStopMeasurement()
        {
            bool canStop = false;
            MeasureState measState = MeasureState.NotMeasurable;
            MeasurementState roMeasState = MeasurementState.Stopped;

            this.GetMeasurementState(out measState, out roMeasState);

            if ((MeasureState.Measurable == measState) && (MeasurementState.Running == roMeasState))
            {
                canStop = true;
            }
            else
            {
                // A device waiting for its stop still counts as stoppable, even when the
                // measurement is not reported as running.
                var devMeasState = GetDeviceMeasurementState();
                if ((int)DeviceMeasurementStateValues.dsDEVICE_STATE_MEAS_WAIT_FOR_STOP == (int)devMeasState)
                {
                    canStop = true;
                }
            }

            return canStop;
        }

        /// <summary>
        /// Indicates, wether a transition between offline and online calibration is possible.<br/>
        /// E.g., offline calibration can only be started, if measurement is stopped.
        /// </summary>
        /// <returns>true, if a online calibration can be started, false otherwise</returns>
        public bool CanStartOnlineCalibration()
        {
            bool canStart = false;

            BoolState valid = BoolState.Invalid;
            PlatformCalibrationState calibState = PlatformCalibrationState.Offline;

            this.GetCalibrationState(out valid, out calibState);

            // A valid offline state is required, and the configured behavior must not demand user
            // interaction.
            if ((BoolState.Valid == valid) &&
               (PlatformCalibrationState.Offline == calibState) &&
               (!userInteractionRequiredForOnlineTransition()))
            {
                canStart = true;
            }

            return canStart;
        }

        private bool userInteractionRequiredForOnlineTransition()
        {
            var result = false;
            // ReSharper disable once  SuspiciousTypeConversion.Global somehow the resharper mockup library doesn't provide this
            var propertyFacade = PoInternalInterfaces as IDeviceProperties;
            if (propertyFacade != null)
            {
                object property = null;
                propertyFacade.GetProperty("PredefinedBehavior", out property);
                // A PredefinedBehavior of 0 means the transition needs user interaction. A non-int
                // or null property throws on unboxing.
                result = (int)property == 0;
            }

            return result;
        }

        /// <summary>
        /// Indicates, wether a transition between online and offline calibration is possible.<br/>
        /// E.g., offline calibration can only be started, if measurement is stopped.
        /// </summary>
        /// <returns>true, if a online calibration can be stopped, false otherwise</returns>
        public bool CanStopOnlineCalibration()
        {
            bool canStop = false;
            MeasureState measState = MeasureState.NotMeasurable;
            MeasurementState roMeasState = MeasurementState.Stopped;
            BoolState valid = BoolState.Invalid;
            PlatformCalibrationState calibState = PlatformCalibrationState.Offline;

            this.GetCalibrationState(out valid, out calibState);
            this.GetMeasurementState(out measState, out roMeasState);

            // Going offline is blocked while a measurement is running.
            if ((BoolState.Valid == valid) &&
               (PlatformCalibrationState.Online == calibState) &&
               (MeasurementState.Running != roMeasState))
            {
                canStop = true;
            }

            return canStop;
        }

        // specifically for automation 2.0 interfaces
        [Browsable(false)]
        public Capabilities Capabilities
        {
            get
            {
                // Only connect and measure are reported, never calibration.
                return Capabilities.CapConnect | Capabilities.CapMeasure;
            }
        }

        // automation 2.0: implementation of the method Connect()
        public void Connect()
        {
            using (var context = MessageWrapper.CreateContext(new InfoApplyingPlatformAssignment()))
            {
                // can only proceed, if platform is enabled, if not notify user
                if (!PlatformEnabled())
                {
                    throw new COMException(
                        string.Format(CommonResources.IDS_EXCEPTION_PLATFORM_DISABLED, this.PoDisplayName));
                }

                // implement the same behavior as done in .NET 4.0 plug-in!
                if (!ApplyAssignment())
                {
                    // retrieve any error notification from message wrapper
                    var messageFromContext = context.ContextMessage;

                    // A specific error collected in the message context is preferred. The generic
                    // connect failure message is used only when none was recorded.
                    string errorMessage = TLSMessageWrapper.GetError(messageFromContext);
                    if (errorMessage != null)
                    {
                        throw new COMException(errorMessage);
                    }
                    throw new COMException(
                        string.Format(CommonResources.IDS_EXCEPTION_CONNECT_FAILED, this.PoDisplayName));
                }
            }
        }
        #endregion
    }
}
