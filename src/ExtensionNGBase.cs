using System;
using System.Collections.Generic;

#region Usings
using System.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Microsoft.Extensions.DependencyInjection;

using torneTec.ControlDesk.DataLogging;
using torneTec.ControlDesk.Devices.NavigatorItem;
using torneTec.ControlDesk.Devices.Raster;
using torneTec.ControlDesk.Devices.VariableDescription;

using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;

using torneTec.PlatformObjects.ControlDeskPlatform;
using torneTec.Common.Wizard;
using torneTec.PlatformManagement.Foundation.Utils;
using torneTec.PlatformManagement.PlatformObjects;

#endregion


namespace torneTec.PlatformAdapterObjects
{
    using torneTec.Common.VariableFramework.VariableDescriptionModel;
    using torneTec.Common.Serialization;
    using torneTec.Common.MessageHandler;
    using torneTec.Common.MeasurementConfiguration;
    using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
    using torneTec.ControlDesk.ProductMode;
    using torneTec.Common.Types.Utilities;
    using torneTec.DAQServices;
    using torneTec.PlatformManagement.Automation;
    using torneTec.PlatformAdapterObjects.Interfaces;
    using torneTec.InterfaceDefinitions.PlatformManagement.Internal;

    /// <summary>
    /// PHS Base object for an extension
    /// </summary>
	[ComVisible(true)]
	[WizardPages(SupportedPages.Common)]
	[TypeConverter(typeof(ExtensionNGBase.ExperimentAdapterTypeconverter))]
	public abstract partial class ExtensionNGBase : ControlDeskPlatform, IWizardCaptionStringProvider, INotifyPropertyChanged,
        IVariableDescriptionNavigatorItemProvider, ISupportingVariableDescription, ISupportingSdfVariableDescription,
        IBasePlatform, ICalibrationEvents, IConnectionEvents, IContextMenuCallback, IDataLoggingConfiguration, IEnablePlatformProperty, IExperimentTree, IExtensionInformation, IExtensionSubstituteAccess, IMeasurementEvents, IMultiprocessorPlatform,
        ICommonPlatform, IPlatformApplicationImageAccess, IPlatformAssignment, IPlatformAssignment2, IPlatformCalibration, IPlatformGroup, IPlatformObject,
        IPlatformObjectBase, IDisposable, IPlatformInformation, IPlatformMeasurement, IPlatformSyncGroupMember, IPrepareCalibrationMeasurement, IRasterServiceProvider,
        IResumeCalibrationMeasurement, IRTPEvents
    {
        #region Constants

        #region Serialization

        /// <summary>
        /// public constant: SerializeSectionFactory
        /// </summary>
        public const string SerializeSectionFactory = @"DeviceFactory";

        /// <summary>
        /// public constant: SerializeSubstituteFactory
        /// </summary>
        public const string SerializeSubstituteFactory = "SubstituteFactory";

        /// <summary>
        /// public constant: SerializeSectionDevice
        /// </summary>
        public const string SerializeSectionDevice = "Device";

        /// <summary>
        /// public constant: SerializeDeviceName
        /// </summary>
        public const string SerializeDeviceName = "DeviceName";

        /// <summary>
        /// public constant: SerializeDisplayName
        /// </summary>
        public const string SerializeDisplayName = "DisplayName";

        /// <summary>
        /// public constant: SerializeDeviceType
        /// </summary>
        public const string SerializeDeviceType = "DeviceType";

        /// <summary>
        /// public constant: SerializeSectionProperties
        /// </summary>
        public const string SerializeSectionProperties = "DeviceConfiguration";

        /// <summary>
        /// public constant: SerializeSubstitute
        /// </summary>
        public const string SerializeSubstitute = "Substitute";

        /// <summary>
        /// public constant: SerializeSectionAssignment
        /// </summary>
        public const string SerializeSectionAssignment = "AssignmentConfiguration";

        /// <summary>
        /// public constant: SerializeSectionGeneralSettings
        /// </summary>
        public const string SerializeSectionGeneralSettings = "GeneralSettings";

        /// <summary>
        /// public constant: SerializePropSystemType
        /// </summary>
        public const string SerializePropSystemType = "PropSystemType";

        /// <summary>
        /// public constant: SerializeVarDescPartName
        /// </summary>
        public const string SerializeVarDescPartName = "VarDescPartName";

        //Property Serialization
        /// <summary>
        /// public constant: SerializeName
        /// </summary>
        public const string SerializeName = "PropertyName";

        /// <summary>
        /// public constant: SerializeStringID
        /// </summary>
        public const string SerializeStringID = "PropertyStringId";

        /// <summary>
        /// public constant: SerializeType
        /// </summary>
        public const string SerializeType = "PropertyType";

        /// <summary>
        /// public constant: SerializeValue
        /// </summary>
        public const string SerializeValue = "PropertyValue";

        /// <summary>
        /// public constant: SerializeDefaultValue
        /// </summary>
        public const string SerializeDefaultValue = "PropertyDefaultValue";

        /// <summary>
        /// public constant: SerializeHelpString
        /// </summary>
        public const string SerializeHelpString = "PropertyHelpString";

        /// <summary>
        /// public constant: SerializeHelpStringID
        /// </summary>
        public const string SerializeHelpStringID = "PropertyHelpStringId";
		
        /// <summary>
        /// public constant: SerializeHelpID
        /// </summary>
        public const string SerializeHelpID = "PropertyHelpId";

        /// <summary>
        /// public constant: SerializeLowBorder
        /// </summary>
        public const string SerializeLowBorder = "PropertyLowerBorder";

        /// <summary>
        /// public constant: SerializeUpperBorder
        /// </summary>
        public const string SerializeUpperBorder = "PropertyUpperBorder";

        /// <summary>
        /// public constant: SerializeAccessMode
        /// </summary>
        public const string SerializeAccessMode = "PropertyAccessMode";

        /// <summary>
        /// public constant: SerializeSerializeFlag
        /// </summary>
        public const string SerializeSerializeFlag = "PropertySerializeFlag";

        /// <summary>
        /// public constant: SerializeUnit
        /// </summary>
        public const string SerializeUnit = "PropertyUnit";

        /// <summary>
        /// public constant: SerializeNotify
        /// </summary>
        public const string SerializeNotify = "PropertyNotifyFlag";

        /// <summary>
        /// public constant: SerializeControl
        /// </summary>
        public const string SerializeControl = "PropertyControl";

        /// <summary>
        /// public constant: SerializeValues
        /// </summary>
        public const string SerializeValues = "PropertySelectableValues";

        /// <summary>
        /// public constant: SerializeValuesStrID
        /// </summary>
        public const string SerializeValuesStrID = "PropertySelectableValuesStrID";

        /// <summary>
        /// public constant: SerializeInputLength
        /// </summary>
        public const string SerializeInputLength = "PropertyInputLength";

        /// <summary>
        /// public constant: SerializeInputType
        /// </summary>
        public const string SerializeInputType = "PropertyInputType";

        /// <summary>
        /// public constant: SerializeSerializeSelValFlag
        /// </summary>
        public const string SerializeSerializeSelValFlag = "PropertySerializeSelectableValFlag";
		
        /// <summary>
        /// public constant: SerializeValuesCmdID
        /// </summary>
		public const string SerializeValuesCmdID = "PropertySelectableValuesCmdID";
		
        /// <summary>
        /// public constant: SerializeNoParams
        /// </summary>
        public const string SerializeNoParams = "NoParams";
		
        /// <summary>
        /// public constant: SerializeParamN
        /// </summary>
        public const string SerializeParamN = "Parameter";
		
        /// <summary>
        /// public constant: SerializeAllParams
        /// </summary>
        public const string SerializeAllParams = "AllParameters";
		
		/// <summary>
		/// Settings path shared by all platforms, as opposed to the sections of a single extension.
		/// </summary>
		public const string SectionPlatformsCommon = @"Platforms\Common";

        #endregion

        #endregion

        #region Field

        /// <summary>
        /// private field: assignmentFacade
        /// </summary>
        private IAssignmentInfoFacade assignmentFacade;

        /// <summary>
        /// private field: configSerializer
        /// </summary>
        private SimplePlatformConfigurationSerializer configSerializer;
        private torneTec.Common.DSERRORMODULEWRAPPERLib3._IDSMessageModule2 errorModuleWrapper;
        private string deviceName;
        private IVariableDescriptionContainer variableDescription;
        private torneTec.Common.BasicVarDesc.IVDVariableDescription legacyVariableDescription;

        /// <summary>
        /// private field: sPropertyName
        /// </summary>
        private string sPropertyName;
        
        /// <summary>
        /// private field: iPropertyStringId
        /// </summary>
        private int iPropertyStringId;

        /// <summary>
        /// private field: iPropertyType
        /// </summary>
        private int iPropertyType;

        /// <summary>
        /// private field: sPropertyValue
        /// </summary>
        private string sPropertyValue;

        /// <summary>
        /// private field: sPropertyDefaultValue
        /// </summary>
        private string sPropertyDefaultValue;

        /// <summary>
        /// private field: sPropertyHelpString
        /// </summary>
        private string sPropertyHelpString;

        /// <summary>
        /// private field: iPropertyHelpStringId
        /// </summary>
        private int iPropertyHelpStringId;
 
        /// <summary>
        /// private field: iPropertyHelpId
        /// </summary>
        private int iPropertyHelpId;

        /// <summary>
        /// private field: sPropertyLowerBorder
        /// </summary>
        private string sPropertyLowerBorder;

        /// <summary>
        /// private field: sPropertyUpperBorder
        /// </summary>
        private string sPropertyUpperBorder;

        /// <summary>
        /// private field: propertyAccessMode
        /// </summary>
        private DSTEnumAccessMode propertyAccessMode;

        /// <summary>
        /// private field: bPropertySerializeFlag
        /// </summary>
        private bool bPropertySerializeFlag;

        /// <summary>
        /// private field: sPropertyUnit
        /// </summary>
        private string sPropertyUnit;

        /// <summary>
        /// private field: propertyNotifyFlag
        /// </summary>
        private DSTEnumNotifyFlag propertyNotifyFlag;

        /// <summary>
        /// private field: propertyControl
        /// </summary>
        private DSTEnumControl propertyControl;

        /// <summary>
        /// private field: iPropertyInputLength
        /// </summary>
        private int iPropertyInputLength;

        /// <summary>
        /// private field: propertyInputType
        /// </summary>
        private DSTEnumInputType propertyInputType;

        private DSTEnumSerializeFlag propertySerializeSelectableValFlag;
        #endregion

        #region Serialization

        /// <summary>
        /// public constant: SerializeSectionDeviceMemSeg
        /// </summary>
        public const string SerializeSectionDeviceMemSeg = "DeviceMemorySegments";

        /// <summary>
        /// public constant: SerializeSectionParamOutMemSeg
        /// </summary>
        public const string SerializeSectionParamOutMemSeg = "ParametersOutsideMemorySegments";

        #endregion

        #region Private

        private ExperimentNode rootNode;
        private ExperimentNodeBuilder nodesBuilder;
        private bool connectedToGlobalStateManager;
        private bool hasApplicationWithoutVariableDescription;
        private IPlatformObject assignedPlatform;

        /// <summary>
        /// A bool field informing if a reconnect operation has been failed.
        /// </summary>
        private bool bReconnectApplCrached;

        #endregion

        /// <summary>
        /// Manages the initial connection to the COM device object and the termination of the connection.
        /// </summary>
        /// <param name="throwOnConnectFailure">If true, an exception is thrown if connecting to the device fails.</param>
        protected abstract void ManageCOMDeviceConnection(bool throwOnConnectFailure = true);

        /// <summary>
        /// Handles the application given by its path.
        /// </summary>
        /// <param name="applicationpath">Path of the application</param>
        public abstract void HandleApplication(string applicationpath);


        #region PHS Specific Initialization/Uninitialization

        /// <summary>
        /// Constructor of extension base 
        /// </summary>
        public ExtensionNGBase()
            : base()
        {
            this.IsMeasuringAllowed = true;
            this.IsStartOnlineCalibrationAllowed = true;
            this.MemberCollection = new SubstituteCollection();
            this.ExperimentFacadeInternal = new ExtensionNGExperimentFacade(this);
            // Set before any assignment work, because CreateAssignmentFacade uses this type to
            // build the facade.
            AssignmentFacadeType = typeof(AssignmentFacade<AssignmentInfo>);

            // The first callback makes the general settings editable only while no platform is
            // assigned; the second one is always false.
            this.GeneralSettingsInternal = new GeneralSettings(
                () =>
                {
                    return this.assignedPlatform == null;
                },
                () =>
                {
                    return false;
                },
                this);

            errorModuleWrapper = new torneTec.Common.DSERRORMODULEWRAPPERLib3.MessageModuleImplClass();
            // The message module is set up with this platform's submodule number, so errors from
            // it are reported under that submodule.
            errorModuleWrapper.Initialize(null, "Platform Adapter", PlatformManagementConstants.s_PlatformManagement, (uint)GetSubModuleNumber());

            this.ConfiguringMeasurementConfig = false;
            this.StatePlatform = 0;
            this.SubstituteSingle = null;
            // The handler is cleared before it is created again, so a failed creation does not
            // leave an older handler in place.
            this.MsgHandler = null;
            this.MsgHandler = MessageHandlerFactory.CreateMessageHandler(PlatformManagementConstants.s_PlatformManagement,
                subModuleID, moduleName);
            // Starts with the detect-disconnect concept; the property type allows other reconnect
            // concepts to replace it later.
            this.ReconnectConcept = new ReconnectConcepts.DetectDisconnectConcept(this);
        }

        /// <summary>
        /// Finds the first hardware node whose type matches the kind of platform object and reads
        /// the property from it. This returns null when the object has no hardware tree, no such
        /// node exists or the property is missing.
        /// </summary>
        protected static IHardwareProperty GetPlatformProperty(IPlatformObjectBase platformObject, string propertyName)
        {
            IHardwareProperty hardwareProperty = null;
            string hardwareType = String.Empty;

            IHardwareTree hardwareTree = platformObject as IHardwareTree;

            if (hardwareTree != null)
            {
                // The order matters: a processing unit is checked before the more general
                // owning-platform and multiprocessor cases, and any other kind is treated as a
                // processor board.
                if (platformObject is IProcessingUnit)
                    hardwareType = "ProcessingUnit";
                else if (platformObject is IProcessingUnitOwningPlatform)
                    hardwareType = "ProcessorBoard";
                else if (platformObject is IMultiprocessorPlatform)
                    hardwareType = "MpSystem";
                else
                    hardwareType = "ProcessorBoard";

                IHardwareNode processorNode = hardwareTree.FindNodes(x => { return x.HardwareType == hardwareType; }).FirstOrDefault();

                if (processorNode != null)
                {
                    hardwareProperty = processorNode.GetProperty(propertyName);
                }
            }
            return hardwareProperty;
        }

		public virtual bool SupportVariableDescription(IVariableDescriptionContainer variableDescriptionContainer)
		{
            // Only the first variable description part holds the SDF platform type. First() throws
            // when the container is empty, and a missing type means the container is not
            // supported.
            string sdfPlatformType = variableDescriptionContainer.VariableDescriptions.First().FormatSpecificData?.SdfData?.PlatformType;
            if (sdfPlatformType == null)
            {
                return false;
            }

			int partCount = variableDescriptionContainer.VariableDescriptions.Count;
            // The number of parts is passed along with the type, so a derived class can match by
            // both.
            return this.MatchesSdfPlatformType(sdfPlatformType, partCount);
		}

        /// <summary>
        /// The base type matches no SDF platform type; derived platforms override this to accept
        /// their own.
        /// </summary>
        public virtual bool MatchesSdfPlatformType(string sdfPlatformType, int numberOfSubVariableDescriptions)
        {
            return false;
        }

        /// <summary>
		/// Creates a platform object, especially used by platform configuration
		/// </summary>
		/// <param name="featureManager">Feature Manager</param>
		/// <param name="configuration">Configuration object</param>
		public override bool Create(object featureManager, object configuration)
        {
            // The experiment node tree is built only when the base creation succeeded, but event
            // subscriptions below are made either way.
            bool success = base.Create(featureManager, configuration);

            if (success)
            {
                this.nodesBuilder = new ExperimentNodeBuilder(this);
                this.rootNode = this.nodesBuilder.CreateNodes();
            }

            // These handlers are removed again in Dispose; both places must use the same feature
            // and handlers, or the platform stays referenced after disposal.
            IProjectExperimentSupportEvents projExpEvents = (IProjectExperimentSupportEvents)FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderProjectExperimentSupport);

            if (projExpEvents != null)
            {
                projExpEvents.OnExperimentClosing += ProjExpEvents_OnExperimentClosing;
                projExpEvents.OnExperimentClosed += ProjExpEvents_OnExperimentClosed;
                projExpEvents.OnProjectClosing += ProjExpEvents_OnProjectClosing;
                projExpEvents.OnProjectClosed += ProjExpEvents_OnProjectClosed;
            }

            // Subscribe to platform name provider event.
            var platformNameProvider = this.GetFromServiceProvider<IPlatformNameProvider>();

            if (platformNameProvider != null)
            {
                platformNameProvider.PlatformRenamed += pnProvider_PlatformRenamed;
            }

            this.ProgressHelper = new torneTec.PlatformAdapterObjects.ProgressHelper.GlobalProgressHelper(this, this.FeatureManager);

            return success;
        }

