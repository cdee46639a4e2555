/*
 * Adapts a device extension to the automation interface and reads its settings back from an older
 * experiment format. The public commands first check that the device is assigned, enabled or in
 * the right measurement or calibration state, and throw a COMException otherwise. Start and stop
 * requests go through an optional "OnlineCalibrationProvider" feature and then confirm the
 * resulting state. DeserializeOldExperiment walks the serializer's sections in a fixed order:
 * Properties, memory segment, variable memory segment, then factory. Property values go to the
 * experiment facade, assignment info or general settings, and each device child becomes a
 * substitute added to MemberCollection.
 */
using torneTec.ControlDesk.Devices;
using torneTec.ControlDesk.Devices.VariableDescription;
using torneTec.ControlDesk.Infrastructure.ServiceProvider;
using torneTec.ControlDesk.VariablesManagementInterfaces;
using torneTec.PlatformObjects;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.ControlDeskPlatform;
using torneTec.PlatformManagement.Foundation.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace torneTec.PlatformAdapterObjects
{
    #region Public Usings
    using ControlDeskSequenceController.Interfaces;
    using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
    using torneTec.Common.Serialization;
    using torneTec.Common.Types.Utilities;
    using torneTec.Common.VariableFramework.VariableDescriptionModel;
    using torneTec.Common.Wizard;
    using torneTec.ControlDesk.DataLogging;
    using torneTec.ControlDesk.Devices.NavigatorItem;
    using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
    using torneTec.InterfaceDefinitions.PlatformManagement;
    using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
    using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
    using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
    using torneTec.PlatformAdapterObjects.Interfaces;
    using torneTec.PlatformManagement.Automation;
    using torneTec.PlatformManagement.PlatformObjects;
    #endregion

    /// <summary>
    /// Base class for Device Extension in Extension NG.
    /// </summary>
    public abstract partial class ExtensionNGBase : ControlDeskPlatform
    {
        #region
        
        /// <summary>
        /// Disconnect the platform.
        /// </summary>
        public void Disconnect()
        {
            // With no assigned platform the call does nothing and raises no error.
            if (AssignedPlatformInternal != null)
            {
                // Disconnecting is refused while calibration or measurement is in any state other
                // than idle; both must be idle.
                if (this.CalibrationState != PlatformCalibrationState.pmCalStateIdle || this.GetMeasurementState() != MeasurementState.pmMeasStateIdle)
                {
                    throw new COMException(CommonResources.IDS_EXCEPTION_NO_DISCONNECT_WHILE_ONLINE);
                }

                // The assignment is cleared before PrepareAutomationAssignment runs, so that
                // method reads the connection state as it is once the assignment is removed.
                SetAssignedPlatform(null);
                PrepareAutomationAssignment();
            }
        }
        #endregion

        #region ICCPPlatformProperty members
        ///<summary>
        /// Indicates whether device is assignable, and thus supports hardware device selection.
        /// Not currently used by platform.
        /// </summary>
        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get
            {
                // Only two values can come out of this getter: DeviceUsed when a platform is
                // assigned, otherwise Idle.
                var connectionState = ConnectionState.Idle;

                if (AssignedPlatformInternal != null)
                {
                    connectionState = ConnectionState.DeviceUsed;
                }

                return connectionState;
            }
        }

        [Browsable(false)]
        public virtual string UniqueName
        {
            get
            {
                // A null or empty PoName counts as disconnected, so reading the name then throws
                // instead of returning an empty string.
                if (string.IsNullOrEmpty(this.PoName))
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED);
                }

                return this.PoName;
            }
        }

        [Browsable(false)]
        public IPmIOPlatforms IOPlatforms
        {
            get
            {
                // Each read builds a new facade over the IOPlatforms of the assigned automation
                // facade, so callers should not rely on getting the same instance. The cast throws
                // InvalidCastException if that facade is of another type.
                if (AssignedPlatformInternal != null)
                {
                    return new IOPlatformsFacade(((BasePlatformNGAutomation)AssignedAutomationFacade).IOPlatforms);
                }
                throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED);
            }
        }

        /// <summary>
        /// Each read wraps the current MemberCollection and FeatureManager in a new facade, so
        /// changes to the collection are visible through it.
        /// </summary>
        [Browsable(false)]
        public IPmPlatforms Platforms => new SubstituteCollectionAutomationFacade(MemberCollection, FeatureManager);

        [Browsable(false)]
        public bool IsAssignable
        {
            get
            {
                // This property is not supported here and always throws on read.
                throw new COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
            }
        }
        #endregion

        #region ICCPPlatform members
        
        /// <summary>
        /// Load executable.
        /// </summary>
        public void LoadRealtimeApplication(string applicationFullPath)
        {
            // Loading needs an assigned platform; the work is passed to the assigned automation
            // facade, which must be a BasePlatformNGAutomation or the cast throws.
            if (AssignedPlatformInternal != null)
            {
                ((BasePlatformNGAutomation)AssignedAutomationFacade).LoadRealtimeApplication(applicationFullPath);
            }
            else
            {
                throw new COMException(CommonResources.IDS_EXCEPT_METHOD_NOT_AVAILABLE_DEVICE_DISCONNECTED);
            }
        }

        /// <summary>
        /// Gets the measurement state.
        /// </summary>
        [Browsable(false)]
        public MeasurementState MeasurementState
        {
            get
            {
                // Delegates to GetMeasurementState, the same state Disconnect checks.
                return GetMeasurementState();
            }
        }

        /// <summary>
        /// Gets the name of the device extension.
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get
            {
                return this.PoDisplayName;
            }
        }

        /// <summary>
        /// The extension display name.
        /// </summary>
        [Browsable(false)]
        public virtual string DisplayName
        {
            get
            {
                var text = string.Empty;
                // With no Root node the display name is the empty string, not null.
                if (this.Root != null)
                {
                    text = this.Root.NodeDisplayText;
                }

                return text;
            }
        }

        [Browsable(false)]
        public PlatformProposedCalibrationState ProposedCalibrationState
        {
            get
            {
                // The raw numeric platform state is cast straight to the enum; it is not
                // range-checked.
                return (PlatformProposedCalibrationState)this.GetPlatformState(PlatformStates.PS_ProposedCalibration);
            }
        }

        /// <summary>
        /// Start measurement.
        /// </summary>
        public void StartMeasurement()
        {
            // The enabled check comes first, so a disabled platform reports the disabled message
            // even if it is also disconnected.
            if (!this.PlatformEnabled())
            {
                throw new COMException(string.Format(CommonResources.IDS_EXCEPTION_PLATFORM_DISABLED, this.PoDisplayName));
            }
            else
            {
                this.CheckDeviceStateConnectedForMethod();
                // If CanStartMeasurement refuses, nothing is sent to the provider and the
                // transition error is thrown.
                if (this.CanStartMeasurement())
                {
                    // The provider feature is optional; without it the method still runs the state
                    // check below.
                    var onlineCalibration = this.FeatureManager.GetFeature("OnlineCalibrationProvider") as IOnlineCalibrationProvider;
                    if (onlineCalibration != null)
                    {
                        onlineCalibration.StartMeasurement(this);
                    }

                    // Success is judged by the state afterwards, not by the provider call: for
                    // example, with no provider and the state still idle, the call throws although
                    // nothing else failed.
                    if (this.GetMeasurementState() != MeasurementState.pmMeasStateRaster)
                    {
                        throw new COMException(CommonResources.IDS_STATE_TRANSITION_PROHIBITED);
                    }
                }
                else
                {
                    throw new COMException(CommonResources.IDS_STATE_TRANSITION_PROHIBITED);
                }
            }
        }

        /// <summary>
        /// Start online calibration.
        /// </summary>
        public void StartOnlineCalibration()
        {
            if (!this.PlatformEnabled())
            {
                throw new COMException(string.Format(CommonResources.IDS_EXCEPTION_PLATFORM_DISABLED, this.PoDisplayName));
            }
            else
            {
                // Same guard order as StartMeasurement: enabled check first, then connection
                // check, then the permission check.
                this.CheckDeviceStateConnectedForMethod();
                if (this.CanStartOnlineCalibration())
                {
                    var onlineCalibration = this.FeatureManager.GetFeature("OnlineCalibrationProvider") as IOnlineCalibrationProvider;

                    if (onlineCalibration != null)
                    {
                        onlineCalibration.StartOnlineCalibration(this);
                    }

                    // Only the platform calibration state is used here; the tool state from the
                    // sequence controller is discarded.
                    this.GetCalibrationState(out var _, out PlatformCalibrationState platformState);
                    // The transition counts as done only if the platform reports the online
                    // calibration state after the provider call.
                    if (platformState != PlatformCalibrationState.pmCalStateOnline)
                    {
                        throw new COMException(CommonResources.IDS_STATE_TRANSITION_PROHIBITED);
                    }
                }
                else
                {
                    // A refused transition is reported in two ways: a prompt message when user
                    // interaction is required, otherwise the plain transition error.
                    if (this.userInteractionRequiredForOnlineTransition())
                    {
                        throw new COMException(CommonResources.IDS_PROMPT_USER);
                    }
                    else
                    {
                        throw new COMException(CommonResources.IDS_STATE_TRANSITION_PROHIBITED);
                    }
                }
            }
        }

        /// <summary>
        /// Stop measurement.
        /// </summary>
        public void StopMeasurement()
        {
            // Unlike the start commands, stopping does not check whether the platform is enabled.
            this.CheckDeviceStateConnectedForMethod();
            if (this.CanStopMeasurement())
            {
                // No state is verified after stopping; with no provider feature present the call
                // returns without changing anything.
                var onlineCalibration = this.FeatureManager.GetFeature("OnlineCalibrationProvider") as IOnlineCalibrationProvider;

                if (onlineCalibration != null)
                {
                    onlineCalibration.StopMeasurement(this);
                }

            }
            else
            {
                throw new COMException(CommonResources.IDS_STATE_TRANSITION_PROHIBITED);
            }
        }

        /// <summary>
        /// Stop online calibration.
        /// </summary>
        public void StopOnlineCalibration()
        {
            this.CheckDeviceStateConnectedForMethod();
            // As with StopMeasurement, the resulting calibration state is not checked after the
            // provider call.
            if (this.CanStopOnlineCalibration())
            {
                var onlineCalibration = this.FeatureManager.GetFeature("OnlineCalibrationProvider") as IOnlineCalibrationProvider;

                if (onlineCalibration != null)
                {
                    onlineCalibration.StopOnlineCalibration(this);
                }
            }
            else
            {
                throw new COMException(CommonResources.IDS_STATE_TRANSITION_PROHIBITED);
            }
        }

        /// <summary>
        /// Hides the base member named Type; the value is ProvidedPlatformType cast to
        /// PlatformType.
        /// </summary>
        [Browsable(false)]
        public new PlatformType Type
		{
			get
			{
				return (PlatformType)this.ProvidedPlatformType;
			}
		}

        #endregion
        [Browsable(false)]
        public virtual object VariableDescriptions
        {
            get
            {
                // Both services are looked up on every read.
                IVariablesManagement manag = ServiceAccess.GetService<IVariablesManagement>();
                IVariablesManagementToolAutomationProvider varManagementToolApi = ServiceAccess.GetService<IVariablesManagementToolAutomationProvider>();
                // The platform is found in the active experiment by PoExperimentName, so the
                // result depends on which experiment is active.
                var platform = manag.ActiveExperiment.Platforms[PoExperimentName];
                return varManagementToolApi.GetVariableDescriptions(platform);
            }
        }

        /// <summary>
        /// Creates the assignment facade lazily on first use; later calls return the same object.
        /// </summary>
        protected object GetAssignmentFacadeInternal()
        {
            if (assignmentFacade == null)
            {
                CreateAssignmentFacade();
            }

            return assignmentFacade;
        }

        /// <summary>
        /// Gets the calibration state.
        /// </summary>
        /// <param name="toolState">State of the tool.</param>
        /// <param name="platformState">State of the platform.</param>
        private void GetCalibrationState(out BoolState toolState, out PlatformCalibrationState platformState)
        {
            // The out values are set to the off and idle defaults first, so both are assigned even
            // when no sequence controller implementing ICSCStates is available.
            toolState = BoolState.pmBoolStateOff;
            platformState = PlatformCalibrationState.pmCalStateIdle;

            // Only a sequence controller that also implements ICSCStates can set the tool state;
            // any other result leaves it off.
            if (ServiceProviderAccess.GetType<ISequenceController>() is ICSCStates csc)
            {
                toolState = csc.IsOnline ? BoolState.pmBoolStateOn : BoolState.pmBoolStateOff;
            }

            // The platform state is read from the platform whatever happened with the tool state.
            platformState = (PlatformCalibrationState)GetPlatformState(PlatformStates.pmStateCal);
        }

        /// <summary>
        /// Works the same way as GetCalibrationState: tool state from the sequence controller's
        /// IsMeasuring flag, platform state from the measure state slot.
        /// </summary>
        private void GetMeasurementState(out MeasureState toolState, out MeasurementState platformState)
        {
            toolState = MeasureState.pmMeasStateIdle;
            platformState = MeasurementState.pmMeasStateIdle;

            if (ServiceProviderAccess.GetType<ISequenceController>() is ICSCStates csc)
            {
                // The tool state has only two outcomes here, raster while measuring and idle
                // otherwise.
                toolState = csc.IsMeasuring ? MeasureState.pmMeasStateRaster : MeasureState.pmMeasStateIdle;
            }

            platformState = (MeasurementState)GetPlatformState(PlatformStates.pmStateMeasure);
        }

        private void PrepareAutomationAssignment()
        {
            // The numeric connection state is cast to ConnectionState before it is compared with
            // Idle.
            var state = (ConnectionState)GetPlatformState(PlatformStates.pmStateConnection);

            // The serializer is created only once; after the first time, a non-null
            // configSerializer keeps later disconnects from serializing again.
            if (ConnectionState.Idle.Equals(state) && this.HasSeeker && (this.configSerializer == null))
            {
                this.configSerializer = new SimplePlatformConfigurationSerializer();
                // Serializes the extension's current configuration right after the serializer is
                // created.
                this.configSerializer.Serialize(this);
            }
        }

        #region Serialize and Deserialize the device extension.

        /// <summary>
        /// Returns true once all four sections are processed, and false with no side effects when
        /// the argument is null or does not implement IDSSerializeExt. Each section is opened by
        /// name, worked on, and closed in a finally block only if it was opened, so the
        /// serializer's nesting stays balanced even when reading a section throws.
        /// </summary>
        private bool DeserializeOldExperiment(object stream)
        {
            var deserialized = false;

            if (stream != null && stream is IDSSerializeExt serializer)
            {
                #region Properties section
                // Tracks whether the Properties section was opened, so the outer finally closes it
                // only in that case.
                var propertiesOpened = false;
                try
                {
                    string sectionName = serializer.SectionName;
                    sectionName = SerializeSectionProperties;
                    // OpenSection reports success with 0; any other result skips the whole
                    // Properties block.
                    var openSection = propertiesOpened = serializer.OpenSection(ref sectionName) == 0;

                    if (openSection)
                    {
                        // A null name asks OpenSection for the next child section; the child's
                        // name comes back through the ref argument.
                        sectionName = null;

                        openSection = serializer.OpenSection(ref sectionName) == 0;
                        // Each child of Properties holds one property, and the loop ends at the
                        // first OpenSection call that does not return 0.
                        while (openSection)
                        {
                            try
                            {
                                if (!string.IsNullOrEmpty(sectionName))
                                {
                                    // Called for every child before the name is dispatched; the
                                    // handlers below take their value from the sPropertyValue
                                    // field, not from a parameter.
                                    DeserializeOldProperties(serializer);

                                    var deserializeProp = true;

                                    // Any name containing "Assignment" is sent to the assignment
                                    // handler and skips the generic property handler.
                                    if (sectionName.Contains("Assignment"))
                                    {
                                        DeserializeOldAssignment(sectionName);
                                        deserializeProp = false;
                                    }
                                    
                                    // These five names are general settings rather than experiment
                                    // properties, so they skip the generic handler too.
                                    if (sectionName.Equals("PredefinedBehavior")

                                      || sectionName.Equals("StartingApplicationAfterLoad")

                                      || sectionName.Equals("EnforceStartingRealtimeApplication")

                                      || sectionName.Equals("EnableTopologyCheck")

                                      || sectionName.Equals("EnforceStartingSimulation"))
                                    {
                                        DeserializeOldGeneralSettings(sectionName, sPropertyValue);
                                        deserializeProp = false;
                                    }

                                    // Only names that matched neither group reach
                                    // DeserializeOldProp, which ignores names it does not know.
                                    if (deserializeProp)
                                    {
                                        DeserializeOldProp(sectionName, sPropertyValue);
                                    }
                                }
                            }
                            finally
                            {
                                // The child is closed and the next one opened in finally, so an
                                // exception while handling a child still closes it before it
                                // leaves the loop.
                                serializer.CloseSection();

                                sectionName = null;
                                openSection = serializer.OpenSection(ref sectionName) == 0;
                            }
                        }
                    }
                }
                finally
                {
                    // Closes the Properties section where it was opened.
                    if (propertiesOpened)
                    {
                        serializer.CloseSection();
                    }
                }
                #endregion
                #region memory segment section
                {
                    // The memory segment section is opened and closed here; no data is read from
                    // it.
                    var sectionOpened = false;

                    try
                    {
                        string sectionName = serializer.SectionName;
                        sectionName = SerializeSectionDeviceMemSeg;
                        sectionOpened = serializer.OpenSection(ref sectionName) == 0;
                    }
                    finally
                    {
                        if (sectionOpened)
                        {
                            serializer.CloseSection();
                        }
                    }
                }
                #endregion
                #region variable (variables in an extra memory segment) section
                {
                    var sectionOpened = false;

                    try
                    {
                        string sectionName = serializer.SectionName;
                        sectionName = SerializeSectionParamOutMemSeg;
                        // For the variable memory segment section, DeserializeOldParam is called
                        // only when the section opens and reports a non-empty name.
                        sectionOpened = serializer.OpenSection(ref sectionName) == 0;

                        if (sectionOpened)
                        {
                            if (!string.IsNullOrEmpty(sectionName))
                            {
                                DeserializeOldParam(serializer);
                            }
                        }
                    }
                    finally
                    {
                        if (sectionOpened)
                        {
                            serializer.CloseSection();
                        }
                    }
                }

                #endregion
                #region factory section
                {
                    var sectionOpened = false;

                    try
                    {
                        string sectionName = serializer.SectionName;
                        sectionName = SerializeSectionFactory;
                        // The factory section holds one child per device; each valid device child
                        // becomes a substitute object.
                        sectionOpened = serializer.OpenSection(ref sectionName) == 0;

                        if (sectionOpened)
                        {
                            sectionName = null;

                            var nextSectionOpened = serializer.OpenSection(ref sectionName) == 0;

                            // Substitutes are collected here and added to MemberCollection in one
                            // call after the loop, so an exception inside the loop adds none of
                            // them.
                            var substitutes = new List<PlatformBaseSubstitute>();

                            while (nextSectionOpened)
                            {
                                try
                                {
                                    // Only children named like the device section are handled,
                                    // compared case-insensitively; other children are closed and
                                    // skipped.
                                    if (sectionName.Equals(SerializeSectionDevice, System.StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        var name = SerializeDeviceName;
                                        serializer.ReadData(ref name, out var rti_name);

                                        name = SerializeDeviceType;
                                        serializer.ReadData(ref name, out var rtd_type);

                                        name = SerializeDisplayName;
                                        serializer.ReadData(ref name, out var rtd_display);

                                        // The display name falls back to the device name when it
                                        // is missing; for example, name "Dev1" with no display
                                        // entry uses "Dev1" for both.
                                        if (rtd_display == null)
                                        {
                                            rtd_display = rti_name;
                                        }

                                        if (rti_name != null && rtd_type != null && rtd_display != null)
                                        {
                                            var stringName = rti_name as string;
                                            var stringDisplay = rtd_display as string;
                                            // The device type must parse as an int, for example
                                            // "12" gives 12; text such as "x" drops the device
                                            // silently.
                                            if (int.TryParse(rtd_type as string, out int devType))
                                            {
                                                // Both the name and the display text must be
                                                // non-empty strings; a value that is not a string
                                                // becomes null through the as-casts and the device
                                                // is skipped.
                                                if (stringName is not null and not "" && stringDisplay is not null and not "")
                                                {
                                                    PlatformBaseSubstitute substitute = null;

                                                    //Create a platform substitue object based on the type defined in SerializeDeviceType ($DeviceType)
                                                    SetSubstituteTypeByDeviceTypeEnum((DeviceTypes)devType);
                                                    // SubstituteType is whatever
                                                    // SetSubstituteTypeByDeviceTypeEnum left it as; the
                                                    // base version does not change it.
                                                    substitute = SubstituteFactory.CreatePlatformSubstitute(SubstituteType, this, stringName, stringDisplay, true);
                                                    SetMpProperty(substitute, true);

                                                    // The substitute reads its own data while its device
                                                    // child section is still open.
                                                    substitute.DeserializeOldExperiment(serializer);

                                                    substitutes.Add(substitute);
                                                }
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    // Closes the device child and moves to the next one, whether
                                    // or not a substitute was created.
                                    serializer.CloseSection();

                                    sectionName = null;
                                    nextSectionOpened = serializer.OpenSection(ref sectionName) == 0;
                                }
                            }
                            
                            // The second argument is true here, the same flag passed when each
                            // substitute was created.
                            MemberCollection.Add(substitutes, true);
                        }
                    }
                    finally
                    {
                        if (sectionOpened)
                        {
                            serializer.CloseSection();
                        }
                    }
                }

                #endregion
                deserialized = true;
            }
            return deserialized;
        }

        /// <summary>
        /// The base version does nothing, so SubstituteType keeps its previous value unless a
        /// derived class overrides this method to map the device type.
        /// </summary>
        protected virtual void SetSubstituteTypeByDeviceTypeEnum(DeviceTypes deviceTypes)
        {
        }

        /// <summary>
        /// Maps one old property name and its text value onto the experiment facade; nothing is
        /// stored while the facade is null. For enum properties a default is written first and then
        /// replaced if the text parses, while plain int and bool properties are left untouched when
        /// parsing fails. A non-string value makes the (string) casts throw, and a null value just
        /// fails TryParse.
        /// </summary>
        protected virtual void DeserializeOldProp(string sectionProperty, object value)
        {
            var intValue = 0;
            if (ExperimentFacadeInternal is not null)
            {
                switch (sectionProperty)
                {
                case "AutomaticReconnectBehaviour":

                    // Example: the value "abc" leaves the default Auto in place, while "1"
                    // replaces it with the enum value cast from 1.
                    ExperimentFacadeInternal.SetProperty("AutomaticReconnectBehaviour", OnlineCalibrationBehavior.Auto);
                    if(int.TryParse((string)value, out intValue)) ExperimentFacadeInternal.SetProperty("AutomaticReconnectBehaviour", (OnlineCalibrationBehavior)intValue);
                    break;

                case "AutomaticReconnectConcept":

                    ExperimentFacadeInternal.SetProperty("AutomaticReconnectConcept", default(DeviceAutomaticReconnectConcept));
                    if (int.TryParse((string)value, out intValue)) ExperimentFacadeInternal.SetProperty("AutomaticReconnectConcept", (DeviceAutomaticReconnectConcept)intValue);
                    break;

                case SerializeDeviceName:

                    // The device name is passed through as the raw value, with no parsing.
                    ExperimentFacadeInternal.SetProperty(SerializeDeviceName, value);
                    break;

                case "DeviceTypeValue":

                    if (int.TryParse((string)value, out intValue)) ExperimentFacadeInternal.SetProperty("DeviceTypeValue", intValue);
                    break;

                case SerializeDeviceType:

                    if (int.TryParse((string)value, out intValue)) ExperimentFacadeInternal.SetProperty(SerializeDeviceType, intValue);
                    break;

                case "HexFile":

                    ExperimentFacadeInternal.SetProperty("HexFile", value);
                    break;

                case "LegacyVariableDescription":

                    // The old name is stored under the new property name "VariableDescription".
                    ExperimentFacadeInternal.SetProperty("VariableDescription", value);
                    break;

                case "SynchronisationTyp":

                    if (int.TryParse((string)value, out intValue)) ExperimentFacadeInternal.SetProperty("SynchronisationTyp", intValue);
                    break;

                case "BLOBKey":

                    ExperimentFacadeInternal.SetProperty("BLOBKey", value);
                    break;

                case "NetworkClient":

                    ExperimentFacadeInternal.SetProperty("NetworkClient", value);
                    break;

                case "QuickStartEnabled":

                    ExperimentFacadeInternal.SetProperty("QuickStartEnabled", value);
                    break;

                case "CrossReadEnabled":

                    ExperimentFacadeInternal.SetProperty("CrossReadEnabled", value);
                    break;

                case "DeviceApplicationConcept":

                    // As with the other enum properties, the default is written first so that an
                    // unparsable value still leaves a defined setting.
                    ExperimentFacadeInternal.SetProperty("DeviceApplicationConcept", DeviceCalibrationConcepts.DvcApplicationOptions);
                    if (int.TryParse((string)value, out intValue)) ExperimentFacadeInternal.SetProperty("DeviceApplicationConcept", (DeviceCalibrationConcepts)intValue);
                    break;

                case "DeviceConfigurationVersion":

                    if (int.TryParse((string)value, out intValue)) ExperimentFacadeInternal.SetProperty("DeviceConfigurationVersion", intValue);
                    break;

                case "EPKImage":

                    ExperimentFacadeInternal.SetProperty("EPKImage", value);
                    break;

                case "EPKA2L":

                    ExperimentFacadeInternal.SetProperty("EPKA2L", value);
                    break;

                case "EPKCheckResult":

                    ExperimentFacadeInternal.SetProperty("EPKCheckResult", value);
                    break;

                case "NumberOfVariableDescriptions":

                    if (int.TryParse((string)value, out intValue)) ExperimentFacadeInternal.SetProperty("NumberOfVariableDescriptions", intValue);
                    break;

                case "DeviceExperimentVersion":

                    ExperimentFacadeInternal.SetProperty("DeviceExperimentVersion", DSTEnumDeviceExperimentVersion.DS_DEVICE_EXP_VER_2_0);
                    if (int.TryParse((string)value, out intValue)) ExperimentFacadeInternal.SetProperty("DeviceExperimentVersion", (DSTEnumDeviceExperimentVersion)intValue);
                    break;

                case "DeviceDefaultResourceName":

                    ExperimentFacadeInternal.SetProperty("DeviceDefaultResourceName", value);
                    break;

                case "CreateNewMemorySegments":

                    // Flags are stored as bools from the integer text: "0" gives false, and any
                    // other number, such as "2" or "-1", gives true.
                    if (int.TryParse((string)value, out intValue)) ExperimentFacadeInternal.SetProperty("CreateNewMemorySegments", intValue != 0);
                    break;

                case "ReplacedVariableDescription":

                    ExperimentFacadeInternal.SetProperty("ReplacedVariableDescription", value);
                    break;

                case "EnableVerificationMsg":

                    if (int.TryParse((string)value, out intValue)) ExperimentFacadeInternal.SetProperty("EnableVerificationMsg", intValue != 0);
                    break;

                case SerializeSectionParamOutMemSeg:

                    // The section-name constant also serves as a property name here and is stored
                    // as a bool flag.
                    if (int.TryParse((string)value, out intValue)) ExperimentFacadeInternal.SetProperty(SerializeSectionParamOutMemSeg, intValue != 0);
                    break;

                case "EnableSecondCRC":

                    if (int.TryParse((string)value, out intValue)) ExperimentFacadeInternal.SetProperty("EnableSecondCRC", intValue != 0);
                    break;

                case "EnableVariableObserver":

                    if (int.TryParse((string)value, out intValue)) ExperimentFacadeInternal.SetProperty("EnableVariableObserver", intValue != 0);
                    break;

                case "ObserveMeasurementsOnline":

                    if (int.TryParse((string)value, out intValue)) ExperimentFacadeInternal.SetProperty("ObserveMeasurementsOnline", intValue != 0);
                    break;

                case "DeviceFileFilter":

                    ExperimentFacadeInternal.SetProperty("DeviceFileFilter", value);
                    break;                        

                // Property names not listed here are ignored without error.
                default:
                    break;
                }
            }
        }

        private void DeserializeOldGeneralSettings(string section, string sValue)
        {
            // Forwards the setting name and its text value to the general settings object.
            GeneralSettingsInternal.DeserializeGeneralSettings(section, sValue);
        }

        private void DeserializeOldAssignment(string section)
        {
            int intValue = 0;

            // The assignment facade is created on demand, since the properties may be read before
            // anything else has created it.
            if (assignmentFacade is null)
            {
                CreateAssignmentFacade();
            }

            switch (section)
            {
                case "AssignmentMode":

                    // intValue is still 0 here, so the mode first falls back to the enum value 0
                    // and is replaced only when sPropertyValue parses.
                    assignmentFacade.AssignmentInfo.Mode = (PfmAssignmentMode)intValue;
                    if (int.TryParse(sPropertyValue, out intValue)) assignmentFacade.AssignmentInfo.Mode = (PfmAssignmentMode)intValue;
                    break;

                case "AssignmentPortAddress":

                    // The port address falls back to 768 when the stored text is not an integer.
                    assignmentFacade.AssignmentInfo.PortAddress = 768;
                    if (int.TryParse(sPropertyValue, out intValue)) assignmentFacade.AssignmentInfo.PortAddress = intValue;
                    break;

                case "AssignmentSerialNumber":

                    // The string fields are copied as they are, including null or empty values.
                    assignmentFacade.AssignmentInfo.SerialNumber = sPropertyValue;
                    break;

                case "AssignmentInterfaceConnection":

                    // The connection type falls back to the enum value 0 and stays there when the
                    // text does not parse.
                    assignmentFacade.AssignmentInfo.ConnectionType = (PfmInterfaceConnectionType)intValue;
					if (int.TryParse(sPropertyValue, out intValue))
					{
						// For the two platform types checked here, a parsable value is replaced by
						// USB; the stored number is used only for other platform types.
						if (this.PlatformType == PfmPlatformType.pmXilinx_MicroLabBox || this.PlatformType == PfmPlatformType.pmXilinx_SCALEXIO)
						{
							assignmentFacade.AssignmentInfo.ConnectionType = PfmInterfaceConnectionType.pmConnUSB;
						}
						else
						{
							assignmentFacade.AssignmentInfo.ConnectionType = (PfmInterfaceConnectionType)intValue;
						}
					}
                    break;

                case "AssignmentBoardName":

                    assignmentFacade.AssignmentInfo.BoardName = sPropertyValue;
                    break;

                case "AssignmentAliasName":

                    assignmentFacade.AssignmentInfo.AliasName = sPropertyValue;
                    break;

                case "AssignmentMACAddress":

                    assignmentFacade.AssignmentInfo.MACAddress = sPropertyValue;
                    break;

                // Assignment names not listed, such as any other name containing "Assignment", are
                // ignored.
                default:
                    break;
            }
        }

        private void DeserializeOldParam(object stream)
        {
        }
#endregion
    }

}
