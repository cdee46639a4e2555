/*
 * Applies, clears and queries the variable description of a platform that is either a single
 * system served by one substitute or a multi-system whose members are substitutes in
 * MemberCollection. PutVariableDescription is the hub. It tears down state tied to the old
 * description and stores the new container and legacy wrapper. It then picks single or multi mode
 * from the wrapper's type and creates or reuses substitutes. After that it rebuilds the DAQ
 * system, sets the measurement service and notifies listeners. IsSingleSystem drives many other
 * members: the state queries read from SubstituteSingle in single mode and from the experiment
 * facade or first member otherwise.
 */
namespace torneTec.PlatformAdapterObjects
{
    using torneTec.Common.BasicVarDesc;
    using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
    using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
    using torneTec.Common.MessageHandler.MessageWrapper;
    using torneTec.Common.Serialization;
    using torneTec.Common.Wizard;
    using torneTec.ControlDesk.DataLogging;
    using torneTec.ControlDeskSequenceController.Enums;
    using torneTec.ControlDeskSequenceController.Interfaces;
    using torneTec.DAQServices;
    using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
    using torneTec.InterfaceDefinitions.DeviceInterfaces;
    using torneTec.InterfaceDefinitions.PlatformManagement;
    using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
    using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
    using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
    using torneTec.PlatformAdapterObjects.Interfaces;
    using torneTec.PlatformAdapterObjects.Messages;
    using torneTec.PlatformManagement.Automation;
    using torneTec.PlatformManagement.PlatformObjects;
    using torneTec.PlatformObjects.ControlDeskPlatform;
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Linq;
    using torneTec.Common.VariableFramework.VariableDescriptionModel;
    using torneTec.ControlDesk.Devices.Raster;
    using torneTec.ControlDesk.Devices.NavigatorItem;
    using torneTec.ControlDesk.Devices.VariableDescription;