        private void pnProvider_PlatformRenamed(string id, string oldDisplayName, string newDisplayName)
        {
            // A rename of this platform refreshes the whole tree, while a rename of a member
            // refreshes only that member's node. The dirty check runs in both cases and also for
            // renames of other platforms.
            if (object.Equals(id, this.PoExperimentName))
            {
                this.RefreshExperimentTree();
            }
            else if (this.MemberCollection.Any(x => x.PoExperimentName.Equals(id)))
            {
                // The Any check above makes First safe here, so the null check never fails for a
                // match.
                IPlatformObject member = this.MemberCollection.First(x => x.PoExperimentName.Equals(id));
                if (member != null)
                {
                    IExperimentNode node = this.rootNode.Children.FirstOrDefault(x => x.Source.Equals(member));
                    if (node != null)
                    {
                        node.Refresh();
                    }
                }
            }
            this.CheckIsPlatformDirty("Rename platform", oldDisplayName, newDisplayName);
        }

        /// <summary>
        /// Dispose pattern
        /// </summary>
		protected override void Dispose(bool disposing)
        {
            // Empty VarDesc
            this.PutVariableDescription(null, null);

            if (MemberCollection != null)
            {
                for (int count = 0; count < MemberCollection.Count; count++)
                {
                    // Members are deregistered from this platform's events before the collection
                    // is disposed, so none of them calls back into a half-disposed platform.
                    if (MemberCollection.Item((object)count) != null)
                    {
                        ((PlatformBaseSubstitute)MemberCollection.Item((object)count)).DeRegisterEvents(this);
                    }
                }
                MemberCollection.Dispose();
                MemberCollection = null;
            }

            if (ExperimentFacadeInternal != null)
            {
                ExperimentFacadeInternal = null;
            }

            if (this.SubstituteSingle != null)
            {
                this.SubstituteSingle.DeRegisterEvents(this);
                // The substitute is disposed before CleanUpDevice is called on it, so
                // CleanUpDevice must still work on a disposed substitute.
                this.SubstituteSingle.Dispose();
                this.SubstituteSingle.CleanUpDevice();
                this.SubstituteSingle = null;
            }
            // Signals that configuration is finished even during disposal, so any waiting code is
            // released.
            this.SignalConfigurationFinished();

            IProjectExperimentSupportEvents projExpEvents = (IProjectExperimentSupportEvents)FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderProjectExperimentSupport);

            if (projExpEvents != null)
            {
                projExpEvents.OnExperimentClosing -= ProjExpEvents_OnExperimentClosing;
                projExpEvents.OnExperimentClosed -= ProjExpEvents_OnExperimentClosed;
                projExpEvents.OnProjectClosing -= ProjExpEvents_OnProjectClosing;
                projExpEvents.OnProjectClosed -= ProjExpEvents_OnProjectClosed;
            }

            // Unsubscribe from platform name provider event.
            var platformNameProvider = this.GetFromServiceProvider<IPlatformNameProvider>();

            if (platformNameProvider != null)
            {
                platformNameProvider.PlatformRenamed -= pnProvider_PlatformRenamed;
            }

            // Unsubscribe from global state manager event
            if (this.connectedToGlobalStateManager == true)
            {
                IGlobalStateProvider gsm = FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderGlobaleStateManager) as IGlobalStateProvider;
                if (gsm != null)
                {
                    gsm.GlobalNotification -= gsm_GlobalNotification;
                    this.connectedToGlobalStateManager = false;
                }
            }

            // The base is disposed last, after all event handlers that point at this object have
            // been removed.
            base.Dispose(disposing);
        }

        #endregion PHS Specific Initialization/Uninitialization

        #region Extension Specific

        /// <summary>
        /// Checks if the project is closing.
        /// </summary>
        [Browsable(false)]
        private bool ProjectClosing { get; set; }

        /// <summary>
        /// Checks if an experiment is closing.
        /// </summary>
        [Browsable(false)]
        private bool ExperimentClosing { get; set; }

        #region ProjExpEvents

        private void ProjExpEvents_OnProjectClosed(object sender, ProjectExperimentEventArgs e)
        {
            ProjectClosing = false;
        }

        private void ProjExpEvents_OnProjectClosing(object sender, ProjectExperimentEventArgs e)
        {
            ProjectClosing = true;
        }

        private void ProjExpEvents_OnExperimentClosed(object sender, ProjectExperimentEventArgs e)
        {
            // The device command is sent only for single-board systems that have a substitute;
            // multi-member setups get no device command here.
            if (IsSingleSystem && SubstituteSingle != null)
            {
                // One placeholder object is passed for all four by-ref arguments of
                // ExecuteCommand.
                object Unused = new object();
                SubstituteSingle.ComDevice.ExecuteCommand(519, ref Unused, ref Unused, ref Unused, ref Unused);
            }

            // The closing flag is set after the device command on closing and cleared after it on
            // closed, so it brackets the whole close.
            ExperimentClosing = false;
        }

        private void ProjExpEvents_OnExperimentClosing(object sender, ProjectExperimentEventArgs e)
        {
            if (IsSingleSystem && SubstituteSingle != null)
            {
                object Unused = new object();
                SubstituteSingle.ComDevice.ExecuteCommand(518, ref Unused, ref Unused, ref Unused, ref Unused);
            }

            ExperimentClosing = true;
        }

        #endregion ProjExpEvents

        #region Platform properties

        /// <summary>
        /// Adds a platform property.
        /// </summary>
        public sealed override bool AddProperty(PlatformProperty propertyType, object property)
        {
            // Adding and removing platform properties always reports success and stores nothing.
            return true;
        }

        /// <summary>
        /// Removes a platform property.
        /// </summary>
        public override bool RemoveProperty(PlatformProperty propertyType)
        {
            return true;
        }

        /// <summary>
        /// Gets the value of a platform property.
        /// </summary>
        public sealed override bool GetProperty(PlatformProperty propertyType, out object property)
        {
            property = null;
            switch (propertyType)
            {
                case PlatformProperty.pfQuickStartFlag:
                    // Only these three properties have values; any other property leaves the
                    // result null, so the method returns false.
                    property = default(DeviceQuickStartFlag);
                    break;
                case PlatformProperty.pfPlatformCategory:
                    property = 4;
                    break;
                case PlatformProperty.pfIsDeviceInExperiment:
                    // Requires ExperimentFacadeInternal to be set; this goes through the
                    // experiment facade and is the same key that SetProperty writes.
                    ExperimentFacadeInternal.GetProperty("IsDeviceInExperiment", out property);
                    break;
            }
            return property != null;
        }

        /// <summary>
        /// Sets the value of a platform property.
        /// </summary>
        public sealed override bool SetProperty(PlatformProperty propertyType, object property)
        {
            // Only the device-in-experiment flag is stored; every other property is ignored but
            // still reports success.
            if (propertyType == PlatformProperty.pfIsDeviceInExperiment)
            {
                ExperimentFacadeInternal.AddProperty("IsDeviceInExperiment", property);
                // After the flag changes, the assigned platform's node is rebuilt so the tree
                // shows the new state.
                if (AssignedPlatformInternal != null)
                {
                    ((BasePlatformNGBase)AssignedPlatformInternal).UpdatePlatformNode((IHardwareNode)null);
                }
            }
            return true;
        }

        #endregion Platform properties

        #region Properties

        /// <summary>
        /// Gets or sets the general settings
        /// </summary>
        protected GeneralSettings GeneralSettingsInternal { get; set; }

        /// <summary>
        /// Gets or sets a copy of the general settings
        /// </summary>
        protected GeneralSettings CopyGeneralSettings { get; set; }

        #region unsorted

        /// <summary>
        /// Gets or sets the ProgressHelper
        /// </summary>
        protected torneTec.PlatformAdapterObjects.ProgressHelper.GlobalProgressHelper ProgressHelper { get; set; }

        /// <summary>
        /// Gets whether the platform is discontinued
        /// </summary>
        protected bool IsDiscontinued { get; set; }

        /// <summary>
        /// (Re)connect concept
        /// </summary>
        protected ReconnectConcepts.AutomaticReconnectConcept ReconnectConcept { get; set; }

        /// <summary>
        /// Gets or sets the calibration state faker.
        /// </summary>
        internal PlatformCalibrationState CalibrationStateFaker { get; set; }

        /// <summary>
        /// Gets or sets the DCI message handler.
        /// </summary>
        internal IMessageHandler MsgHandler { get; set; }

        /// <summary>
        /// Gets or sets the substitute for single board systems
        /// </summary>
        public PlatformBaseSubstitute SubstituteSingle { get; set; }

        /// <summary>
        /// Gets or sets the data acquisition system interface
        /// </summary>
        protected internal IDSDaqMPSystem DaqSystem { get; set; }

        /// <summary>
        /// Gets or sets the experiment name.
        /// </summary>
        private string experimentName = string.Empty;

        private Dictionary<string, string> processorNames = new Dictionary<string, string>();

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        protected string DisplayNameInternal { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the raster capabilities from the extension device
        /// </summary>
        protected RasterCapabilities RasterCapabilities { get; set; } = RasterCapabilities.None;

        /// <summary>
        /// Gets or sets the full path of the active application
        /// </summary>
        protected string ActiveApplicationFullPath { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the caption
        /// </summary>
        protected string Caption { get; set; } = "All Properties";

        /// <summary>
        /// Gets or sets the variable description name
        /// </summary>
        protected string Vardescname { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the application path
        /// </summary>
        protected internal string ApplicationPathInternal { get; set; } = string.Empty;

        /// <summary>
        /// The service is looked up on every access through the global service provider, and
        /// GetRequiredService throws if it is not registered.
        /// </summary>
        protected IProductModeService ProductModeService { get { return ServiceAccess.GetService<IServiceProvider>().GetRequiredService<IProductModeService>(); } }

        /// <summary>
        /// Gets or sets the substitute type
        /// </summary>
        protected Type SubstituteType { get; set; }

        /// <summary>
        /// Gets the assignment facade type.
        /// </summary>
        protected Type AssignmentFacadeType { get; set; }

        /// <summary>
        /// Gets or sets the member collection.
        /// </summary>
        protected SubstituteCollection MemberCollection { get; set; }

        /// <summary>
        /// Gets or sets the experiment facade.
        /// </summary>
        protected ExtensionNGExperimentFacade ExperimentFacadeInternal { get; set; }
        #endregion unsorted

        #endregion Properties

        private List<string> strKnownMPRasters = new List<string>();

        /// <summary>
        /// A value of -1 means the data loss filter timer has not been started.
        /// </summary>
        private long measurementDataLossFilterTimer = -1;
        #endregion Extension Specific

        #region Serialization

        /// <summary>
        /// Position within a measurement configuration
        /// </summary>
        public const string RegKeyEnableSyncStartMeasurement = "UseSyncOnStartMeasurement";

        /// <summary>
        /// Serializes a platform extension.
        /// </summary>
        public sealed override bool Serialize(object stream)
        {
            if (this.ExperimentFacadeInternal != null)
            {
                int iRetVal = -1;
                IDSSerializeExt poDSSerializeExt = stream as IDSSerializeExt;
                if (poDSSerializeExt != null)
                {
                    string section = ExtensionNGBase.SerializeSectionFactory;
                    // Opening the DeviceFactory section must succeed first; when it fails, nothing
                    // is written and the method still returns true.
                    iRetVal = poDSSerializeExt.OpenSection(ref section);
                    if (iRetVal == 0)
                    {
                        iRetVal = poDSSerializeExt.NewSection(ExtensionNGBase.SerializeSectionDevice);
                        if (iRetVal == 0)
                        {
                            poDSSerializeExt.WriteData(ExtensionNGBase.SerializeDeviceName, this.deviceName);
                            poDSSerializeExt.WriteData(ExtensionNGBase.SerializeDisplayName, this.PoDisplayName);
                            object oDeviceType;
                            // The return value here is overwritten by the next OpenSection, so a
                            // failed device type read does not stop the rest of the save.
                            iRetVal = this.ExperimentFacadeInternal.GetProperty(SerializeDeviceType, out oDeviceType);
                            poDSSerializeExt.WriteData(ExtensionNGBase.SerializeDeviceType, oDeviceType);

                            #region extension specific properties serialization
                            SerializeApplications(poDSSerializeExt);
                            section = ExtensionNGBase.SerializeSectionAssignment;
                            iRetVal = poDSSerializeExt.OpenSection(ref section);
                            if (iRetVal == 0)
                            {
                                // The assignment facade is created only when it is needed, so
                                // saving before any assignment still writes an assignment section.
                                if (this.assignmentFacade == null)
                                {
                                    this.CreateAssignmentFacade();
                                }
                                this.assignmentFacade.Serialize(poDSSerializeExt);
                                poDSSerializeExt.CloseSection();
                            }

                            section = ExtensionNGBase.SerializeSectionGeneralSettings;
                            iRetVal = poDSSerializeExt.OpenSection(ref section);
                            if (iRetVal == 0)
                            {
                                this.GeneralSettingsInternal.Serialize(poDSSerializeExt);
                                poDSSerializeExt.CloseSection();
                            }

                            string factorySection = ExtensionNGBase.SerializeSubstituteFactory;
                            iRetVal = poDSSerializeExt.OpenSection(ref factorySection);
                            if (iRetVal == 0)
                            {
                                // Null slots in MemberCollection are skipped. Each member writes
                                // into the shared stream inside the SubstituteFactory section.
                                for (int count = 0; count < MemberCollection.Count; count++)
                                {
                                    if (MemberCollection.Item((object)count) != null)
                                    {
                                        ((PlatformBaseSubstitute)MemberCollection.Item((object)count)).Serialize(stream);
                                    }
                                }
                                poDSSerializeExt.CloseSection();
                            }

                            // Derived classes write their own items last, inside the Device
                            // section, so DeserializeSpecialItems reads them back after the
                            // members.
                            SerializeSpecialItems(poDSSerializeExt);
                            #endregion extension specific properties serialization

                            // The two closes match NewSection(Device) and
                            // OpenSection(DeviceFactory) above and must stay in this order.
                            poDSSerializeExt.CloseSection();
                        }
                        poDSSerializeExt.CloseSection();
                    }
                }
            }
            // Always returns true, even when the stream is not IDSSerializeExt, there is no
            // experiment facade, or a section fails to open.
            return true;
        }

        protected virtual bool DeserializeSpecialItems(object stream)
        {
            return true;
        }

        protected virtual bool SerializeSpecialItems(object stream)
        {
            return true;
        }

        /// <summary>
        /// Deserializes a platform extension
        /// </summary>
        /// <param name="stream">The stream that will be deserialized</param>
        /// <returns>boolean value which determines if pfm could deserialized the stream</returns>
        public override bool Deserialize(object stream)
        {
            bool oldExpFormat = false;
            bool bRetVal = true;

            IDSSerializeExt oSerializeExtStream = stream as IDSSerializeExt;

            if (oSerializeExtStream == null)
            {
                return false;
            }

            // first section is always the familiy name:
            //needs to be read due to lazy read
            string DevName = oSerializeExtStream.SectionName;

            //part of DI: nevertheless it should be handled always - platform specific
            string assignmentSection = SerializeSectionAssignment;
            if (oSerializeExtStream.OpenSection(ref assignmentSection) == 0)
            {
                // The assignment is read before the display and device names, so its result sets
                // the return value unless the old-format path replaces it.
                bRetVal = this.AssignmentFacade.Deserialize(oSerializeExtStream);
                oSerializeExtStream.CloseSection();

                // Both names are read at the device section level, after the assignment section
                // has been closed again, and before a single substitute takes them.
                PoDisplayName = ReadPropertyValue(oSerializeExtStream, SerializeDisplayName);
                PoExperimentName = ReadPropertyValue(oSerializeExtStream, SerializeDeviceName);

                // An empty or missing display name falls back to the experiment name, so the
                // platform always has a name to show.
                if (string.IsNullOrEmpty(PoDisplayName))
                {
                    PoDisplayName = PoExperimentName;
                }

                //Applications without VariableDescription are read now
                Dictionary<string, string> appsWithoutVd = DeserializeApplications(oSerializeExtStream);
                bool addedNodes = false;
                foreach(KeyValuePair<string, string> pair in appsWithoutVd)
                {
                    int key = 0;
                    // Only keys that parse as positive integers create nodes, and each becomes the
                    // node's UniqueID. Keys such as "0", "-3" or "abc" are ignored.
                    if (int.TryParse(pair.Key, out key))
                    {
                        if (key > 0)
                        {
                            hasApplicationWithoutVariableDescription = true;
                            ExperimentNode node = ApplicationImageHelper.CreateApplicationNode(rootNode, pair.Value);
                            node.UniqueID = key;
                            if (rootNode.AddNode(node))
                            {
                                addedNodes = true;
                            }
                        }
                    }
                }

                // A single substitute is created only when at least one application node was
                // really added, so duplicates refused by AddNode do not create one.
                if (addedNodes)
                {
                    SubstituteSingle = SubstituteFactory.CreatePlatformSubstitute(SubstituteType, this, PoExperimentName, PoDisplayName, false);
                    SubstituteSingle.Parent = this;
                    SetMpProperty(SubstituteSingle, false);

                    SetPlatformPropertiesAfterApplicationWasAdded();
                    this.OnPropertyChanged("ActiveVariableDescriptionInternal");
                    this.OnPropertyChanged("MeasurementService");

                    // The event is raised twice, first with a null application and then with an
                    // empty string, so listeners get both forms.
                    if (VaribleDescriptionChanged != null)
                    {
                        VaribleDescriptionChangedEventArgs args = new VaribleDescriptionChangedEventArgs(null);
                        VaribleDescriptionChanged(this, args);

                        args.Application = string.Empty;
                        VaribleDescriptionChanged(this, args);
                    }
                }
            }
            else
            {
                // No AssignmentConfiguration section means the file uses the old layout, and the
                // whole experiment is read by DeserializeOldExperiment instead.
                oldExpFormat = true;
            }


            // the other sections are platform specific
            if (!oldExpFormat)
            {
                String sName = SerializeSectionGeneralSettings;
                if (oSerializeExtStream.OpenSection(ref sName) == 0)
                {
                    this.GeneralSettingsInternal.Deserialize(oSerializeExtStream);
                    oSerializeExtStream.CloseSection();
                }

                // Extension specific properties serialization
                sName = SerializeSubstituteFactory;
                // When this section is missing, the loop below runs one level higher.
                bool factoryOpened = oSerializeExtStream.OpenSection(ref sName) == 0;
                try
                {
                    // A null name makes OpenSection open the next subsection in order and report
                    // its name back; it is reset to null after every pass so the loop keeps
                    // walking forward instead of reopening one name.
                    sName = null;//only one section
                    // loop over all substitute sections
                    while (oSerializeExtStream.OpenSection(ref sName) == 0)
                    {
                        try
                        {

                        // Only sections named by SerializeSubstitute are read as members; any
                        // other subsection is skipped, but the finally below still closes it so
                        // the reader stays in step.
                        if (!string.IsNullOrEmpty(sName) && sName.Equals(SerializeSubstitute))
                        {
                            String sPlatformName = ReadPlatformName(oSerializeExtStream);
                            String sPlatformType = ReadPlatformType(oSerializeExtStream);
                            string sDisplayName = ReadPropertyValue(oSerializeExtStream, SerializeDisplayName);

                            if (string.IsNullOrEmpty(sDisplayName))
                            {
                                sDisplayName = sPlatformName;
                            }

                            //It may be that a entry was already created and placed in the MemberCollection. we need to check this first  
                            //before creating another one.
                            List<PlatformBaseSubstitute> addMemberCollectionEntries = new List<PlatformBaseSubstitute>();
                            if (sPlatformName != null && sPlatformType != null && sDisplayName != null)
                            {
                                PlatformBaseSubstitute sub = null;
                                // A member with this experiment name may already be in
                                // MemberCollection, so it is reused and read again instead of
                                // being added twice.
                                if (MemberCollection.Find(o => o.PoExperimentName == sPlatformName) == null)
                                {
                                    // The stored platform type is an integer written as text;
                                    // int.Parse throws on anything else, and the exception leaves
                                    // this method through the finally blocks.
                                    SetSubstituteTypeByPlatformTypeEnum((PfmPlatformType)(int.Parse(sPlatformType)));
                                    sub = SubstituteFactory.CreatePlatformSubstitute(SubstituteType, this, sPlatformName, sDisplayName, true);
                                    addMemberCollectionEntries.Add(sub);
                                }
                                else
                                {
                                    sub = (PlatformBaseSubstitute)MemberCollection.Find(o => o.PoExperimentName == sPlatformName);
                                }

                                // The substitute reads its own data from the open Substitute
                                // section, so it must run before the section is closed in the
                                // finally above.
                                sub.Deserialize(stream);
                                SetMpProperty(sub, true);

                                // get stored VarDescPartName if any available for substitutes
                                string variableDescPartName = ReadPropertyValue(oSerializeExtStream, SerializeVarDescPartName);
                                if (!string.IsNullOrEmpty(variableDescPartName) && variableDescPartName != "-1")
                                {
                                    SetSubstituteVarDescPartName(sub, variableDescPartName);
                                }
                            }

                            // Only newly created substitutes are added here; reused ones are
                            // already in the collection. An empty list is passed when nothing new
                            // was created.
                            MemberCollection.Add(addMemberCollectionEntries, true);
                        }
                        }
                        finally
                        {
                            // Each subsection opened by the loop is closed here even when reading
                            // it throws, so the next OpenSection starts from the SubstituteFactory
                            // level again.
                            oSerializeExtStream.CloseSection();
                            sName = null;
                        }
                    }
                }
                finally
                {
                        // Closes the SubstituteFactory section where it was opened.
                        if (factoryOpened)
                        {
                            oSerializeExtStream.CloseSection();
                        }
                }
                #region Special items deserialization
                // Lets a derived class read its own sections after the members. The result is
                // ignored and does not change the returned value.
                DeserializeSpecialItems(oSerializeExtStream);
                #endregion extension specific properties deserialization

            }
            else
            {
                //that should be the old format type
                bRetVal = DeserializeOldExperiment(oSerializeExtStream);
            }
            return bRetVal;
        }

        /// <summary>
        /// Sets the substitute type for the given platform type.
        /// </summary>
        protected virtual void SetSubstituteTypeByPlatformTypeEnum(PfmPlatformType platformType)
        {

        }

        /// <summary>
        /// Read the property from stream.
        /// </summary>
        /// <param name="stream">The serialized stream.</param>
        /// <param name="key">The property name.</param>
        /// <returns>The read property value</returns>
        private string ReadPropertyValue(IDSSerializeExt stream, string key)
        {
            // ReadData may give back a value that is not a string; the as-cast turns that into
            // null, which callers check with IsNullOrEmpty.
            object onlyObject = string.Empty;
            stream.ReadData(ref key, out onlyObject);
            return onlyObject as string;
        }
        #endregion Serialization
    }
}