    /// <summary>
    /// Encapsulates managing of the ExtensionBase components on the substitute side
    /// </summary>
    public abstract partial class ExtensionNGBase 
        : ControlDeskPlatform, 
#pragma warning disable 618
        ISupportingVariableDescription,
#pragma warning restore 618
        ISupportingSdfVariableDescription,
        IVariableDescriptionNavigatorItemProvider,
        IExperimentTree,
        IMultiprocessorPlatform,
        IExtensionInformation,
        IPlatformCalibration,
        IPrepareCalibrationMeasurement,
        IResumeCalibrationMeasurement,
        ICalibrationEvents,
        INotifyPropertyChanged,
        IRasterServiceProvider,
        IRTPEvents,
        IPlatformInformation,
        IMeasurementEvents,
        IPlatformObject,
        IEnablePlatformProperty,
        IPlatformGroup,
        IContextMenuCallback,
        IConnectionEvents,
        IWizardCaptionStringProvider,
        IDataLoggingConfiguration,
        IPlatformAssignment2,
        IExtensionSubstituteAccess,
        IPlatformSyncGroupMember,
        IPlatformApplicationImageAccess,
        IPlatformAssignment
    {

        /// <summary>
        /// Reads the value stored under the SerializeDeviceName key. The as-cast replaces the out
        /// value, so the result is null when the stream yields something other than a string.
        /// </summary>
        private string ReadPlatformName(IDSSerializeExt stream)
        {
            object objName = string.Empty;
            string sName = SerializeDeviceName;
            stream.ReadData(ref sName, out objName);

            return objName as string;
        }

        /// <summary>
        /// Same pattern as ReadPlatformName, keyed by SerializeDeviceType instead.
        /// </summary>
        private string ReadPlatformType(IDSSerializeExt stream)
        {
            object objName = string.Empty;
            string sName = SerializeDeviceType;
            stream.ReadData(ref sName, out objName);

            return objName as string;
        }

        /// <summary>
        /// Overrides the base class's sub-module number with the fixed value 1802.
        /// </summary>
        protected override int GetSubModuleNumber()
        {
            return 1802;
        }

        /// <summary>
        /// Is not supported for Experiment (is used for multiprocessor platforms
        /// </summary>
        public override IPlatformTree PlatformTree => null;

        // Description of the platform the object is belonging to
        public sealed override string PoDisplayName
        {
            get
            {
                return DisplayNameInternal;
            }
            set
            {
                this.DisplayNameInternal = value;
                // Raises the change under ExperimentName rather than PoDisplayName, after the new
                // value is stored.
                this.OnPropertyChanged(nameof(this.ExperimentName));
                // PoInternalInterfaces returns ExperimentFacadeInternal, so the display name is
                // only pushed into the facade when that object is a _Device.
                if (this.PoInternalInterfaces is _Device device)
                {
                    device.DisplayName = value;
                }
            }
        }

        // Optional name of the experiment
        public sealed override string PoExperimentName
        {
            get
            {
                return experimentName;
            }
            set
            {
                this.experimentName = value;
                // The experiment name is also written to DeviceName. An existing root node is
                // refreshed after both are set; before the node exists no refresh is attempted.
                this.DeviceName = value;
                if (this.rootNode != null)
                {
                    this.rootNode.Refresh();
                }
            }
        }

        // Internal interfaces provided by the platform object
        public sealed override object PoInternalInterfaces
        {
            get
            {
                return ExperimentFacadeInternal;
            }
        }

        // Unique name for all type of platform objects
        public sealed override string PoName
        {
            get
            {
                // PoName is borrowed from the assigned platform, so it is empty while unassigned;
                // the setter ignores every value.
                if (this.AssignedPlatformInternal != null)
                {
                    return this.AssignedPlatformInternal.PoName;
                }

                return string.Empty;
            }

            set
            {
                /* nop */
            }
        }

        [Browsable(false)]
        public bool IsSingleSystem
        {
            get
            {
                // With a legacy description, the platform is single unless that description is an
                // IVDVariableDescriptionGroup. Without one, it is single only when
                // HasApplicationWithoutVariableDescription is true. So with neither a description
                // nor such an application, IsSingleSystem is false and IsMultiSystem is true.
                bool value = false;

                if (this.LegacyVariableDescription is not null)
                {
                    value = this.LegacyVariableDescription is not IVDVariableDescriptionGroup;
                }
                else if (this.HasApplicationWithoutVariableDescription())
                {
                    value = true;
                }

                return value;
            }
        }
        [Browsable(false)]
        public bool IsMultiSystem
        {
            get
            {
                // Always the negation of IsSingleSystem, so both flip together as soon as the
                // stored legacy description changes type.
                return !IsSingleSystem;
            }
        }
        // Returns an object which is associated with the the specified purpose of the wizard
        public override object[] ProvideWizardPages(WizardPurpose purpose, int commandID)
        {
            // Only the Assignment purpose yields pages; every other purpose returns null.
            object[] value = null;

            if (purpose == WizardPurpose.Assignment)
            {
                value = new object[2];
                // The assignment facade is created lazily on the first assignment request and
                // reused afterward.
                if (this.assignmentFacade == null)
                {
                    this.CreateAssignmentFacade();
                }
                // A copy of the general settings is taken once, when settings exist and no copy
                // has been made yet; later calls keep the earlier copy.
                if (GeneralSettingsInternal is not null && CopyGeneralSettings is null)
                {
                    CopyGeneralSettings = this.GeneralSettings.CreateCopyGeneralSettings();
                }
                // The page array always holds two entries in this order: the assignment facade
                // first, then this platform.
                value[0] = this.assignmentFacade;
                value[1] = this;
            }

            return value;
        }

        /// <summary>
        /// Deserialized platform name
        /// </summary>
        [Browsable(false)]
        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                // Also written by the PoExperimentName setter, so it follows the experiment name
                // after deserialization.
                deviceName = value;
            }
        }

        /// <summary>
        /// Defines the event which is raised if the VarDesc has chnaged
        /// </summary>
        public event EventHandler<VaribleDescriptionChangedEventArgs> VaribleDescriptionChanged;

        /// <summary>
        /// Gets the VdContainer
        /// </summary>
        [Browsable(false)]
        public virtual IVariableDescriptionContainer VariableDescription
        {

            get
            {
                // Set by PutVariableDescription together with the legacy description, and cleared
                // with it.
                return variableDescription;
            }
        }

        /// <summary>
        /// Gets the legacy variable description
        /// </summary>
        [Browsable(false)]
        public virtual object LegacyVariableDescription
        {
            get
            {
                // Its runtime type decides IsSingleSystem: a group means multi-system, any other
                // non-null description means single-system.
                return legacyVariableDescription;
            }
        }

        /// <summary>
        /// Adapts the varibale descriptions vor multi system scenario because they are not part of
        /// the PF structure. They are defined by a member request.
        /// </summary>
        private void mapVariableDescriptionsToPlatforms(object context)
        {
            // Only a CSC context with a parent sequence is handled; any other context leaves the
            // reload mapping untouched.
            ICSCContext objCSCContext = context as ICSCContext;
            if ((objCSCContext != null) && (objCSCContext.Parent != null))
            {
                SequenceTypes enmSequenceType = objCSCContext.Parent.SequenceType;
                // Maps each substitute's name to the name in its legacy description's information.
                // In multi mode members without a description are left out; in single mode
                // SubstituteSingle is the only entry. Two members with the same name would make
                // Add throw.
                Dictionary<string, string> dictProcessorMapping = new Dictionary<string, string>();
                if (this.IsMultiSystem)
                {
                    foreach (PlatformBaseSubstitute memberSubstitute in this.MemberCollection)
                    {
                        IVDVariableDescription iVDVariableDescription = memberSubstitute.LegacyVariableDescription;
                        if (iVDVariableDescription != null)
                        {
                            dictProcessorMapping.Add(memberSubstitute.Name, iVDVariableDescription.Information.Name);
                        }
                    }
                }
                else
                {
                    dictProcessorMapping.Add(this.SubstituteSingle.Name, this.SubstituteSingle.LegacyVariableDescription.Information.Name);
                }
                // The mapping is built for every sequence type but only handed over when the
                // parent is a description reload whose context accepts it.
                if (SequenceTypes.ReloadVariableDescription == enmSequenceType)
                {
                    ICSCContextReloadVariableDescription iCSCContextReloadVariableDescription = objCSCContext.Parent as ICSCContextReloadVariableDescription;
                    if (iCSCContextReloadVariableDescription != null)
                    {
                        iCSCContextReloadVariableDescription.MappingVariableDescriptionToPlatform = dictProcessorMapping;
                    }
                }
            }
        }

        /// <summary>
        /// Is called by VOC when new VD must be applied to SUB
        /// </summary>
        /// <param name="variableDescription">new vardesc</param>
        /// <param name="context">context can contain telegram and other stuff is set.</param>
        public virtual void PutVariableDescription(object variableDescription, object context)
        {
            // Reset device specific informations.
            // They will be set new according to new Vardesc
            ApplicationPathInternal = string.Empty;
            // Processor names are refilled only in the multi-system branch below, so a
            // single-system or null description leaves the list empty.
            processorNames.Clear();
            // Teardown runs only when an existing description is being removed. IsMultiSystem here
            // still reflects the old description, because the fields are replaced further down.
            if (variableDescription is null && this.legacyVariableDescription is not null)
            {
                mapVariableDescriptionsToPlatforms(context);
                if (IsMultiSystem)
                {
                    // The DAQ system is disposed before the members drop their descriptions. The
                    // reload mapping below is therefore rebuilt from descriptions the members
                    // still hold at this point.
                    this.DeleteMeasurementConfiguration();
                    ICSCContext cscContext = context as ICSCContext;
                    if ((cscContext != null) && (cscContext.Parent != null)
                        && (cscContext.Parent.SequenceType == SequenceTypes.ReloadVariableDescription))
                    {
                        ICSCContextReloadVariableDescription iCSCContextReloadVariableDescription = cscContext.Parent as ICSCContextReloadVariableDescription;
                        if (iCSCContextReloadVariableDescription != null)
                        {
                            Dictionary<string, string> dictProcessorMapping = new Dictionary<string, string>();
                            foreach (PlatformBaseSubstitute memberSubstitute in this.MemberCollection)
                            {
                                IVDVariableDescription iVDVariableDescription = memberSubstitute.LegacyVariableDescription;
                                if (iVDVariableDescription != null)
                                {
                                    dictProcessorMapping.Add(memberSubstitute.Name, iVDVariableDescription.Information.Name);
                                }
                            }
                            iCSCContextReloadVariableDescription.MappingVariableDescriptionToPlatform = dictProcessorMapping;
                        }
                    }
                }
                else
                {
                    // In single mode the substitute is flagged as not belonging to a
                    // multiprocessor system before it is cleared.
                    this.SetMpProperty(this.SubstituteSingle, false);
                }
                // Every member is told to drop its description; null members are skipped by the
                // null-conditional call.
                foreach (PlatformBaseSubstitute memberSubstitute in this.MemberCollection)
                {
                    memberSubstitute?.PutVariableDescription(null, context);
                }
                if (!this.IsMultiSystem)
                {
                    /* Trigger the device to delete its Vd, which is done about ComProperties in BasePlatformDevice_1 */
                    this.SubstituteSingle.PutVariableDescription(null, context);
                }
            }
            // A non-null argument is treated as the variables-management IVariableDescription. Its
            // Container and VarDescWrapper become the new description and legacy description,
            // while a null argument clears both.
            if (variableDescription is not null)
            {
                torneTec.ControlDesk.VariablesManagementInterfaces.Model.IVariableDescription iVariableDescription = variableDescription as torneTec.ControlDesk.VariablesManagementInterfaces.Model.IVariableDescription;
                this.variableDescription = iVariableDescription.Container;
                this.legacyVariableDescription = iVariableDescription.VarDescWrapper;
            }
            else
            {
                this.variableDescription = null;
                legacyVariableDescription = null;
            }
            if (legacyVariableDescription is not null)
            {
                // Rasters known from the previous description are forgotten before the new one is
                // analysed.
                this.strKnownMPRasters.Clear();
                int iMemberCount;
                // A group gives its entry count and a single description gives 1; see
                // MembersInVarDesc.
                iMemberCount = this.MembersInVarDesc(legacyVariableDescription);
                // SetMeasurementService reads IsSingleSystem, which now reflects the just-stored
                // description, so it must run after the fields are replaced.
                this.SetMeasurementService(legacyVariableDescription);
                if (this.IsSingleSystem)
                {
                    // A substitute from an earlier single-system description is reused. One is
                    // created only when none exists, named after the experiment and display names
                    // and flagged as not multiprocessor.
                    if (this.SubstituteSingle is null)
                    {
                        this.SubstituteSingle = SubstituteFactory.CreatePlatformSubstitute(this.SubstituteType, this, this.PoExperimentName, this.PoDisplayName, false);
                        this.SubstituteSingle.Parent = this;
                        SetMpProperty(this.SubstituteSingle, false);
                    }

                    if (this.ExperimentFacadeInternal != null)
                    {
                        // The substitute is reused, so the handlers of an earlier description are taken off first.
                        this.SubstituteSingle._OnStateChanged -= new PlatformBaseSubstitute.StateChangedEvent(this.ExperimentFacadeInternal.OnStateChanged);
                        this.SubstituteSingle._OnUpdated -= new PlatformBaseSubstitute.UpdatedEvent(this.ExperimentFacadeInternal.OnUpdated);
                        this.SubstituteSingle._OnStateChanged += new PlatformBaseSubstitute.StateChangedEvent(this.ExperimentFacadeInternal.OnStateChanged);
                        this.SubstituteSingle._OnUpdated += new PlatformBaseSubstitute.UpdatedEvent(this.ExperimentFacadeInternal.OnUpdated);
                        // Any DAQ system left from before is disposed and cleared in single mode,
                        // but only on this path where the experiment facade exists.
                        if (this.DaqSystem is not null)
                        {
                            ((DSCDaqMpSystem)this.DaqSystem).Dispose();
                            this.DaqSystem = null;
                        }
                    }
                    ((_Device)this.SubstituteSingle)?.PutVariableDescription(variableDescription, context);
                }
                else
                {
                    List<PlatformBaseSubstitute> newSubstitutes = new List<PlatformBaseSubstitute>();
                    
                    // Only the shortfall is created: 3 group entries and 1 existing member give
                    // two new substitutes. When members already equal or exceed the entries, the
                    // loop does not run and no member is removed.
                    for (int i = 0; i < iMemberCount - this.MemberCollection.Count; i++)
                    {
                        PlatformBaseSubstitute substitute = SubstituteFactory.CreatePlatformSubstitute(this.SubstituteType, this, null, null, true);
                        substitute.Parent = this;
                        this.SetMpProperty(substitute, true);
                        newSubstitutes.Add(substitute);
                    }
                    // The new substitutes are added in one call, each already parented and flagged
                    // as a multiprocessor member.
                    this.MemberCollection.Add(newSubstitutes, true);
                    ((DSCDaqMpSystem)this.DaqSystem)?.Dispose();
                    // A fresh DAQ multiprocessor system replaces the previous one, which is
                    // disposed first when present.
                    this.DaqSystem = new DSCDaqMpSystem(ExperimentName);
                    // The new DAQ system's reference clock is enabled as master clock on every
                    // member whose COM device supports sync groups. Those members are also cleared
                    // from both sync group master and member roles.
                    object objRefClock = null;
                    ((ISyncGroupMember)this.DaqSystem).getReferenceClock(ref objRefClock);
                    foreach (PlatformBaseSubstitute memberSubstitute in this.MemberCollection)
                    {
                        ISyncGroupMember comBaseMember = (memberSubstitute.ComDevice as ISyncGroupMember);
                        if (comBaseMember != null)
                        {
                            comBaseMember.enableMasterReferenceClock(objRefClock);
                            comBaseMember.SyncGroupMaster = false;
                            comBaseMember.SyncGroupMember = false;
                        }
                    }
                    // The group description is distributed to the platform objects only after the
                    // members and DAQ system exist. The application path and processor names are
                    // then derived from it.
                    this.SubVarDescToPlatformObject(this.legacyVariableDescription, context);
                    this.ActiveApplicationFullPath = this.GetApplicatonFileFromVarDesc();
                    this.processorNames = this.GetProcessorNamesFromRta(legacyVariableDescription);
                }
                // Runs in both modes, after SetMeasurementService has chosen the service type in
                // the general settings.
                this.SetServiceTypeInDeviceProps(GeneralSettings.MeasurementServiceType);
                if (this.ExperimentFacadeInternal != null)
                {
                    // The bit with value 2 in the options bitfield selects InitialValExperiment.
                    // For example, options 3 give 3 & 2 = 2, so true, and options 1 give 0, so
                    // false.
                    uint fOptionsNG = ((IVDVariableDescription)this.LegacyVariableDescription).Information.OptionsBitfield;
                    if (2u == ((fOptionsNG) & 2u))
                    {
                        ExperimentFacadeInternal.SetProperty("InitialValExperiment", true);
                    }
                    else
                    {
                        ExperimentFacadeInternal.SetProperty("InitialValExperiment", false);
                    }
                }

            }
            // Runs even when the description was cleared; AddDeviceInfoToVarDesc then does nothing
            // because the legacy description is null.
            AddDeviceInfoToVarDesc();
            /* Handle COM device connections and deserialized platform assignement. */
            ManageCOMDeviceConnection(variableDescription is not null);
            // Notifications go out only after substitutes, DAQ system and device info are in
            // place, so listeners see the finished state. VaribleDescriptionChanged carries the
            // new legacy description, or null after a clear.
            this.OnPropertyChanged(nameof(ActiveVariableDescriptionInternal));
            OnPropertyChanged("MeasurementService");
            if (this.VaribleDescriptionChanged != null)
            {
                VaribleDescriptionChangedEventArgs args = new VaribleDescriptionChangedEventArgs(this.LegacyVariableDescription);
                this.VaribleDescriptionChanged(this, args);
            }
            // Members that received a part of the new description are told that handling is
            // finished; members without one are skipped.
            if (!IsSingleSystem && (legacyVariableDescription is not null))
            {
                foreach (PlatformBaseSubstitute member in this.MemberCollection)
                {
                    if (member.LegacyVariableDescription is not null)
                    {
                        member.VOCOnNewVardescHandlingFinished();
                    }
                }
            }
            // The application path goes to the single substitute when one exists, otherwise to
            // every non-null member.
            if (this.SubstituteSingle is not null)
            {
                PlatformBaseSubstitute substituteSingle = this.SubstituteSingle;
                if (substituteSingle != null)
                {
                    substituteSingle.ApplicationPath = this.ApplicationPath;
                    return;
                }
            }
            else if (this.MemberCollection is not null && this.MemberCollection.Count() > 0)
            {
                foreach (PlatformBaseSubstitute member in this.MemberCollection)
                {
                    if (member is not null)
                        member.ApplicationPath = this.ApplicationPath;
                }
            }
        }

        /// <summary>
        /// Is called when transport layer (interface) should be switched
        /// </summary>
        /// <param name="context">Context ise set</param>
        public virtual void SwitchTransportLayer(object context)
        {
            // Single mode switches SubstituteSingle only. Multi mode switches every member in
            // collection order, and each member's result code goes to HandleStack right after its
            // own switch.
            if (this.IsSingleSystem)
            {
                int code = this.SubstituteSingle.SwitchTransportLayer(context);
                this.HandleStack(code);
                return;
            }
            foreach (PlatformBaseSubstitute member in MemberCollection)
            {
                int code = member.SwitchTransportLayer(context);
                this.HandleStack(code);
            }
        }

        /// <summary>
        /// Sets the measurement service type into substitutes and MP device instances.
        /// </summary>
        private void SetServiceTypeInDeviceProps(object o)
        {
            // The argument is unboxed as MeasurementServiceType, so it must be a boxed value of
            // that enum.
            MeasurementServiceType serviceType = (MeasurementServiceType)o;
            string deviceMeasurementType = "MeasurementServiceType";

            // The property is created when IsProperty returns 0 and overwritten otherwise. In
            // multi mode only non-null members with an active description are updated, and
            // substitutes not implementing IDeviceProperties2 are skipped in both modes.
            if (this.IsSingleSystem)
            {
                if (this.SubstituteSingle is not null)
                {
                    IDeviceProperties2 deviceProperties2 = this.SubstituteSingle as IDeviceProperties2;
                    if (deviceProperties2 is not null)
                    {
                        if (deviceProperties2.IsProperty(deviceMeasurementType) != 0)
                        {
                            deviceProperties2.SetProperty(deviceMeasurementType, serviceType);
                        }
                        else
                        {
                            deviceProperties2.AddProperty(deviceMeasurementType, serviceType);
                        }
                    }
                }
            }
            else
            {
                foreach (PlatformBaseSubstitute member in this.MemberCollection)
                {
                    if ((member is not null) && (member.IsVarDescActive))
                    {
                        IDeviceProperties2 deviceProperties2 = member as IDeviceProperties2;
                        if (deviceProperties2 is not null)
                        {
                            if (deviceProperties2.IsProperty(deviceMeasurementType) != 0)
                            {
                                deviceProperties2.SetProperty(deviceMeasurementType, serviceType);
                            }
                            else
                            {
                                deviceProperties2.AddProperty(deviceMeasurementType, serviceType);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the application file from the com property.[of the sub object]
        /// </summary>
        /// <returns>application file name</returns>
        protected virtual string GetApplicationFileModern()
        {
            // Returns an empty path unless overridden. GetApplicatonFileFromVarDesc delegates
            // here, so an override changes what PutVariableDescription stores as
            // ActiveApplicationFullPath.
            return string.Empty;
        }


        public virtual void SetMeasurementService(object variableDescription)
        {
            // Flags stay 0 unless ServiceFlagsBitfieldSafe yields a boxed uint. The single or
            // group interface is chosen by IsSingleSystem, which reads the stored description
            // rather than the argument, so the stored description must already match. A null
            // argument changes nothing.
            uint serviceFlags = 0;
            if (variableDescription is not null)
            {
                if (this.IsSingleSystem)
                {
                    IVDVariableDescription vd = variableDescription as IVDVariableDescription;
                    if (vd is not null)
                    {
                        object service = vd.Information.ServiceFlagsBitfieldSafe;
                        if ((service is not null) && (typeof(uint) == service.GetType()))
                            serviceFlags = (uint)service;
                    }
                }
                else
                {
                    IVDVariableDescriptionGroup vdGrp = variableDescription as IVDVariableDescriptionGroup;
                    if (vdGrp is not null)
                    {
                        object service = vdGrp.Information.ServiceFlagsBitfieldSafe;
                        if ((service is not null) && (typeof(uint) == service.GetType()))
                            serviceFlags = (uint)service;
                    }
                }
                // Only the low three bits matter: 6 selects the multiprocessor service, 0 to 3 the
                // single-port service, and 4, 5 or 7 leave the current type unchanged. For
                // example, flags 14 give 14 & 7 = 6, multiprocessor, while flags 0, including a
                // missing or non-uint value, give single-port.
                uint serviceMask = serviceFlags & 7u;
                if (serviceMask == 6u)
                {
                    this.GeneralSettings.MeasurementServiceType = MeasurementServiceType.MpMeasurementService;
                }
                else if (serviceMask <= 3u)
                {
                    this.GeneralSettings.MeasurementServiceType = MeasurementServiceType.SinglePortMeasurementService;
                }
            }
        }

        /// <summary>
        /// Distinguish between single system and MP.
        /// </summary>
        /// <param name="isMpSystem">is the substitude a part of MP.</param>
        private void SetMpProperty(PlatformBaseSubstitute substitute, bool isMpSystem)
        {
            // IsProperty returning 0 means the property is absent, so it is added first and then
            // set in both cases. The platform property PF_PROPERTY_IS_MP_DEVICE is kept in step,
            // and a null substitute is ignored.
            if (substitute is not null)
            {
                if (substitute.IsProperty("IsMPSystemDevice") == 0)
                {
                    substitute.AddProperty("IsMPSystemDevice", isMpSystem);
                }
                substitute.SetProperty("IsMPSystemDevice", isMpSystem);
                ((IPlatformProperties)substitute).SetProperty(PlatformProperty.PF_PROPERTY_IS_MP_DEVICE, isMpSystem);
            }
        }

        /// <summary>
        /// Sets the name of the variable description part the substitute belongs to.
        /// </summary>
        /// <param name="sVarDescPartName">name of the variable description part.</param>
        private void SetSubstituteVarDescPartName(PlatformBaseSubstitute substitute, string sVarDescPartName)
        {
            // Same add-then-set pattern as SetMpProperty, storing the part name under
            // VARDESCPARTNAME; a null substitute is ignored.
            if (substitute is not null)
            {
                if (substitute.IsProperty("VARDESCPARTNAME") == 0)
                {
                    substitute.AddProperty("VARDESCPARTNAME", sVarDescPartName);
                }
                substitute.SetProperty("VARDESCPARTNAME", sVarDescPartName);
            }
        }

        /// <summary>
        /// Cleans up all references which relates to measurement management.
        /// All systems and OAPI device objects are cleared.
        /// </summary>
        private void DeleteMeasurementConfiguration()
        {
            // The starting signal is always sent, while the finished signal is sent only under the
            // condition below.
            this.SignalConfigurationStarting();
            if (this.DaqSystem is not null)
            {
                ((DSCDaqMpSystem)this.DaqSystem).Dispose();
                this.DaqSystem = null;
            }
            // Handler removal mirrors the subscription in PutVariableDescription; IsSingleSystem
            // here still reflects the description currently stored.
            if (this.IsSingleSystem && this.ExperimentFacadeInternal != null)
            {
                this.SubstituteSingle._OnStateChanged -= new PlatformBaseSubstitute.StateChangedEvent(this.ExperimentFacadeInternal.OnStateChanged);
                this.SubstituteSingle._OnUpdated -= new PlatformBaseSubstitute.UpdatedEvent(this.ExperimentFacadeInternal.OnUpdated);
            }

            if (this.ExperimentClosing)
            {
                // Because this method is also called by put variable description we have to signal the finished only if the experiment is closed.
                this.SignalConfigurationFinished();
            }
        }

        protected virtual string GetApplicatonFileFromVarDesc()
        {
            return this.GetApplicationFileModern();
        }

        /// <summary>
        /// Adds platform specific information as properties to the vardesc.
        /// </summary>
        private void AddDeviceInfoToVarDesc()
        {
            // Nothing happens without a legacy description. Otherwise the platform itself is
            // passed first, and in multi mode each member follows with its matching group entry.
            if (this.LegacyVariableDescription is not null)
            {
                this.AddDeviceInfoToVarDescInternal(this, this.LegacyVariableDescription as IVDVariableDescription);
                if (this.IsMultiSystem)
                {
                    this.AddMemberInfoToVarDesc();
                }
            }
        }

        protected int MembersInVarDesc(object oVarDesc)
        {
            // The group check comes first, so a group is never counted as 1. A description that is
            // neither a group nor an IVDVariableDescription, including null, counts as 0 members.
            IVDVariableDescriptionGroup objGroupVarDesc = oVarDesc as IVDVariableDescriptionGroup;
            int iMemberCount = 0;
            if (objGroupVarDesc is not null)
            {
                iMemberCount = objGroupVarDesc.VariableDescriptions.Count;
            }
            else
            {
                IVDVariableDescription iVarDesc = oVarDesc as IVDVariableDescription;
                if (iVarDesc is not null)
                {
                    iMemberCount = 1;
                }
            }
            return iMemberCount;
        }
        protected virtual bool PlatformAllowed()
        {
            // When neither full nor operator product mode is active, a not-allowed message naming
            // the platform is submitted and online calibration start is disabled. The flag is not
            // set back to true when the mode is fine.
            bool isProductModeOk = this.ProductModeService.IsFullOrOperatorModeActive();
            if (!isProductModeOk)
            {
                ((MessageWrapperBase)this.MessageWrapper).Submit(BasePlatformNG.NewMessageWithModuleName(new IDS_NOT_ALLOWED(this.PoDisplayName, string.Empty), this.PoDisplayName));
                this.IsStartOnlineCalibrationAllowed = false;

            }
            return isProductModeOk;
        }

        protected void AddDeviceInfoToVarDescInternal(IPlatformObject platform, IVDVariableDescription iVDVariableDescription)
        {
        }

        protected virtual void AddMemberInfoToVarDesc()
        {
            // Pairs the i-th group entry with the i-th member by index, so MemberCollection must
            // hold at least as many members as the group has entries. PutVariableDescription
            // creates the missing substitutes before this runs.
            IVDVariableDescriptionGroup rootVdGroup = this.LegacyVariableDescription as IVDVariableDescriptionGroup;
            for (int i = 0; i != rootVdGroup.VariableDescriptions.Count; i++)
            {
                IPlatformObject member = (IPlatformObject)this.MemberCollection.Item(i);
                this.AddDeviceInfoToVarDescInternal(member, rootVdGroup.VariableDescriptions.Item(i));
            }
        }
        /// <summary>
        ///  Not supported, when deserialzed behavior is requested for multisystem platform.
        /// </summary>
        /// <returns> false</returns>
        public override bool RefreshPlatformTree()
        {
            return false;
        }

        public T GetFromServiceProvider<T>() where T : class
        {
            // Looks the service up through the shared service access, not through this platform's
            // own members.
            return global::torneTec.Common.Types.Utilities.ServiceAccess.GetService<T>();
        }

        /// <summary>
        /// Gets the calibration state of the device.
        /// </summary>
        /// <returns></returns>
        public virtual PlatformCalibrationState GetCalibrationState()
        {
            PlatformCalibrationState value = PlatformCalibrationState.PCS_NotCalibrated;
            // Single mode asks SubstituteSingle; multi mode asks the experiment facade.
            IDeviceState2 state = this.IsSingleSystem ? this.SubstituteSingle : this.ExperimentFacadeInternal;
            if (state is not null)
            {
                object objState;
                state.GetState(3, out objState);
                // Only an int equal to CAL_Calibrated gives PCS_Calibrated. Any other value, a
                // non-int or a missing state object leaves PCS_NotCalibrated.
                if (objState is int)
                {
                    int i = (int)objState;
                    if (i == (int)DeviceCalibrationStateValues.CAL_Calibrated)
                    {
                        value = PlatformCalibrationState.PCS_Calibrated;
                    }
                }
            }
            // An application without a variable description overrides whatever the device reported
            // with CalibrationStateFaker.
            if (this.HasApplicationWithoutVariableDescription())
            {
                value = this.CalibrationStateFaker;
            }

            return value;
        }

        internal DeviceCalibrationStateValues GetDeviceCalibrationState()
        {
            IDeviceState2 state = this.IsSingleSystem ? this.SubstituteSingle : this.ExperimentFacadeInternal;
            if (state is not null)
            {
                object objState;
                state.GetState(3, out objState);
                if (objState is int)
                {
                    int i = (int)objState;
                    // The raw value is returned only when it is one of the five listed calibration
                    // values. An unknown int, a non-int or a null state object all yield
                    // CAL_NotCalibrated.
                    switch (i)
                    {
                        case (int)DeviceCalibrationStateValues.CAL_Calibrated:
                        case (int)DeviceCalibrationStateValues.CAL_NotCalibrated:
                        case (int)DeviceCalibrationStateValues.CAL_CalibrationAvailable:
                        case (int)DeviceCalibrationStateValues.CAL_ReferenceCalibrationAvailable:
                        case (int)DeviceCalibrationStateValues.CAL_CalibrationFromVariableDescription:
                            return (DeviceCalibrationStateValues)i;
                    }
                }
            }
            return DeviceCalibrationStateValues.CAL_NotCalibrated;
        }

        /// <summary>
        /// Gets the platform state.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns></returns>
        public object GetPlatformState(PlatformStates state)
        {
            // States not handled below return null. The handled device-backed cases also return
            // null when the device returns no int.
            object value = null;
            switch (state)
            {
                case PlatformStates.PS_Calibration:
                    {
                        value = this.GetCalibrationState();
                        break;
                    }
                case PlatformStates.PS_Connection:
                    {
                        // Connection is derived from assignment alone: an assigned platform counts
                        // as connected without asking the device.
                        if (this.AssignedPlatformInternal is null)
                        {
                            value = PfmConnectionState.PFM_Disconnected;
                        }
                        else
                        {
                            value = PfmConnectionState.PFM_Connected;
                        }
                        break;
                    }
                case PlatformStates.PS_Measurement:
                    {
                        value = this.GetMeasurementState();
                        break;
                    }
                case PlatformStates.PS_Plugged:
                    {
                        IDeviceState2 comState = this.IsSingleSystem ? this.SubstituteSingle : this.ExperimentFacadeInternal;
                        if (comState is not null)
                        {
                            object objState;
                            // The plug state is an exact comparison with the fixed value
                            // 268435456, and any other int counts as unplugged. The GetState
                            // result code is passed to HandleStack whatever the value.
                            int hr = comState.GetState(7, out objState);
                            if (typeof(int) == objState.GetType())
                            {
                                if ((int)objState == 268435456)
                                {
                                    value = PfmPlugState.PFM_Plugged;
                                }
                                else
                                {
                                    value = PfmPlugState.PFM_Unplugged;
                                }
                            }
                            this.HandleStack(hr);
                        }
                        break;
                    }
                case PlatformStates.PS_ProposedCalibration:
                    {
                        IDeviceState2 comState = this.IsSingleSystem ? this.SubstituteSingle : this.ExperimentFacadeInternal;
                        if (comState is not null)
                        {
                            object objState;

                            // Same pattern as the plug state, comparing against the fixed value
                            // 2097152 for proposed.
                            int hr = comState.GetState(4, out objState);
                            if (objState is int)
                            {
                                if ((int)objState == 2097152)
                                {
                                    value = PlatformProposedCalibrationState.PPCS_Proposed;
                                }
                                else
                                {
                                    value = PlatformProposedCalibrationState.PPCS_NotProposed;
                                }
                            }
                            this.HandleStack(hr);
                        }
                        break;
                    }
                case PlatformStates.PS_HealthStatus:
                    {
                        IDeviceState2 comState = this.IsSingleSystem ? this.SubstituteSingle : this.ExperimentFacadeInternal;
                        if (comState is not null)
                        {
                            // The health status is passed through unconverted as the out value of
                            // GetState.
                            int hr = comState.GetState(5, out value);
                            this.HandleStack(hr);
                        }
                        break;
                    }
            }
            return value;
        }

        public virtual DeviceMeasurementStateValues GetDeviceMeasurementState()
        {
            // Starts from DEV_InDataCollectionDone. In multi mode with a DAQ system, a running DAQ
            // gives DEV_InMeasurement, and any other non-idle DAQ state keeps the default without
            // asking a device. In multi mode without a DAQ system the local stays daqIdle, so the
            // device is asked as in single mode.
            DeviceMeasurementStateValues state = DeviceMeasurementStateValues.DEV_InDataCollectionDone;
            DAQMeasurementState daqMeasurementState = DAQMeasurementState.daqIdle;
            if (this.IsMultiSystem && (this.DaqSystem != null))
            {
                daqMeasurementState = this.DaqSystem.getMeasurementState();
                state = daqMeasurementState == DAQMeasurementState.daqRunning ? DeviceMeasurementStateValues.DEV_InMeasurement : DeviceMeasurementStateValues.DEV_InDataCollectionDone;
            }
            if (this.IsSingleSystem || daqMeasurementState == DAQMeasurementState.daqIdle)
            {
                // The state is read from SubstituteSingle or the first member and cast straight to
                // the enum. ElementAtOrDefault gives null for an empty collection, and the default
                // is then kept.
                IDeviceState2 comState = (IDeviceState2)(this.IsSingleSystem ? this.SubstituteSingle : this.MemberCollection.ElementAtOrDefault(0) as IPlatformObject);
                if (comState is not null)
                {
                    object objState;
                    int hr = comState.GetState(2, out objState);
                    state = (DeviceMeasurementStateValues)objState;
                    this.HandleStack(hr);
                }
            }
            return state;
        }
    }
}
