/*
 * Adapts one platform member to the host's COM device, calibration, measurement, data-logging and
 * property interfaces, mostly by forwarding each call to the wrapped COM device in ComDevice or to
 * the owning Parent, passing itself as context. A derived class supplies the COM device and the
 * platform type, while Parent, FeatureManager and Node are assigned from outside. Variable
 * descriptions enter through PutVariableDescription, which stores them, hands them to the device
 * and updates Parent and the tree node. Data logging keeps a template configuration from
 * ConfigureDataLogger that the later prepare, finalize and deactivate calls consume. Nested
 * descriptors let a property grid show the assigned platform's settings in place of this object's.
 */
#pragma warning disable CS0618
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Reflection;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.Serialization;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.Types.Utilities;
using System.Runtime.InteropServices.ComTypes;
using torneTec.ControlDesk.DataLogging;
using torneTec.PlatformAdapterObjects.DataLogger;
using System.Collections.Generic;
using torneTec.PlatformAdapterObjects.Properties;
using torneTec.Common.ServiceProviderInterfaces;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.ControlDesk.VariablesManagementInterfaces;
using torneTec.ControlDesk.VariablesManagementInterfaces.Model;
using System.Linq;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.Common.Automation;
using torneTec.Common.VariableFramework.VariableDescriptionModel;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.Visualization.PropertyGrid;
using torneTec.PlatformAdapterObjects.Interfaces;
using torneTec.ControlDesk.Devices.Capabilities;
using torneTec.ControlDesk.Devices.NavigatorItem;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// base class for all substitute classes
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeConverter(typeof(SubstituteTypeconverter))]
    [ComSourceInterfaces(typeof(IDeviceDataSink), typeof(IDeviceDataSink2), typeof(IMeasurementDeviceEvents))]
    public abstract class PlatformBaseSubstitute : IPrepareCalibrationMeasurement, COORDINAOTRINTERFACESLib2.IVariableSetEvents, torneTec.PlatformManagement.Automation.IPmSubstitutePlatform, IBasePlatform
    , ICalibrationCapabilities
        , ICaptureCapabilities
        , ICommonPlatform, IDataLoggingConfiguration
        , IDeviceCalibration
        , IDeviceCalibration2
        , IDeviceCalibration3
        , IDeviceCalibration4

        , IDeviceDataSink
        , IDeviceDataSink2

        , IMeasurementDeviceEvents

        , IDeviceMeasurement
        , IDeviceMeasurement2
        , IDeviceMeasurement3
        , IDeviceMemorySegments
        , IDevicePlatformNG
        , IDeviceProperties
        , IDeviceProperties2
        , IDeviceState
        , IDeviceState2
        , IExperimentTree
        , IExtensionInformation
        , IMeasurementConfiguration
        , IPlatformInformation
        , IPlatformObject
        , IPlatformObjectBase
        , IDisposable
        , INotifyPropertyChanged
        , IVariableDescriptionNavigatorItemProvider
        , IPlatformProperties
        , IReferenceClock
        , ITimeStampConverter
        , IVariableObserver
        , _Device

    {
        #region Static members
        // the following Tags are used by Serialize and DeSerialize
        /// <summary>
        /// Serialization tag for the Device Name
        /// </summary>
        public const string SerializeDeviceName = "DeviceName";
        /// <summary>
        /// Serialization tag for the Device type
        /// </summary>
        public const string SerializeDeviceType = "DeviceType";
        /// <summary>
        /// Serialization tag for the DisplayName
        /// </summary>
        public const string SerializeDisplayName = "DisplayName";
        /// <summary>
        /// Serialization tag for the section properties
        /// </summary>
        public const string SerializeSectionProperties = "DeviceConfiguration";
        /// <summary>
        /// Serialization tag for the stored variable description part name
        /// </summary>
        public const string SerializeVarDescPartName = "VarDescPartName";
        /// <summary>
        /// Serialization tag for the substitute section
        /// </summary>
        public const string SerializeSubstitute = "Substitute";

        #endregion

        #region fields
        /// <summary>
        /// Owner that receives the measurement, raster and synchronisation calls this object cannot
        /// serve itself; each forwarding call passes this instance so the owner knows which member
        /// is calling. It is exposed through the Parent property, and most members dereference it
        /// without a null check.
        /// </summary>
        private IExtensionSubstituteAccess parent;
        /// <summary>
        /// Interface to the component device object.
        /// </summary>
        private _Device comDevice;
        /// <summary>
        /// Becomes false whenever PutVariableDescription starts handling a new description and true
        /// again in VOCOnNewVardescHandlingFinished, so the pair marks whether the device has
        /// finished with the current description.
        /// </summary>
        private bool varDescHandlingFinished = false;
        /// <summary>
        /// Connection-point cookie for the variable set's event sink; zero means no advise is
        /// active, which is why the unadvise method checks it and resets it to zero afterwards.
        /// </summary>
        private int bufferOverflowCPCookie = 0;
        /// <summary>
        /// Cookies returned by AdviseToConnectionPoint for the three COM device connection points;
        /// UnadviceFromConnectionPoint hands the same values back to Unadvise, so they must stay
        /// untouched between the two calls.
        /// </summary>
        private int iDataSinkCookie;
        private int iDataSink2Cookie;
        private int iMeasurementDeviceEventsCookie;
        /// <summary>
        /// Single backing field shared by PoExperimentName, PlatformName and DeviceName, so setting
        /// any of them changes what the others return; only the DeviceName setter also pushes the
        /// value to the COM device.
        /// </summary>
        private string name;
        /// <summary>
        /// Current variable description in its VD form, set only through SetVariableDescription;
        /// null means no description is assigned, and several data-logging members read its first
        /// device info without checking for that.
        /// </summary>
        private IVDVariableDescription legacyVariableDescription;
        /// <summary>
        /// Key used by MakeJSONConfiguration when saving the logger configuration; the base
        /// GetIDFromVarDesc resets it to empty each time a variable description is put, and derived
        /// classes may fill it instead.
        /// </summary>
        private string identifier = string.Empty;
        #endregion

        #region protected properties
        /// <summary>
        /// Derived classes implement this to supply the COM device; nearly every forwarding member
        /// below casts ComDevice to a device interface and calls it directly.
        /// </summary>
        public abstract void CreateComDevice();

        /// <summary>
        /// Read back through PlatformType and written by Serialize as its integer value, so each
        /// derived class decides the platform type that is stored in the experiment.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public abstract PfmPlatformType ProvidedPlatformType { get; }

        /// <summary>
        /// Set through the write-only FeatureManager property; StateChanged and
        /// GetParentNavigatorItemForVariableDescription query features from it without checking it
        /// for null.
        /// </summary>
        protected IFeatureManager FeatureManagerInternal { get; set; }
        protected STAInvoker StaInvoker { get; } = new STAInvoker();

        /// <summary>
        /// Returns the automation facade type for this substitute; derived classes can override it
        /// to expose a different facade.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual System.Type FacadeType
        {
            get
            {
                return typeof(SubstituteAutomationFacade_IPmSubstitutePlatform);
            }
        }

        /// <summary>
        /// Experiment tree node for this member; PutVariableDescription updates its EnabledState
        /// and refreshes it, and DisplayName reads its text, both only when it is set.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public ExperimentNode Node { get; set; }

        /// <summary>
        /// Creates a fresh service provider on each call and looks the service up by the GUID of
        /// the interface type T, so T must be a COM interface type; the caller casts the returned
        /// object.
        /// </summary>
        protected object GetFromServiceProvider<T>()
        {
            return ((ISpServiceProvider)new torneTec.Common.ServiceProvider.ServiceProvider()).GetService(typeof(T).GUID);
        }
        #endregion

        #region Serialization

        /// <summary>
        /// Router for the device specific serializer
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public virtual bool Deserialize(object stream)
        {
            // Starts from success and ANDs in each step, so any later step that returns false
            // makes the whole result false.
            bool isOK = true;

            // The base class reads nothing itself; all device-specific data comes from the derived
            // DeserializeSpecialItems.
            isOK &= DeserializeSpecialItems(stream);

            return isOK;
        }

        /// <summary>
        /// The platform substitute uses usually a different set of serialized atributes.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        protected virtual bool DeserializeSpecialItems(object stream)
        {
            // Base implementation reads nothing and reports success; derived classes override it
            // to read their own entries.
            return true;
        }

        /// <summary>
        /// Router for the device specific deserializer
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public virtual bool Serialize(object stream)
        {
            // The stream is expected to support the extended serialization interface; the whole
            // layout is written through that interface.
            IDSSerializeExt sr = stream as IDSSerializeExt;

            string sectionName = SerializeSubstitute;
            // Everything is written inside a Substitute section; when opening it does not return
            // zero, nothing is written and false is returned.
            int hr = sr.NewSection(sectionName);
            if (hr == 0)
            {
                sr.WriteData(SerializeDeviceName, PlatformName);
                // The platform type is stored as the decimal string of its integer value.
                sr.WriteData(SerializeDeviceType, ((int)PlatformType).ToString());
                sr.WriteData(SerializeDisplayName, PoDisplayName);
                var name = VariableDescriptionPartName;
                // An empty or missing part name is stored as the string -1 so the entry is always
                // present in the section.
                if (string.IsNullOrEmpty(name))
                {
                    name = "-1";
                }
                sr.WriteData(SerializeVarDescPartName, name);


                // Save device properties
                sectionName = SerializeSectionProperties;
                // Writes a nested properties section that stays empty; it is closed immediately
                // when it opens successfully.
                hr = sr.NewSection(sectionName);
                if (hr == 0)
                {
                    // store to open as empty section

                    sr.CloseSection();
                }

                // Derived data is written after the properties section and before the outer
                // section closes, so it lands inside the Substitute section.
                SerializeSpecialItems(stream);
                // Closes the outer Substitute section; this runs whenever the outer section
                // opened, even if the nested one did not.
                sr.CloseSection();
            }

            // When the outer section opened, hr at this point holds the nested section's result,
            // so the return value reports that second NewSection call.
            return hr == 0;
        }

        /// <summary>
        /// the platform sustitute uses usually a different set of serialized atributes.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        protected virtual bool SerializeSpecialItems(object stream)
        {
            // Base implementation writes nothing and reports success; derived classes override it
            // to add their own entries inside the Substitute section.
            return true;
        }

        /// <summary>
        /// Deserialize things which are part of the old experiment format.
        /// </summary>
        /// <param name="stream"></param>
        public virtual void DeserializeOldExperiment(IDSSerializeExt stream)
        {
            // The whole section walk is wrapped in try/finally, so CloseSection runs once at the
            // end when the properties section was opened.
            if (stream == null)
                return;

            // Tracks whether the properties section opened, so the outer finally closes it only in
            // that case.
            bool opened = false;
            try
            {
                string s = stream.SectionName;

                // The current section name is overwritten at once, so OpenSection is always asked
                // for the properties section by its fixed tag.
                s = SerializeSectionProperties;
                // Assigns both flags at once: opened decides the final CloseSection, while hr
                // drives the loop below.
                bool hr = opened = stream.OpenSection(ref s) == 0;
                if (hr)
                {

                    // Iterate over all found subattribute sections.
                    s = null;
                    // A null name asks OpenSection for the next child section and returns that
                    // child's name in s, so each pass visits one sub-section.
                    hr = stream.OpenSection(ref s) == 0;
                    while (hr)
                    {
                        try
                        {
                            // A nameless child is skipped; continue still runs the finally block,
                            // which closes it and opens the next one.
                            if (string.IsNullOrEmpty(s)) continue;
                            bool useAsProperty = true;

                            // Each child holds its value under the PropertyValue entry; a missing
                            // value leaves sPropertyValue null, and the handlers below receive
                            // that null.
                            string PropertyValue = "PropertyValue";
                            object val = null;
                            string sPropertyValue = null;
                            stream.ReadData(ref PropertyValue, out val);
                            if (val != null)
                                sPropertyValue = val.ToString();

                            // Children whose names contain Assignment or ProcessorName go to the
                            // assignment handler and are kept out of the property handler.
                            if (s.Contains("Assignment") || s.Contains("ProcessorName"))
                            {
                                DeserializeOldAssignment(s, sPropertyValue);
                                useAsProperty = false;
                            }

                            // Any child not claimed as an assignment is treated as a plain device
                            // property.
                            if (useAsProperty)
                            {
                                DeserializeOldProp(s, sPropertyValue);
                            }
                        }
                        finally
                        {
                            // Runs for every visited child, including skipped ones and ones that
                            // threw, so each opened child is closed before the next is requested;
                            // the loop ends when OpenSection no longer returns zero.
                            stream.CloseSection();
                            s = null;
                            hr = stream.OpenSection(ref s) == 0;
                        }
                    }
                }

            }
            finally
            {
                // Closes the properties section opened above, even when a child handler threw.
                if (opened)
                {
                    stream.CloseSection();
                }
            }
        }

        /// <summary>
        /// There may be a difference between a simple adapter device and a combined one, e.g. getting a hardware tree.
        /// </summary>
        /// <param name="section"></param>
        /// <param name="value"></param>
        protected virtual void DeserializeOldProp(string section, string value)
        {
            // Maps one stored old-format property name to a device property through the
            // string-keyed SetProperty, which forwards to the COM device's property interface.
            // Names not listed are ignored.
            int intval = 0;
            switch (section)
            {
                case "AutomaticReconnectBehaviour":
                    {
                        // A default is written first and overwritten only when the value parses,
                        // so a missing or non-numeric value still leaves a defined setting; for
                        // example the string 2 ends as OnlineCalibrationBehavior value 2.
                        SetProperty("AutomaticReconnectBehaviour", (torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior)DeviceAutomaticReconnectBehaviour.DeviceAutomaticReconnectDoNothing);
                        if (int.TryParse(value, out intval))
                        {
                            SetProperty("AutomaticReconnectBehaviour", (torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior)intval);
                        }
                        break;
                    }
                case "AutomaticReconnectConcept":
                    {
                        // Same default-then-override pattern as above, applied to the reconnect
                        // concept.
                        SetProperty("AutomaticReconnectConcept", DeviceAutomaticReconnectConcept.AllowDeviceToUseAppDataAfterReconnecting);
                        if (int.TryParse(value, out intval))
                        {
                            SetProperty("AutomaticReconnectConcept", (DeviceAutomaticReconnectConcept)intval);
                        }
                        break;
                    }
                case SerializeDeviceName:
                    {
                        SetProperty(SerializeDeviceName, value);
                        break;
                    }
                case "DeviceTypeValue":
                    {
                        SetProperty("DeviceTypeValue", value);
                        break;
                    }
                case SerializeDeviceType:
                    {
                        // The type string is stored only when it parses as an integer; otherwise
                        // the property is left unchanged.
                        if (int.TryParse(value, out intval))
                        {
                            SetProperty(SerializeDeviceType, value);
                        }
                        break;
                    }
                case "HexFile":
                    {
                        SetProperty("HexFile", value);
                        break;
                    }
                case "LegacyVariableDescription":
                    {
                        // The old entry name is stored under the current property name
                        // VariableDescription.
                        SetProperty("VariableDescription", value);
                        break;
                    }
                case "SynchronisationTyp":
                    {
                        if (int.TryParse(value, out intval))
                        {
                            // Numeric entries like this one are converted to int before storing
                            // and skipped when they do not parse.
                            SetProperty("SynchronisationTyp", intval);
                        }
                        break;
                    }
                case "BLOBKey":
                    {
                        SetProperty("BLOBKey", value);
                        break;
                    }
                case "NetworkClient":
                    {
                        SetProperty("NetworkClient", value);
                        break;
                    }
                case "QuickStartEnabled":
                    {
                        SetProperty("QuickStartEnabled", value);
                        break;
                    }
                case "CrossReadEnabled":
                    {
                        SetProperty("CrossReadEnabled", value);
                        break;
                    }
                case "DeviceApplicationConcept":
                    {
                        if (int.TryParse(value, out intval))
                        {
                            SetProperty("DeviceApplicationConcept", (DeviceCalibrationConcepts)intval);
                        }
                        break;
                    }
                case "DeviceConfigurationVersion":
                    {
                        if (int.TryParse(value, out intval))
                        {
                            SetProperty("DeviceConfigurationVersion", intval);
                        }
                        break;
                    }
                case "EPKImage":
                    {
                        SetProperty("EPKImage", value);
                        break;
                    }
                case "EPKA2L":
                    {
                        SetProperty("EPKA2L", value);
                        break;
                    }
                case "EPKCheckResult":
                    {
                        SetProperty("EPKCheckResult", value);
                        break;
                    }
                case "NumberOfVariableDescriptions":
                    {
                        if (int.TryParse(value, out intval))
                        {
                            SetProperty("NumberOfVariableDescriptions", intval);
                        }
                        break;
                    }
                case "DeviceExperimentVersion":
                    {
                        // Defaults to experiment version 2.0 and overrides only when the stored
                        // value parses as an integer.
                        SetProperty("DeviceExperimentVersion", DSTEnumDeviceExperimentVersion.DS_DEVICE_EXP_VER_2_0);
                        if (int.TryParse(value, out intval))
                        {
                            SetProperty("DeviceExperimentVersion", (DSTEnumDeviceExperimentVersion)intval);
                        }
                        break;
                    }
                case "DeviceDefaultResourceName":
                    {
                        SetProperty("DeviceDefaultResourceName", value);
                        break;
                    }
                case "CreateNewMemorySegments":
                    {
                        if (int.TryParse(value, out intval))
                        {
                            // Stored integers become booleans, any non-zero value counting as
                            // true; for example 1 or 5 become true and 0 becomes false, and an
                            // unparsable value leaves the property unchanged.
                            SetProperty("CreateNewMemorySegments", intval != 0);
                        }
                        break;
                    }
                case "ReplacedVariableDescription":
                    {
                        SetProperty("ReplacedVariableDescription", value);
                        break;
                    }
                case "EnableVerificationMsg":
                    {
                        if (int.TryParse(value, out intval))
                        {
                            SetProperty("EnableVerificationMsg", intval != 0);
                        }
                        break;
                    }
                case "ParametersOutsideMemorySegments":
                    {
                        if (int.TryParse(value, out intval))
                        {
                            SetProperty("ParametersOutsideMemorySegments", intval != 0);
                        }
                        break;
                    }
                case "EnableSecondCRC":
                    {
                        if (int.TryParse(value, out intval))
                        {
                            SetProperty("EnableSecondCRC", intval != 0);
                        }
                        break;
                    }
                case "EnableVariableObserver":
                    {
                        if (int.TryParse(value, out intval))
                        {
                            SetProperty("EnableVariableObserver", intval != 0);
                        }
                        break;
                    }
                case "ObserveMeasurementsOnline":
                    {
                        if (int.TryParse(value, out intval))
                        {
                            SetProperty("ObserveMeasurementsOnline", intval != 0);
                        }
                        break;
                    }
                case "DeviceFileFilter":
                    {
                        SetProperty("DeviceFileFilter", value);
                        break;
                    }

            }
        }

        /// <summary>
        /// A simple device does not use this. Only the substitute class.
        /// </summary>
        /// <param name="section"></param>
        /// <param name="sPropertyValue"></param>
        protected virtual void DeserializeOldAssignment(string section, string sPropertyValue)
        {
        }

        #endregion // serialization

        [System.ComponentModel.Browsable(false)]
        public virtual bool IsVarDescActive
        {
            get
            {
                // Returns false when no description is assigned, when it is not in the VD form, or
                // when its information object is null; otherwise the result depends only on the
                // active option bit in OptionsBitfield.
                if (VariableDescription != null)
                {
                    IVDVariableDescription vdVarDesc = VariableDescription as IVDVariableDescription;
                    if (vdVarDesc != null)
                    {
                        var info = vdVarDesc.Information;
                        if (info != null)
                            if ((info.OptionsBitfield & (uint)DSVerrideVariableOption.DSVVOActive) == 0)
                                return true;
                            else
                                return false;
                    }
                }

                return false;
            }
        }

        internal IHardwareNode GetProcessorNode()
        {
            IHardwareNode processorNode = null;
            // The direct cast requires this instance to implement IPlatformAssignment2 and throws
            // otherwise; a platform that is not a hardware tree yields null.
            var tree = ((IPlatformAssignment2)this).AssignedPlatform as IHardwareTree;

            if (tree != null)
            {
                // Takes the first node whose hardware type is ProcessorBoard, or null when the
                // tree has none.
                processorNode = tree.FindNodes(node => node.HardwareType == "ProcessorBoard").FirstOrDefault();
            }

            return processorNode;
        }

    #region Variable description stuff

        /// <summary>
        /// Compatibility: Use substituteItem.PutVariableDescription for the derived class in substituteItem.
        /// See DD for information.
        /// </summary>
        /// <param name="varDesc"></param>
        public void InsertVariableDescription(object varDesc)
        {
            // The argument goes by reference to the COM device's InsertDeviceInfo, but any
            // replacement written back only changes the local parameter and does not reach the
            // caller.
            InsertDeviceInfo(ref varDesc);
        }

        /// <summary>
        /// See DD for information.
        /// </summary>
        /// <param name="variableDescription"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public virtual int PutVariableDescription(object variableDescription, object context)
        {
            // Runs when a new description arrives or when null clears a stored one; putting null
            // while nothing is stored does nothing and still returns 0.
            if (variableDescription != null || (variableDescription == null && legacyVariableDescription != null))
            {
                // Cleared before the device sees the new description, so VarDescHandlingFinished
                // reads false until VOCOnNewVardescHandlingFinished reports completion.
                varDescHandlingFinished = false;

                // Stored first, so the forwarding, identifier and node steps below all see the new
                // description; an unsupported description type throws here before the device is
                // touched.
                SetVariableDescription(variableDescription);
                // Without a COM device the description is only stored, and the parent and node
                // updates still run.
                if (comDevice != null)
                {
                    comDevice.PutVariableDescription(variableDescription, context);
                }

                // Recomputes Identifier from the description just stored; the base version resets
                // it to empty.
                GetIDFromVarDesc();

                // A new description registers this member with the parent's DAQ system, while
                // clearing removes it from the measurement configuration.
                if (variableDescription != null)
                {
                    Parent.AddMemberToDaqSystem(this);
                }
                else
                {
                    Parent.RemoveMemberFromMeasurementConfig(this);
                }

                // The tree node's enabled state mirrors IsVarDescActive, and the refresh makes the
                // change visible.
                if (Node != null)
                {
                    if (!IsVarDescActive)
                    {
                        Node.SetProperty("EnabledState", false);
                    }
                    else
                    {
                        Node.SetProperty("EnabledState", true);
                    }
                    Node.Refresh();
                }

            }

            return 0;
        }

        /// <summary>
        /// Forwarded to the device only when both a context and a device exist; otherwise it
        /// reports 0 without doing anything.
        /// </summary>
        public virtual int SwitchTransportLayer(object context)
        {
            if (context != null && comDevice != null)
                return comDevice.SwitchTransportLayer(context);

            return 0;
        }

        /// <summary>
        /// Base version ignores the description and reports 0; derived classes can override it.
        /// </summary>
        public virtual int UpdateRasters(object variableDescription)
        {
            return 0;
        }

        /// <summary>
        /// Base version clears the identifier; derived classes override it to take one from the
        /// current variable description, which MakeJSONConfiguration then uses as its save key.
        /// </summary>
        protected virtual void GetIDFromVarDesc()
        {
            Identifier = string.Empty;
        }

        public int Verify()
        {
            // Forwarded to the COM device without a null check, so a device must be assigned.
            return comDevice.Verify();
        }

    #endregion



        #region IPlatformObject

        /// <summary>
        /// called from enty
        /// </summary>
        public void PreparePlatform()
        {

        }

        #endregion

        #region Helper functions
        /// <summary>
        /// Copies nothing; PropertyChanged is checked and invoked directly with the given property
        /// name.
        /// </summary>
        protected void OnPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Call this to register additional events at the experiment generator
        /// </summary>
        /// <param name="experimentAdapter"></param>
        public virtual void RegisterEvents(ExtensionNGBase experimentAdapter)
        {

        }


        /// <summary>
        /// Call this to DeRegister events at the experiment generator
        /// </summary>
        /// <param name="experimentAdapter"></param>
        public virtual void DeRegisterEvents(ExtensionNGBase experimentAdapter)
        {

        }
        #endregion // helper functions


        public void adviseForBufferOverflowConnectionPoint()
        {
            // Stores the returned cookie so the unadvise method can later detach this sink.
            doForBufferOverflowConnectionPoint(cp => cp.Advise(this, out bufferOverflowCPCookie));
        }

        public void unadviseFromBufferOverflowConnectionPoint()
        {
            // Only detaches when a cookie is held, and resets it to zero so a second call is a
            // no-op.
            if (bufferOverflowCPCookie != 0)
            {
                doForBufferOverflowConnectionPoint(cp => cp.Unadvise(bufferOverflowCPCookie));
                bufferOverflowCPCookie = 0;
            }
        }

        /// <summary>
        /// Routes a detected overflow through the same path as the event callback, ending at
        /// Parent.
        /// </summary>
        public void SignalBufferOverflowDetected(double timestamp)
        {
            OnPlatformMeasurementBufferOverflowDetected(timestamp);
        }

        public int OnPlatformMeasurementBufferOverflowDetected(double timestamp)
        {
            return Parent.OnPlatformMeasurementBufferOverflowDetected(timestamp);
        }

        /// <summary>
        /// Locates the variable set whose DeviceName equals this PlatformName and runs the action
        /// on its IVariableSetEvents connection point; any missing link in that chain silently
        /// skips the action.
        /// </summary>
        private void doForBufferOverflowConnectionPoint(Action<IConnectionPoint> action)
        {
            var variableCoordinator = (COORDINAOTRINTERFACESLib2._VariableObjectCoordinator)GetFromServiceProvider<COORDINAOTRINTERFACESLib2._VariableObjectCoordinator>();
            if (variableCoordinator != null)
            {
                var variableSets = variableCoordinator.VariableSets as COORDINAOTRINTERFACESLib2._VariableSets;
                COORDINAOTRINTERFACESLib2._VariableSet variableSet = null;
                // Stops at the first variable set with a matching device name, so duplicate names
                // resolve to the earliest one in enumeration order.
                foreach (var item in variableSets)
                {
                    if (((COORDINAOTRINTERFACESLib2._VariableSet)item).DeviceName == PlatformName)
                    {
                        variableSet = item as COORDINAOTRINTERFACESLib2._VariableSet;
                        break;
                    }
                }

                if (variableSet != null)
                {
                    var cpc = variableSet as IConnectionPointContainer;
                    if (cpc != null)
                    {
                        // The connection point is looked up by the GUID of the event interface
                        // this class implements, so advising registers this object as that sink.
                        var iid = typeof(COORDINAOTRINTERFACESLib2.IVariableSetEvents).GUID;
                        IConnectionPoint cp = null;
                        cpc.FindConnectionPoint(ref iid, out cp);
                        if (cp != null)
                        {
                            action(cp);
                        }
                    }
                }
            }
        }

    #region IDSPlatformAdapterObjects

        [System.ComponentModel.Browsable(false)]
        public object ActiveVariableDescription
        {
            get
            {
                // Searches every platform of the active experiment for a sub variable description
                // whose MemberPlatformId equals this member's experiment name, and lets the tool
                // resolve the first match; with no match it returns null.
                var variablesManagement = ServiceAccess.GetService<IVariablesManagement>();
                var vdTool = ServiceAccess.GetService<IVariablesManagementToolAutomationProvider>();
                var subVariable = variablesManagement.ActiveExperiment.Platforms.Values
                    .Where(p => p.ActiveVariableDescription != null)
                    .SelectMany(p => p.ActiveVariableDescription.SubVariableDescriptions)
                    .Where(s => s.MemberPlatformId == this.PoExperimentName).FirstOrDefault();
                if (subVariable != null)
                    return vdTool.GetActiveVariableDescription(subVariable);
                else
                    return null;
            }
        }
    #endregion

    #region IDSPlatformObject
        /// <summary>
        /// Compatibility.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string DisplayName
        {
            get
            {
                // Empty string when no tree node is set, otherwise the node's display text.
                string name = string.Empty;
                    
                if (Node != null)
                    name = Node.NodeDisplayText;
                
                return name;
            }
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public String Name
        {
            get
            {
                // Returns the display name, not the experiment name kept in the name field.
                return this.PoDisplayName;
            }
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public torneTec.PlatformManagement.Automation.PlatformType Type
        {
            get
            {
                // Converts the internal platform type to the automation enum by integer value.
                return (torneTec.PlatformManagement.Automation.PlatformType)PlatformType;
            }
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public object VariableDescriptions
        {
            get
            {
                object varDesc = null;

                IVariablesManagement vdProvider = ServiceAccess.GetService<IVariablesManagement>();
                IVariablesManagementToolAutomationProvider vdTool = ServiceAccess.GetService<IVariablesManagementToolAutomationProvider>();

                // The parent must also be an IPlatformObject; its experiment name is the key into
                // the active experiment's platform collection.
                var parrentName = ((IPlatformObject)Parent).PoExperimentName;

                IExperimentPlatform platform = vdProvider.ActiveExperiment.Platforms[parrentName];
                // Asks the tool for this member's descriptions within the parent platform, keyed
                // by this member's experiment name.
                varDesc = vdTool.GetVariableDescriptions(platform, this.PoExperimentName);

                // A null result is reported as a COMException rather than returned.
                if (varDesc == null)
                    throw new System.Runtime.InteropServices.COMException();

                return varDesc;
            }
        }
    #endregion

    #region ICommonPlatform
        /// <summary>
        /// Compatibility.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public torneTec.PlatformManagement.Automation.Capabilities Capabilities
        {
            // Always reports online and offline calibration, whatever the device supports.
            get { return torneTec.PlatformManagement.Automation.Capabilities.CalibrationOnline | torneTec.PlatformManagement.Automation.Capabilities.CalibrationOffline; }
        }
        /// <summary>
        /// Compatibility.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public torneTec.PlatformManagement.Automation.ConnectionState ConnectionState
        {
            get
            {
                // Connected means an assigned platform exists; substitutes that do not implement
                // IPlatformAssignment2 throw NotSupportedException instead of reporting a state.
                if (this is IPlatformAssignment2)
                {
                    if (((IPlatformAssignment2)this).AssignedPlatform != null)
                        return torneTec.PlatformManagement.Automation.ConnectionState.Connected;
                    else
                        return torneTec.PlatformManagement.Automation.ConnectionState.Disconnected;
                }
                else
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        ///  Compatibility.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsAssignable
        {
            get
            {
                // This substitute always reports itself as not assignable.
                return false;
	        }
        }

        /// <summary>
        ///  Compatibility.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string UniqueName
        {
            get
            {
                // The unique name is the assigned platform's PoName, or empty when nothing is
                // assigned or assignment is not supported.
                var assignableObject = this as IPlatformAssignment2;
                if (assignableObject != null && assignableObject.AssignedPlatform != null)
                    return ((IPlatformObjectBase)assignableObject.AssignedPlatform).PoName;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public torneTec.InterfaceDefinitions.PlatformManagement.Internal.IPlatformFacade AssignedPlatforms
        {
            get
            {
                // Any exception, including a failed cast to IPlatformAssignment2, makes the
                // property return null instead of throwing, which keeps the property grid working
                // for unassigned substitutes.
                try
                {
                    torneTec.InterfaceDefinitions.PlatformManagement.Internal.IPlatformFacade platform = null;
                    var tree = ((IPlatformAssignment2)this).AssignedPlatform as IHardwareTree;
                    if (tree != null)
                    {
                        // Same ProcessorBoard search as GetProcessorNode; the configuration facade
                        // of the first such node is what the grid shows.
                        var hwNode = tree.FindNodes(
                            delegate(IHardwareNode node)
                            {
                                return node.HardwareType == "ProcessorBoard";
                            }
                        ).FirstOrDefault();

                        if (hwNode != null)
                        {
                            // A node whose configuration facade is not an IPlatformFacade also
                            // yields null.
                            platform = (hwNode.GetPropertyFacade(PropertyFacadeType.ConfigurationFacade)
                                      as torneTec.InterfaceDefinitions.PlatformManagement.Internal.IPlatformFacade);
                        }
                    }
                    return platform;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The assigned platform's grid object; SubstituteTypeconverter shows its properties in its place.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public torneTec.InterfaceDefinitions.PlatformManagement.Internal.IPlatformFacade AssignedPlatformXGrid => AssignedPlatforms;

        /// <summary>
        /// Compatibility.
        /// </summary>
        public void Connect()
        {
            // Throws only when called through automation; interactive callers get a no-op.
            if (AutomationFlag.IsAutomated)
                throw new System.Runtime.InteropServices.COMException(Resources.IDS_EXCEPTION_NOT_VALID);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        public void Disconnect()
        {
            if (AutomationFlag.IsAutomated)
                throw new System.Runtime.InteropServices.COMException(Resources.IDS_EXCEPTION_NOT_VALID);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public object GetPlatformObjectByName(string name, string type)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Forwarding to parent.
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public object GetPlatformState(PlatformStates state)
        {
            // The parent answers the state query, with this instance passed to identify the
            // member.
            return this.Parent.GetPlatformState(state, this);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="manageResources"></param>
        public void HandleRessources(bool manageResources)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public torneTec.PlatformManagement.Automation.Capabilities PoCapabilities
        {
            get { throw new NotSupportedException(); }
        }


        torneTec.InterfaceDefinitions.PlatformManagement.PfmCapabilities IBasePlatform.PoCapabilities
        {
            get
            {
                // Reading this through IBasePlatform goes through PoCapabilities above, so it
                // raises the same NotSupportedException.
                return (InterfaceDefinitions.PlatformManagement.PfmCapabilities)PoCapabilities;
            }
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="GUID"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool QueryInterfaceSupport(Guid GUID, out object result)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="state"></param>
        /// <param name="stateValue"></param>
        public void SetPlatformState(PlatformStates state, object stateValue)
        {
            throw new NotSupportedException();
        }

    #endregion

    #region ICalibrationCapabilities

        [System.ComponentModel.Browsable(false)]
        public bool CanReadViaCalibrationInterface(IVDVariable variable)
        {
            // A missing device or one without calibration capabilities yields false rather than an
            // exception.
            var cap = this.ComDevice as ICalibrationCapabilities;
            if (cap == null)
                return false;

            return cap.CanReadViaCalibrationInterface(variable);
        }
    #endregion

    #region ICaptureCapabilities

        /// <summary>
        ///  Compatibility.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public CaptureCapabilities CaptureCapabilities
        {
            get
            {
                // Falls back to CaptureCapabilitiesNone when the device is absent or does not
                // expose capture capabilities.
                var cap = this.ComDevice as ICaptureCapabilities;
                if (cap == null)
                    return CaptureCapabilities.CaptureCapabilitiesNone;

                return cap.CaptureCapabilities;
            }
        }
    #endregion

    #region ICommonPlatform

        [System.ComponentModel.Browsable(false)]
        public string PlatformName
        {
            get
            {
                // Same value as PoExperimentName and DeviceName, since all three read the name
                // field.
                return PoExperimentName;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public PfmPlatformType PlatformType
        {
            get
            {
                // Delegates to the abstract ProvidedPlatformType, so each derived class decides
                // the value.
                return ProvidedPlatformType;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public IPlatformRegistrationInfo RegistrationInfo
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Template set by ConfigureDataLogger and cleared by DeactivateDataLogger; the prepare,
        /// apply and finalize steps do nothing and report false while it is null.
        /// </summary>
        protected IDataLoggerTemplateConfiguration DataLoggerTemplateConfiguration
        {
            get;
            set;
        } = null;
        /// <summary>
        /// Holds the template file name only after PrepareToActivateDataLoggerOnOneCore succeeds;
        /// FinalizeDataLoggerActivation writes it into the JSON configuration and RemoveLocalFiles
        /// uses it.
        /// </summary>
        protected string DataLoggerTemplateFileName
        {
            get;
            set;
        } = string.Empty;

        /// <summary>
        /// Path used to read and write the RTA-side logger configuration; MakeJSONConfiguration
        /// saves only when it is not empty, and RemoveLocalFiles works in its directory.
        /// </summary>
        private string applicationPath = string.Empty;
        /// <summary>
        /// hold path to (S19)file, which is the source for configuring the Eception or Orion autonoumous logging
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string ApplicationPath
        {
            get
            {
                return applicationPath;
            }
            set
            {
                applicationPath = value;
            }
        }

        /// <summary>
        /// One configurator per instance, shared by the check, make, save, find and remove steps,
        /// so the configuration built by MakeConfiguration is the one SaveConfiguration writes.
        /// </summary>
        private DataLoggerJSONConfigurator jsonConfigurator = new DataLoggerJSONConfigurator();

        /// <summary>
        /// These four trigger helpers pass the stored template to the static configurator and
        /// return its result.
        /// </summary>
        public IDataLoggerRasterConfiguration[] GetRasterConfigurationsWithHardwareTriggers(bool startTrigger)
        {
            return DataLoggerTemplateConfigurator.GetRasterConfigurationsWithHardwareTriggers(startTrigger, DataLoggerTemplateConfiguration);
        }

        public bool SetRemoteTriggerInformationForGivenRaster(string rasterName, bool startTrigger, IDataLoggerTriggerConfiguration trigger)
        {
            return DataLoggerTemplateConfigurator.SetRemoteTriggerInformationForRaster(rasterName, startTrigger, trigger, DataLoggerTemplateConfiguration);
        }

        public bool HasRasterRemoteTrigger(string rasterName, bool startTrigger)
        {
            return DataLoggerTemplateConfigurator.HasRasterRemoteTrigger(rasterName, startTrigger, DataLoggerTemplateConfiguration);
        }

        public bool HasMasterStartTrigger()
        {
            return DataLoggerTemplateConfigurator.HasMasterStartTrigger(DataLoggerTemplateConfiguration);
        }

        public bool CheckRta()
        {
            // Validates the file at ApplicationPath through the configurator.
            return jsonConfigurator.IsValidRtaFile(ApplicationPath);
        }
        public bool CheckIfDataLoggingIsSupported(
            out bool systemTypeSupportsDataLogging, out bool systemIsReady, out bool systemSupportsDataLogging)
        {
            // All outputs start false and stay false unless the device exposes the logging
            // configuration interface.
            bool result = false;
            systemTypeSupportsDataLogging = false;
            systemIsReady = false;
            systemSupportsDataLogging = false;


            if (this.ComDevice is IDataLoggingConfiguration_Device deviceLoggingConfiguration)
            {
                result = deviceLoggingConfiguration.CheckIfDataLoggingIsSupported(
                    out systemTypeSupportsDataLogging, out systemIsReady, out systemSupportsDataLogging);
            }
            return result;
        }

        /// <summary>
        /// create a configuration based on data from the dataLogger
        /// </summary>
        /// <param name="dataLogger"></param>
        /// <returns>the created configuration</returns>
        public IDataLoggerTemplateConfiguration ConfigureDataLogger(torneTec.ControlDesk.DataLogging.IDataLogger dataLogger)
        {
            // Replaces any earlier template; when the configurator returns null the device is not
            // updated and null is returned.
            DataLoggerTemplateConfiguration = DataLoggerTemplateConfigurator.ConfigureDataLogger(dataLogger);
            if (DataLoggerTemplateConfiguration != null)
            {
                // A new template is pushed to the device right away when the device supports
                // logging configuration.
                if (this.ComDevice != null)
                {
                    if (this.ComDevice is IDataLoggingConfiguration_Device deviceLoggingConfiguration)
                    {
                        deviceLoggingConfiguration.SetLoggerConfigurationParameters(DataLoggerTemplateConfiguration);
                    }
                }
            }
            return DataLoggerTemplateConfiguration;
        }

        /// <summary>
        /// Check if there is a DataLogger Configuration available
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool DataLoggerTemplateConfigurationIsAvailable
        {
            get
            {
                return (DataLoggerTemplateConfiguration != null);
            }
        }


        /// <summary>
        /// Prepare the device for an autonomous logging activation
        /// </summary>
        /// <param name="templateFileName"></param>
        /// <returns>true, if the method was successful</returns>
        public bool PrepareToActivateDataLogger(string templateFileName)
        {
            // Delegates to the single-core variant.
            return PrepareToActivateDataLoggerOnOneCore(templateFileName);
        }


        public bool PrepareToActivateDataLoggerOnOneCore(string templateFileName)
        {
            bool result = false;
            // Needs a template from ConfigureDataLogger and a device with the logging
            // configuration interface; otherwise it returns false.
            if (DataLoggerTemplateConfiguration != null)
            {
                if (this.ComDevice != null)
                {
                    if (this.ComDevice is IDataLoggingConfiguration_Device deviceLoggingConfiguration)
                    {
                        result = deviceLoggingConfiguration.PrepareToActivateDataLogger(DataLoggerTemplateConfiguration, templateFileName);
                        // Remembers the template name only on success, so a failed prepare clears
                        // any earlier name.
                        DataLoggerTemplateFileName = result ? templateFileName : String.Empty;
                    }
                }
            }
            return result;
        }

        public bool PrepareHardwareLoggerTriggersOnOneCore()
        {
            bool result = false;
            if (DataLoggerTemplateConfiguration != null)
            {
                if (this.ComDevice != null)
                {
                    if (this.ComDevice is IDataLoggingConfiguration_Device deviceLoggingConfiguration)
                    {
                        // Uses the ServiceID of the first device info of the current variable
                        // description, so a description must be assigned before this call.
                        result = deviceLoggingConfiguration.PrepareHardwareLoggerTriggers(
                            DataLoggerTemplateConfiguration, (long)LegacyVariableDescription.DeviceInfos.Item(0).ServiceID);
                    }
                }
            }
            return result;
        }

        public bool PrepareRemoteLoggerTriggersOnOneCore()
        {
            bool result = false;
            if (DataLoggerTemplateConfiguration != null)
            {
                if (this.ComDevice != null)
                {
                    if (this.ComDevice is IDataLoggingConfiguration_Device deviceLoggingConfiguration)
                    {
                        // Same preconditions as the hardware variant, but no service identifier is
                        // passed.
                        result = deviceLoggingConfiguration.PrepareRemoteLoggerTriggers(
                            DataLoggerTemplateConfiguration);
                    }
                }
            }
            return result;
        }


        public bool ApplyDataLoggerConfigurationOnOneCore()
        {
            bool result = false;
            if (DataLoggerTemplateConfiguration != null)
            {
                if (this.ComDevice != null)
                {
                    if (this.ComDevice is IDataLoggingConfiguration_Device deviceLoggingConfiguration)
                    {
                        // Applies the stored template to the device; without template or device it
                        // reports false.
                        result = deviceLoggingConfiguration.ApplyDataLoggerConfiguration(DataLoggerTemplateConfiguration);
                    }
                }
            }
            return result;
        }

        // public needed for idl
        /// <summary>
        /// Finally activate the logger (both for autonomous and online logging)
        /// </summary>
        /// <returns>true, if the method was successful</returns>
        public bool FinalizeDataLoggerActivation(string configurationID, bool onPlatform = true)
        {
            // Requires both a template and a device; otherwise nothing is written and false is
            // returned.
            bool result = false;
            if (DataLoggerTemplateConfiguration != null && this.ComDevice != null)
            {
                // The JSON configuration is built and, with an ApplicationPath, saved before the
                // device is touched, so it is written even when the device step fails or is
                // skipped.
                MakeJSONConfiguration(configurationID, DataLoggerTemplateFileName);

                // With onPlatform false the JSON configuration is the whole job and the method
                // reports success.
                if (onPlatform)
                {
                    if (this.ComDevice is IDataLoggingConfiguration_Device deviceLoggingConfiguration)
                    {
                        (string hexfile, string elffile) configurationFilesFromRta =
                            jsonConfigurator.GetConfigurationFilesFromRta(
                                LegacyVariableDescription.DeviceInfos.Item(0).ServiceID, ApplicationPath);

                        var hexfile = configurationFilesFromRta.hexfile;
                        var elffile = configurationFilesFromRta.elffile;
                        result = deviceLoggingConfiguration.FinalizeDataLoggerActivation(configurationID, elffile, hexfile);
                    }
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        // public needed for idl
        public bool IsConfigurationAvailable()
        {
            // Asks the configurator whether a configuration exists for the first device info's
            // ServiceID at ApplicationPath; a variable description must be assigned.
            return jsonConfigurator.IsConfigurationAvailable(LegacyVariableDescription.DeviceInfos.Item(0).ServiceID, ApplicationPath);
        }

        // public needed for idl
        /// <summary>
        /// Upload the data falling out of the autonomous logging.
        /// The file is stored with a unique name in the user's local appdata.
        /// The user does not have to care about that file.
        /// </summary>
        /// <param name="configurationID"></param>
        /// <returns>true, if the method was successful</returns>
        public bool DownloadDataLoggerConfigurationFromRta(string configurationID)
        {
            bool result = false;

            // Unlike finalize, this does not need a template; it only needs a device with the
            // logging configuration interface.
            if (this.ComDevice != null)
            {
                if (this.ComDevice is IDataLoggingConfiguration_Device deviceLoggingConfiguration)
                {
                    (string hexfile, string elffile) configurationFilesFromRta =
                        jsonConfigurator.GetConfigurationFilesFromRta(
                            LegacyVariableDescription.DeviceInfos.Item(0).ServiceID, ApplicationPath);
                    var hexfile = configurationFilesFromRta.hexfile;
                    var elffile = configurationFilesFromRta.elffile;

                    result = deviceLoggingConfiguration.DownloadDataLoggerConfigurationFromRta(configurationID, elffile, hexfile);
                }
            }
            return result;
        }

        // public needed for idl
        public void RemoveLocalFiles()
        {
            // Removes the local files of the current template name inside the directory that
            // contains applicationPath.
            jsonConfigurator.RemoveLocalFiles(DataLoggerTemplateFileName, System.IO.Path.GetDirectoryName(applicationPath));
        }

        // public needed for idl
        /// <summary>
        /// Return the ID of the configuration currently stored in the RTA
        /// </summary>
        /// <returns></returns>
        public (bool onRTA, string ID) GetConfigurationIDinRTA()
        {
            // Renames the configurator's tuple fields: apppart becomes onRTA and appId becomes ID.
            var returnValue = jsonConfigurator.FindConfigurationIDinRTA(ApplicationPath);
            bool onRTA = returnValue.apppart;
            string ID = returnValue.appId;
            return (onRTA, ID);
        }

        // public needed for idl
        /// <summary>
        /// Return ID of the configuration which is currently loaded on the ECU
        /// </summary>
        /// <returns>true, if the configuration is found on the endtarget</returns>
        public (bool onPlaform, string ID) GetConfigurationIDonPlatform()
        {
            // Defaults to not found with an empty ID when the device lacks the logging
            // configuration interface; otherwise the device fills both values by reference.
            bool onPlatform = false;
            string ID = string.Empty;
            if (this.ComDevice is IDataLoggingConfiguration_Device deviceLoggingConfiguration)
            {
                deviceLoggingConfiguration.GetConfigurationIDonPlatform(ref onPlatform, ref ID);
            }

            return (onPlatform, ID);
        }

        // public needed for idl
        /// <summary>
        /// Activate the configured dataloggers for online logging
        /// </summary>
        /// <returns>true, if the method was successful</returns>
        public bool StartAllDataLoggers()
        {
            // Starting and stopping pass straight to the device and report false when no capable
            // device exists.
            bool result = false;
            if (this.ComDevice != null)
            {
                if (this.ComDevice is IDataLoggingConfiguration_Device deviceLoggingConfiguration)
                {
                    result = deviceLoggingConfiguration.StartAllDataLoggers();
                }
            }
            return result;
        }


        // public needed for idl
        /// <summary>
        /// Deactivate the configured dataloggers used for online logging
        /// </summary>
        /// <returns>true, if the method was successful</returns>
        public bool StopAllDataLoggers()
        {
            bool result = false;
            if (this.ComDevice != null)
            {
                if (this.ComDevice is IDataLoggingConfiguration_Device deviceLoggingConfiguration)
                {
                    result = deviceLoggingConfiguration.StopAllDataLoggers();
                }
            }
            return result;
        }

        // public needed for idl
        /// <summary>
        /// Deactivate the configured dataloggers used for online logging
        /// </summary>
        /// <returns>true, if the method was successful</returns>
        public bool DeactivateDataLogger(bool inRTA = true, bool onPlatform = true)
        {
            // The template is dropped first, so every later prepare, apply or finalize call
            // reports false until ConfigureDataLogger runs again.
            DataLoggerTemplateConfiguration = null;
            // The device is told to deactivate only when onPlatform is true and the device
            // supports logging configuration.
            if (onPlatform)
            {
                if (this.ComDevice != null)
                {
                    if (this.ComDevice is IDataLoggingConfiguration_Device deviceLoggingConfiguration)
                    {
                        deviceLoggingConfiguration.DeactivateDataLogger();
                    }
                }
            }

            // The template name is always cleared and the method always reports success, whatever
            // happened on the device.
            DataLoggerTemplateFileName = string.Empty;
            return true;
        }

        public void RemoveJSONConfiguration()
        {
            // Removes the configuration stored at ApplicationPath.
            jsonConfigurator.RemoveConfiguration(ApplicationPath);
        }

        public void MakeJSONConfiguration(string configurationID, string templateFileName)
        {
          
            // Builds the configuration from the stored template, the given ID and template file
            // name.
            jsonConfigurator.MakeConfiguration(DataLoggerTemplateConfiguration, configurationID, templateFileName);

            // Saving is skipped when ApplicationPath is empty, so the built configuration then
            // stays only in the configurator; it is saved under the current Identifier.
            if (ApplicationPath != string.Empty)
            {
                jsonConfigurator.SaveConfiguration(identifier, ApplicationPath);
            }
        }

    #endregion

    #region IDeviceCalibration

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="punkVDERead"></param>
        /// <param name="ppunkVSReadData"></param>
        /// <returns></returns>
        public int Read(object punkVDERead, ref object ppunkVSReadData)
        {
            // Each calibration member in this region casts the device to IDeviceCalibration4 and
            // returns its HRESULT unchanged, so the device must implement that interface.
            return (this.ComDevice as IDeviceCalibration4).Read(punkVDERead, ref ppunkVSReadData);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="punkVDEWrite"></param>
        /// <param name="punkVSWrite"></param>
        /// <returns></returns>
        public int Write(object punkVDEWrite, object punkVSWrite)
        {
            return (this.ComDevice as IDeviceCalibration4).Write(punkVDEWrite, punkVSWrite);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lMemoryImage"></param>
        /// <param name="chsualCheckAlgorithm"></param>
        /// <returns></returns>
        public int CalculateCheckSum(int lMemoryImage, CheckSumAlgorithm chsualCheckAlgorithm)
        {
            return (this.ComDevice as IDeviceCalibration4).CalculateCheckSum(lMemoryImage, chsualCheckAlgorithm);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="plImageCount"></param>
        /// <returns></returns>
        public int GetMemoryImageCount(out int plImageCount)
        {
            return (this.ComDevice as IDeviceCalibration4).GetMemoryImageCount(out plImageCount);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="plImageId"></param>
        /// <returns></returns>
        public int GetActiveMemoryImage(out int plImageId)
        {
            return (this.ComDevice as IDeviceCalibration4).GetActiveMemoryImage(out plImageId);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <returns></returns>
        public int SetActiveMemoryImage(int lImageId)
        {
            return (this.ComDevice as IDeviceCalibration4).SetActiveMemoryImage(lImageId);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrPathName"></param>
        /// <param name="hefifoFormat"></param>
        /// <returns></returns>
        public int LoadHexFile(string bstrPathName, HexFileFormats hefifoFormat = HexFileFormats.Motorola)
        {
            return (this.ComDevice as IDeviceCalibration4).LoadHexFile(bstrPathName, hefifoFormat);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="meimtyType"></param>
        /// <param name="lSourceImage"></param>
        /// <param name="plImageId"></param>
        /// <returns></returns>
        public int AddMemoryImage(MemoryImageType meimtyType, int lSourceImage, out int plImageId)
        {
            return (this.ComDevice as IDeviceCalibration4).AddMemoryImage(meimtyType, lSourceImage, out plImageId);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <returns></returns>
        public int RemoveMemoryImage(int lImageId)
        {
            return (this.ComDevice as IDeviceCalibration4).RemoveMemoryImage(lImageId);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <param name="bstrPathName"></param>
        /// <param name="hefifoFileFormat"></param>
        /// <returns></returns>
        public int ExportMemoryImage(int lImageId, string bstrPathName, HexFileFormats hefifoFileFormat)
        {
            return (this.ComDevice as IDeviceCalibration4).ExportMemoryImage(lImageId, bstrPathName, hefifoFileFormat);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="pvaMemoryContentArray"></param>
        /// <returns></returns>
        public int ReadDirect(ref object pvaMemoryContentArray)
        {
            return (this.ComDevice as IDeviceCalibration4).ReadDirect(ref pvaMemoryContentArray);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="vaMemoryContentArray"></param>
        /// <returns></returns>
        public int WriteDirect(object vaMemoryContentArray)
        {
            return (this.ComDevice as IDeviceCalibration4).WriteDirect(vaMemoryContentArray);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <returns></returns>
        public int ApplyAdjustment(int lImageId)
        {
            return (this.ComDevice as IDeviceCalibration4).ApplyAdjustment(lImageId);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <returns></returns>
        public int CancelAdjustment(int lImageId)
        {
            return (this.ComDevice as IDeviceCalibration4).CancelAdjustment(lImageId);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int Upload()
        {
            return (this.ComDevice as IDeviceCalibration4).Upload();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int Download()
        {
            return (this.ComDevice as IDeviceCalibration4).Download();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <param name="punkVDEWrite"></param>
        /// <param name="ppunkVSWrite"></param>
        /// <returns></returns>
        public int WriteToImage(int lImageId, object punkVDEWrite, object ppunkVSWrite)
        {
            return (this.ComDevice as IDeviceCalibration4).WriteToImage(lImageId, punkVDEWrite, ppunkVSWrite);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <param name="punkVDERead"></param>
        /// <param name="ppunkVSReadData"></param>
        /// <returns></returns>
        public int ReadFromImage(int lImageId, object punkVDERead, ref object ppunkVSReadData)
        {
            return (this.ComDevice as IDeviceCalibration4).ReadFromImage(lImageId, punkVDERead, ref ppunkVSReadData);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageType"></param>
        /// <param name="plImageId"></param>
        /// <returns></returns>
        public int GetMemoryImageId(int lImageType, out int plImageId)
        {
            return (this.ComDevice as IDeviceCalibration4).GetMemoryImageId(lImageType, out plImageId);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lRequestType"></param>
        /// <param name="lParameter"></param>
        /// <returns></returns>
        public int RequestPermission(int lRequestType, int lParameter)
        {
            return (this.ComDevice as IDeviceCalibration4).RequestPermission(lRequestType, lParameter);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lRequestType"></param>
        /// <param name="lParameter"></param>
        /// <returns></returns>
        public int ReturnPermission(int lRequestType, int lParameter)
        {
            return (this.ComDevice as IDeviceCalibration4).ReturnPermission(lRequestType, lParameter);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <param name="pbstrPathName"></param>
        /// <param name="hefifoFileFormat"></param>
        /// <returns></returns>
        public int SaveMemoryImage(int lImageId, ref string pbstrPathName, HexFileFormats hefifoFileFormat)
        {
            return (this.ComDevice as IDeviceCalibration4).SaveMemoryImage(lImageId, ref pbstrPathName, hefifoFileFormat);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <param name="lAttribute"></param>
        /// <param name="pvaAttribute"></param>
        /// <returns></returns>
        public int GetMemoryImageAttribute(int lImageId, int lAttribute, out object pvaAttribute)
        {
            return (this.ComDevice as IDeviceCalibration4).GetMemoryImageAttribute(lImageId, lAttribute, out pvaAttribute);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <param name="lAttribute"></param>
        /// <param name="vaAttribute"></param>
        /// <returns></returns>
        public int SetMemoryImageAttribute(int lImageId, int lAttribute, object vaAttribute)
        {
            return (this.ComDevice as IDeviceCalibration4).SetMemoryImageAttribute(lImageId, lAttribute, vaAttribute);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <returns></returns>
        public int DeleteCacheFile(int lImageId)
        {
            return (this.ComDevice as IDeviceCalibration4).DeleteCacheFile(lImageId);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <param name="bstrPathName"></param>
        /// <param name="hefifoFormat"></param>
        /// <returns></returns>
        public int LoadMemoryImage(int lImageId, string bstrPathName, HexFileFormats hefifoFormat)
        {
            return (this.ComDevice as IDeviceCalibration4).LoadMemoryImage(lImageId, bstrPathName, hefifoFormat);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="pvaResult"></param>
        /// <returns></returns>
        public int CheckConsistency(ref object pvaResult)
        {
            return (this.ComDevice as IDeviceCalibration4).CheckConsistency(ref pvaResult);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <param name="pvaInfo"></param>
        /// <returns></returns>
        public int UploadMemoryImage(int lImageId, ref object pvaInfo)
        {
            return (this.ComDevice as IDeviceCalibration4).UploadMemoryImage(lImageId, ref pvaInfo);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <param name="pvaInfo"></param>
        /// <returns></returns>
        public int DownloadMemoryImage(int lImageId, ref object pvaInfo)
        {
            return (this.ComDevice as IDeviceCalibration4).DownloadMemoryImage(lImageId, ref pvaInfo);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="punkVDEs"></param>
        /// <param name="punkStates"></param>
        /// <param name="punkPurposeStrings"></param>
        /// <param name="vaAllConnections"></param>
        /// <returns></returns>
        public int SetConnections(object punkVDEs, out object punkStates, out object punkPurposeStrings, object vaAllConnections)
        {
            return (this.ComDevice as IDeviceCalibration4).SetConnections(punkVDEs, out punkStates, out punkPurposeStrings, vaAllConnections);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int ActivateCalibrationConcept()
        {
            return (this.ComDevice as IDeviceCalibration4).ActivateCalibrationConcept();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int DeactivateCalibrationConcept()
        {
            return (this.ComDevice as IDeviceCalibration4).DeactivateCalibrationConcept();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <param name="ppunkMemoryContent"></param>
        /// <returns></returns>
        public int ReadFromImageDirect(int lImageId, ref object ppunkMemoryContent)
        {
            return (this.ComDevice as IDeviceCalibration4).ReadFromImageDirect(lImageId, ref ppunkMemoryContent);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <param name="punkMemoryContent"></param>
        /// <returns></returns>
        public int WriteToImageDirect(int lImageId, object punkMemoryContent)
        {
            return (this.ComDevice as IDeviceCalibration4).WriteToImageDirect(lImageId, punkMemoryContent);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lMemoryImage"></param>
        /// <param name="punkSegment"></param>
        /// <param name="lCheckAlgorithm"></param>
        /// <param name="pvaResult"></param>
        /// <returns></returns>
        public int CalculateSegmentCheckSum(int lMemoryImage, object punkSegment, int lCheckAlgorithm, out object pvaResult)
        {
            return (this.ComDevice as IDeviceCalibration4).CalculateSegmentCheckSum(lMemoryImage, punkSegment, lCheckAlgorithm, out pvaResult);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <param name="ppmemimIMemoryImage"></param>
        /// <returns></returns>
        public int GetMemoryImage(int lImageId, ref object ppmemimIMemoryImage)
        {
            return (this.ComDevice as IDeviceCalibration4).GetMemoryImage(lImageId, ref ppmemimIMemoryImage);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <param name="punkVDE"></param>
        /// <param name="punkVS"></param>
        /// <returns></returns>
        public int UploadVariableToImage(int lImageId, object punkVDE, object punkVS)
        {
            return (this.ComDevice as IDeviceCalibration4).UploadVariableToImage(lImageId, punkVDE, punkVS);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lImageId"></param>
        /// <param name="punkVDE"></param>
        /// <param name="punkVS"></param>
        /// <returns></returns>
        public int DownloadVariableFromImage(int lImageId, object punkVDE, object punkVS)
        {
            return (this.ComDevice as IDeviceCalibration4).DownloadVariableFromImage(lImageId, punkVDE, punkVS);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrDeviceName"></param>
        /// <param name="plDialogResult"></param>
        /// <returns></returns>
        public int DisplayCalMemoryDialog(string bstrDeviceName, ref int plDialogResult)
        {
            throw new NotSupportedException();
        }

    #endregion

    #region IDeviceDataSink

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="state"></param>
        /// <param name="vaParam1"></param>
        /// <param name="vaParam2"></param>
        /// <param name="vaParam3"></param>
        /// <returns></returns>
        int IDeviceDataSink.StateChanged(int state, object vaParam1, object vaParam2, object vaParam3)
        {
            // this is replacement for code from experiment adapter part
            IGlobalStateProvider globalsMgr = FeatureManagerInternal.GetFeature(PlatformManagementConstants.s_FeatureProviderGlobaleStateManager)
                                              as IGlobalStateProvider;

            // Starts as success, so when no global state provider is available only the subscribed
            // handlers decide the result.
            bool successfulCheck = true;
            // The three parameters are packed in order for every notification sent below.
            object[] args = new object[] { vaParam1, vaParam2, vaParam3 };
            // The feature manager must be set, since the provider lookup above uses it directly; a
            // missing provider skips the whole switch.
            if (globalsMgr != null)
            {
                switch (state)
                {
                    // Measurement start and syncing send no global notification.
                    case (int)DMStates.dsDEVICE_MEASURE_STARTED:
                        break;

                    case (int)DMStates.dsDEVICE_SYNCING:
                        break;

                    // Online and run-mode changes both map to the same notification that online
                    // measurement is allowed.
                    case (int)DMStates.dsDEVICE_ONLINE_CHANGED:
                        successfulCheck = globalsMgr.SendGlobalNotification(GlobalNotification.contDevOnlineMeasurementAllowed, args);
                        break;

                    case (int)DMStates.dsDEVICE_RUNMODE_CHANGED:
                        successfulCheck = globalsMgr.SendGlobalNotification(GlobalNotification.contDevOnlineMeasurementAllowed, args);
                        break;

                    // Pre-stop and, further down, finished operation recovery both send the
                    // pre-stopped notification.
                    case (int)DMStates.dsDEVICE_PRESTOPPED:
                        successfulCheck = globalsMgr.SendGlobalNotification(GlobalNotification.contDevPreStopped, args);
                        break;

                    // A changed variable description is reported as finished description handling.
                    case (int)DMStates.dsDEVICE_VARDESC_CHANGED:
                        successfulCheck = globalsMgr.SendGlobalNotification(GlobalNotification.contDevVarDescHandlingFinished, args);
                        break;

                    case (int)DMStates.dsDEVICE_ERROR:
                        throw new NotSupportedException();

                    case (int)DMStates.dsDEVICE_SET_STEP_COUNT:
                        throw new Exception("Method StateChanged with argument DMRemoteCommands.rcDEVICE_SET_STEP_COUNT is not implemented yet.");

                    case (int)DMStates.dsDEVICE_SET_STEP:
                        throw new Exception("Method StateChanged with argument DMRemoteCommands.rcDEVICE_SET_STEP is not implemented yet.");

                    case (int)DMStates.dsDEVICE_HW_LOGIN_STARTING:
                        if (vaParam1.GetType() == typeof(string) && vaParam2.GetType() == typeof(string))
                        {
                            throw new NotSupportedException();
                        }
                        break;

                    case (int)DMStates.dsDEVICE_PROJECT_EXPERIMENT_UPDATE:
                        throw new Exception("Method StateChanged with argument DMRemoteCommands.rcDEVICE_PROJECT_EXPERIMENT_UPDATE is not implemented yet.");

                    case (int)DMStates.dsDEVICE_OPRECOVERY_FINISHED:
                        successfulCheck = globalsMgr.SendGlobalNotification(GlobalNotification.contDevPreStopped, args);

                        break;

                    // Unlisted states are forwarded as the global notification with the same
                    // numeric value; for example a state value of 40 becomes GlobalNotification
                    // value 40.
                    default:
                        successfulCheck = globalsMgr.SendGlobalNotification((GlobalNotification)state, args);
                        break;
                }
            }

            int hresult = 0;
            // Copied to a local before the null check so an unsubscribe between check and call
            // cannot leave a null delegate; with several subscribers the delegate returns the last
            // handler's value.
            var h = _OnStateChanged;
            if (h != null)
                hresult = h(state, vaParam1, vaParam2, vaParam3);
            // Subscribers run even when the notification failed, but a failed notification wins:
            // it returns a fixed error code, otherwise the handler's non-zero result, otherwise 0.
            if (!successfulCheck)
                return unchecked((int)0x80004005);
            if (hresult != 0)
                return hresult;

            return 0;
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lParameter"></param>
        /// <returns></returns>
        int IDeviceDataSink.Update(int lParameter)
        {
            // Without subscribers the update is accepted and 0 is returned.
            var h = _OnUpdated;
            if (h != null)
                return h(lParameter);

            return 0;
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="state"></param>
        /// <param name="vaParam1"></param>
        /// <param name="vaParam2"></param>
        /// <param name="vaParam3"></param>
        /// <returns></returns>
        int IDeviceDataSink2.StateChanged(int state, object vaParam1, object vaParam2, object vaParam3)
        {
            // Both sink interfaces share one implementation, so notifications from either
            // connection point take the same path.
            return ((IDeviceDataSink)this).StateChanged(state, vaParam1, vaParam2, vaParam3);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lParameter"></param>
        /// <returns></returns>
        int IDeviceDataSink2.Update(int lParameter)
        {
            return ((IDeviceDataSink)this).Update(lParameter);
        }


    #endregion

    #region IDeviceDataSink2
        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int UpdateProperties()
        {
            throw new NotSupportedException();
        }
    #endregion

    #region IDeviceDataSink2_Event

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="messageParam"></param>
        /// <param name="bclearMsg"></param>
        /// <param name="plUserReturn"></param>
        /// <returns></returns>
        public int DisplayDeviceMessage(object messageParam, int bclearMsg, out int plUserReturn)
        {
            // Shows nothing and reports a user return of 0.
            plUserReturn = 0;
            return 0;
        }

        /// <summary>
        /// helper for legacy code
        /// </summary>
        public void AdviseToConnectionPoint()
        {
            // Without a device, or with one that has no connection points, nothing is advised.
            IConnectionPointContainer icpc = ComDevice as IConnectionPointContainer;

            if (icpc != null)
            {
                // Registers this object on three connection points in turn, storing each cookie in
                // its own field; a point the device does not offer is skipped.
                Guid iCpID = typeof(IDeviceDataSink).GUID;

                IConnectionPoint icpProvider = null;

                icpc.FindConnectionPoint(ref iCpID, out icpProvider);
                if (icpProvider != null)
                {
                    icpProvider.Advise(this, out iDataSinkCookie);
                }

                iCpID = typeof(IDeviceDataSink2).GUID;

                icpc.FindConnectionPoint(ref iCpID, out icpProvider);
                if (icpProvider != null)
                {
                    icpProvider.Advise(this, out iDataSink2Cookie);
                }

                iCpID = typeof(IMeasurementDeviceEvents).GUID;

                icpc.FindConnectionPoint(ref iCpID, out icpProvider);
                if (icpProvider != null)
                {
                    icpProvider.Advise(this, out iMeasurementDeviceEventsCookie);
                }
            }
        }

        /// <summary>
        /// helper for legacy code
        /// </summary>
        public void UnadviceFromConnectionPoint()
        {
            // Mirrors AdviseToConnectionPoint, handing each stored cookie back to the matching
            // connection point; Dispose calls it after clearing the variable description.
            IConnectionPointContainer icpc = ComDevice as IConnectionPointContainer;

            if (icpc != null)
            {
                Guid iCpID = typeof(IDeviceDataSink).GUID;

                IConnectionPoint icpProvider = null;

                icpc.FindConnectionPoint(ref iCpID, out icpProvider);
                if (icpProvider != null)
                {
                    icpProvider.Unadvise(iDataSinkCookie);
                }

                iCpID = typeof(IDeviceDataSink2).GUID;

                icpc.FindConnectionPoint(ref iCpID, out icpProvider);
                if (icpProvider != null)
                {
                    icpProvider.Unadvise(iDataSink2Cookie);
                }

                iCpID = typeof(IMeasurementDeviceEvents).GUID;

                icpc.FindConnectionPoint(ref iCpID, out icpProvider);
                if (icpProvider != null)
                {
                    icpProvider.Unadvise(iMeasurementDeviceEventsCookie);
                }
            }
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        public event StateChangedEvent StateChanged
        {
            // Writes a trace line and passes the handler on to the _OnStateChanged event, which
            // the sink's StateChanged invokes.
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
        /// Holds the subscribers invoked by the sink's StateChanged; subscribing here directly
        /// skips the trace output of the StateChanged accessors.
        /// </summary>
        public event StateChangedEvent _OnStateChanged;

        /// <summary>
        /// Compatibility.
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

        /// <summary>
        /// Holds the subscribers invoked by the sink's Update method.
        /// </summary>
        public event UpdatedEvent _OnUpdated;

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="vauniraRate"></param>
        /// <param name="pbstrRasterName"></param>
        /// <returns></returns>
        public int AddMeasurementRaster(object vauniraRate, out string pbstrRasterName)
        {
            // Raster and signal management is done by the parent; this instance is appended as
            // context so the parent knows which member asked.
            return Parent.AddMeasurementRaster(vauniraRate, out pbstrRasterName, this);
        }

        // Members need context for some ExperimentGenerator calls
        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="punkVOCallback"></param>
        /// <param name="bstrRasterName"></param>
        /// <param name="pbstrSignalName"></param>
        /// <returns></returns>
        public int AddMeasurementRasterXAxis(object punkVOCallback, string bstrRasterName, out string pbstrSignalName)
        {
            return Parent.AddMeasurementRasterXAxis(punkVOCallback, bstrRasterName, out pbstrSignalName, this);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="punkVDE"></param>
        /// <param name="punkVOCallback"></param>
        /// <param name="bstrRasterName"></param>
        /// <param name="bstrKey"></param>
        /// <param name="pbstrSignalName"></param>
        /// <returns></returns>
        public int AddMeasurementSignal(object punkVDE, object punkVOCallback, string bstrRasterName, string bstrKey, out string pbstrSignalName)
        {
            return Parent.AddMeasurementSignal(punkVDE, punkVOCallback, bstrRasterName, bstrKey, out pbstrSignalName, this);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrRasterName"></param>
        /// <returns></returns>
        public int DeleteMeasurement(string bstrRasterName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int EnumMeasurementRaster()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int EnumMeasurementSignal()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int FetchData()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int GetMeasurementRasterRecordCount()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int GetMeasuremetRasterStatus()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int InitializeMeasurement()
        {
            // Initialization goes to the device's IDeviceMeasurement interface, unlike the raster
            // calls, which go to the parent.
            return (this.ComDevice as IDeviceMeasurement).InitializeMeasurement();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrRasterName"></param>
        /// <returns></returns>
        public int PauseMeasurement(string bstrRasterName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="vaStartTime"></param>
        /// <param name="bstrRasterName"></param>
        /// <returns></returns>
        public int PostStartMeasurement(object vaStartTime, string bstrRasterName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrRasterName"></param>
        /// <returns></returns>
        public int PreStartMeasurement(string bstrRasterName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrRasterName"></param>
        /// <returns></returns>
        public int RemoveMeasurementRaster(string bstrRasterName)
        {
            return Parent.RemoveMeasurementRaster(bstrRasterName, this);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrRasterName"></param>
        /// <param name="bstrSignalName"></param>
        /// <returns></returns>
        public int RemoveMeasurementSignal(string bstrRasterName, string bstrSignalName)
        {
            return Parent.RemoveMeasurementSignal(bstrRasterName, bstrSignalName, this);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int SetMeasurementRasterDestination()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int SetMeasurementSignalDownsampling()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int SetMeasuremetRasterWaringLevel()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrRasterName"></param>
        /// <returns></returns>
        public int StartMeasurement(string bstrRasterName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrRasterName"></param>
        /// <returns></returns>
        public int StopMeasurement(string bstrRasterName)
        {
            throw new NotSupportedException();
        }

        public int Synchronize()
        {
            // Synchronization is done by the parent for this member.
            return this.Parent.Synchronize(this);
        }

        public int VOCOnNewVardescHandlingFinished()
        {
            // Marks handling of the current description finished before notifying the parent, so
            // the parent already sees VarDescHandlingFinished as true.
            this.varDescHandlingFinished = true;
            Parent.OnMemberVarDescHandlingFinished(this);
            return 0;
        }

        // for compatibility
        public int CheckBandWidth(string bstrRasterName, out int plRasterStatus)
        {
            throw new NotSupportedException();
        }

    #endregion

    #region IDeviceMemorySegments
        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrSegmnetName"></param>
        /// <param name="punkUnknown"></param>
        /// <returns></returns>
        public int AddMemorySegment(string bstrSegmnetName, object punkUnknown)
        {
            // Each segment member in this region casts the device to IDeviceMemorySegments and
            // forwards the call unchanged.
            return (this.ComDevice as IDeviceMemorySegments).AddMemorySegment(bstrSegmnetName, punkUnknown);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrSegmentName"></param>
        /// <param name="ppunkSegment"></param>
        /// <returns></returns>
        public int GetMemorySegment(string bstrSegmentName, out object ppunkSegment)
        {
            return (this.ComDevice as IDeviceMemorySegments).GetMemorySegment(bstrSegmentName, out ppunkSegment);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lAttribute"></param>
        /// <returns></returns>
        public object GetMemorySegments(int lAttribute)
        {
            return (this.ComDevice as IDeviceMemorySegments).GetMemorySegments(lAttribute);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="plVal"></param>
        /// <returns></returns>
        public int GetSegmentCount(out int plVal)
        {
            return (this.ComDevice as IDeviceMemorySegments).GetSegmentCount(out plVal);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrSegmentName"></param>
        /// <param name="ppunkSegment"></param>
        /// <returns></returns>
        public int NewMemorySegment(string bstrSegmentName, out object ppunkSegment)
        {
            return (this.ComDevice as IDeviceMemorySegments).NewMemorySegment(bstrSegmentName, out ppunkSegment);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrSegmentName"></param>
        /// <returns></returns>
        public int RemoveMemorySegment(string bstrSegmentName)
        {
            return (this.ComDevice as IDeviceMemorySegments).RemoveMemorySegment(bstrSegmentName);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="plValid"></param>
        /// <param name="bstrSegmentParent"></param>
        /// <param name="bstrSegmentInclusion"></param>
        /// <returns></returns>
        public int VerifyMemorySegments(out int plValid, string bstrSegmentParent, string bstrSegmentInclusion)
        {
            return (this.ComDevice as IDeviceMemorySegments).VerifyMemorySegments(out plValid, bstrSegmentParent, bstrSegmentInclusion);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool EnableMemorySegmentBasedEcuImageCreation
        {
            get
            {
                // Reads and writes the flag directly on the device's memory segment interface.
                return (this.ComDevice as IDeviceMemorySegments).EnableMemorySegmentBasedEcuImageCreation;
            }
            set
            {
                (this.ComDevice as IDeviceMemorySegments).EnableMemorySegmentBasedEcuImageCreation = value;
            }
        }

    #endregion

    #region IDevicePlatformNG

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bPlugged"></param>
        /// <returns></returns>
        public int DeviceIsPlugged(bool bPlugged)
        {
            // A device without the NG platform interface still reports 0.
            IDevicePlatformNG idev = this.ComDevice as IDevicePlatformNG;
            if (idev != null)
            {
                return ((IDevicePlatformNG)ComDevice).DeviceIsPlugged(bPlugged);
            }
            else
            {
                return 0;
            }
        }

    #endregion

    #region IDeviceProperties, IDeviceProperties2
        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrPropertyName"></param>
        /// <param name="vaValue"></param>
        /// <returns></returns>
        public int AddProperty(string bstrPropertyName, object vaValue)
        {
            // The string-keyed property members forward to the device's IDeviceProperties
            // interface; DeserializeOldProp stores old experiment properties through SetProperty
            // in this group.
            return (this.ComDevice as IDeviceProperties).AddProperty(bstrPropertyName, vaValue);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrPropertyName"></param>
        /// <param name="pvaValue"></param>
        /// <returns></returns>
        public int GetProperty(string bstrPropertyName, out object pvaValue)
        {
            return (this.ComDevice as IDeviceProperties).GetProperty(bstrPropertyName, out pvaValue);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrPropertyName"></param>
        /// <param name="lPropertyAttribute"></param>
        /// <param name="pvaAttribute"></param>
        /// <returns></returns>
        public int GetPropertyAttribute(string bstrPropertyName, int lPropertyAttribute, out object pvaAttribute)
        {
            return (this.ComDevice as IDeviceProperties).GetPropertyAttribute(bstrPropertyName, lPropertyAttribute, out pvaAttribute);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lPropertyIndex"></param>
        /// <param name="lPropertyAttribute"></param>
        /// <param name="pvaAttribute"></param>
        /// <returns></returns>
        public int GetPropertyAttributeByIndex(int lPropertyIndex, int lPropertyAttribute, out object pvaAttribute)
        {
            return (this.ComDevice as IDeviceProperties).GetPropertyAttributeByIndex(lPropertyIndex, lPropertyAttribute, out pvaAttribute);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lPropertyIndex"></param>
        /// <param name="pvaValue"></param>
        /// <returns></returns>
        public int GetPropertyByIndex(int lPropertyIndex, out object pvaValue)
        {
            return (this.ComDevice as IDeviceProperties).GetPropertyByIndex(lPropertyIndex, out pvaValue);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="plVal"></param>
        /// <returns></returns>
        public int GetPropertyCount(out int plVal)
        {
            return (this.ComDevice as IDeviceProperties).GetPropertyCount(out plVal);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lPageType"></param>
        /// <param name="punkPage"></param>
        /// <param name="pbstrCaption"></param>
        /// <param name="ppunkPropertyNames"></param>
        /// <param name="plCookie"></param>
        /// <returns></returns>
        public int GetPropertyPageInfo(int lPageType, object punkPage, out string pbstrCaption, out object ppunkPropertyNames,
          out int plCookie)
        {
            return (this.ComDevice as IDeviceProperties).GetPropertyPageInfo(lPageType, punkPage, out pbstrCaption, out ppunkPropertyNames, out plCookie);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrPropertyName"></param>
        /// <param name="lPropertyVisualisation"></param>
        /// <param name="pvaValue"></param>
        /// <returns></returns>
        public int GetPropertyVisualisation(string bstrPropertyName, int lPropertyVisualisation, out object pvaValue)
        {
            return (this.ComDevice as IDeviceProperties).GetPropertyVisualisation(bstrPropertyName, lPropertyVisualisation, out pvaValue);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrPropertyName"></param>
        /// <returns></returns>
        public int RemoveProperty(string bstrPropertyName)
        {
            return (this.ComDevice as IDeviceProperties).RemoveProperty(bstrPropertyName);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrPropertyName"></param>
        /// <param name="vaValue"></param>
        /// <returns></returns>
        public int SetProperty(string bstrPropertyName, object vaValue)
        {
            return (this.ComDevice as IDeviceProperties).SetProperty(bstrPropertyName, vaValue);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrPropertyName"></param>
        /// <param name="lPropertyAttribute"></param>
        /// <param name="vaAttribute"></param>
        /// <returns></returns>
        public int SetPropertyAttribute(string bstrPropertyName, int lPropertyAttribute, object vaAttribute)
        {
            return (this.ComDevice as IDeviceProperties).SetPropertyAttribute(bstrPropertyName, lPropertyAttribute, vaAttribute);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lPropertyIndex"></param>
        /// <param name="lPropertyAttribute"></param>
        /// <param name="vaAttribute"></param>
        /// <returns></returns>
        public int SetPropertyAttributeByIndex(int lPropertyIndex, int lPropertyAttribute, object vaAttribute)
        {
            return (this.ComDevice as IDeviceProperties).SetPropertyAttributeByIndex(lPropertyIndex, lPropertyAttribute, vaAttribute);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lPropertyIndex"></param>
        /// <param name="vaValue"></param>
        /// <returns></returns>
        public int SetPropertyByIndex(int lPropertyIndex, object vaValue)
        {
            return (this.ComDevice as IDeviceProperties).SetPropertyByIndex(lPropertyIndex, vaValue);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrPropertyName"></param>
        /// <param name="lPropertyVisualisation"></param>
        /// <param name="vaValue"></param>
        /// <returns></returns>
        public int SetPropertyVisualisation(string bstrPropertyName, int lPropertyVisualisation, object vaValue)
        {
            return (this.ComDevice as IDeviceProperties).SetPropertyVisualisation(bstrPropertyName, lPropertyVisualisation, vaValue);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lCookie"></param>
        /// <returns></returns>
        public int UnadvicePropertyPageInfo(int lCookie)
        {
            return (this.ComDevice as IDeviceProperties).UnadvicePropertyPageInfo(lCookie);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int IsDirty()
        {
            // The dirty flag lives on the device's IDeviceProperties2 interface.
            return (this.ComDevice as IDeviceProperties2).IsDirty();
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        public void SetDirty(bool dirty)
        {
            (this.ComDevice as IDeviceProperties2).SetDirty(dirty);
        }
        
        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrPropertyName"></param>
        /// <returns></returns>
        public int IsProperty(string bstrPropertyName)
        {
             return (this.ComDevice as IDeviceProperties2).IsProperty(bstrPropertyName);
        }

    #endregion

    #region IDeviceState
        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lStateId"></param>
        /// <param name="pvaStateValue"></param>
        /// <returns></returns>
        public int GetState(int lStateId, out object pvaStateValue)
        {
            // State queries and global state notifications all pass to the device's IDeviceState
            // interface unchanged.
            return (this.ComDevice as IDeviceState).GetState(lStateId, out pvaStateValue);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lStateId"></param>
        /// <param name="pbstrStateDescription"></param>
        /// <param name="pvaStateValue"></param>
        /// <returns></returns>
        public int GetStateDescription(int lStateId, out string pbstrStateDescription, out object pvaStateValue)
        {
            return (this.ComDevice as IDeviceState).GetStateDescription(lStateId, out pbstrStateDescription, out pvaStateValue);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lGlobalState"></param>
        /// <param name="lNewValue"></param>
        /// <param name="lOldValue"></param>
        /// <param name="vaParam1"></param>
        /// <param name="vaParam2"></param>
        /// <param name="vaParam3"></param>
        /// <returns></returns>
        public int NotifyGlobalState(int lGlobalState, int lNewValue, int lOldValue, object vaParam1, object vaParam2, object vaParam3)
        {
            return (this.ComDevice as IDeviceState).NotifyGlobalState(lGlobalState, lNewValue, lOldValue, vaParam1, vaParam2, vaParam3);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lNotificationId"></param>
        /// <param name="vaParam1"></param>
        /// <param name="vaParam2"></param>
        /// <param name="vaParam3"></param>
        /// <returns></returns>
        public int PerformGlobalNotification(int lNotificationId, object vaParam1, object vaParam2, object vaParam3)
        {
            return (this.ComDevice as IDeviceState).PerformGlobalNotification(lNotificationId, vaParam1, vaParam2, vaParam3);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lGlobalState"></param>
        /// <param name="lNewValue"></param>
        /// <param name="lOldValue"></param>
        /// <param name="vaParam1"></param>
        /// <param name="vaParam2"></param>
        /// <param name="vaParam3"></param>
        /// <returns></returns>
        public int PostNotifyGlobalState(int lGlobalState, int lNewValue, int lOldValue, object vaParam1, object vaParam2, object vaParam3)
        {
            return (this.ComDevice as IDeviceState).PostNotifyGlobalState(lGlobalState, lNewValue, lOldValue, vaParam1, vaParam2, vaParam3);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lGlobalState"></param>
        /// <param name="lNewValue"></param>
        /// <param name="lOldValue"></param>
        /// <param name="vaParam1"></param>
        /// <param name="vaParam2"></param>
        /// <param name="vaParam3"></param>
        /// <returns></returns>
        public int PreNotifyGlobalState(int lGlobalState, int lNewValue, int lOldValue, object vaParam1, object vaParam2, object vaParam3)
        {
            return (this.ComDevice as IDeviceState).PreNotifyGlobalState(lGlobalState, lNewValue, lOldValue, vaParam1, vaParam2, vaParam3);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lStateId"></param>
        /// <param name="vaStateValue"></param>
        /// <returns></returns>
        public int SetState(int lStateId, object vaStateValue)
        {
            return (this.ComDevice as IDeviceState).SetState(lStateId, vaStateValue);
        }

    #endregion

    #region IDeviceState2

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lStateId"></param>
        /// <param name="lStateAttribute"></param>
        /// <param name="pvaAttribute"></param>
        /// <returns></returns>
        public int GetStateAttribute(int lStateId, int lStateAttribute, out object pvaAttribute)
        {
            // State attributes are handled by the device's IDeviceState2 interface.
            return (this.ComDevice as IDeviceState2).GetStateAttribute(lStateId, lStateAttribute, out pvaAttribute);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="lStateId"></param>
        /// <param name="lStateAttribute"></param>
        /// <param name="vaAttribute"></param>
        /// <returns></returns>
        public int SetStateAttribute(int lStateId, int lStateAttribute, object vaAttribute)
        {
            return (this.ComDevice as IDeviceState2).SetStateAttribute(lStateId, lStateAttribute, vaAttribute);
        }
    #endregion

    #region IEnablePlatform

        /// <summary>
        /// Compatibility.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool EnablePlatform
        {
            get
            {
                bool val = false;

                // The enable flag lives on the parent; when the parent does not provide it, this
                // reads false.
                var enablePropertyProvider = this.GetEnablePlatformProperty();
                if (enablePropertyProvider != null)
                {
                    val = enablePropertyProvider.EnablePlatform;
                }
                return val;
            }
            set
            {
                // Writes are dropped when the parent does not provide the enable property.
                var enablePropertyProvider = this.GetEnablePlatformProperty();
                if (enablePropertyProvider != null)
                {
                    enablePropertyProvider.EnablePlatform = value;
                }
            }

        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool EnablePlatformEditable
        {
            get
            {
                // Reports not editable when the parent does not provide the enable property.
                bool val = false;

                var enablePropertyProvider = this.GetEnablePlatformProperty();
                if (enablePropertyProvider != null)
                {
                    val = enablePropertyProvider.EnablePlatformEditable;
                }
                return val;
            }
        }

        /// <summary>
        /// get handle to a object supporting the enable poerty
        /// </summary>
        /// <returns></returns>
        private IEnablePlatformProperty GetEnablePlatformProperty()
        {
            // The parent, when it implements the enable property, is the single owner of the
            // platform's enable state.
            return this.Parent as IEnablePlatformProperty;
        }
    #endregion

    #region IExperimentTree
        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="nodeMatcher"></param>
        /// <returns></returns>
        public System.Collections.Generic.IEnumerable<IExperimentNode> FindNodes(System.Predicate<IExperimentNode> nodeMatcher)
        {
            // Tree searches go to the parent, which must implement IExperimentTree or the cast
            // throws.
            return ((IExperimentTree)this.Parent).FindNodes(nodeMatcher);
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public IExperimentNode Root
        {
            get {
                  // The root also comes from the parent's experiment tree.
                  return ((IExperimentTree)this.Parent).Root; 
                }
        }
    #endregion
    #region IExtensionInformation
        public virtual bool HasInformation(ExtensionInformation information)
        {
            // Only the active-description flag is offered here; derived classes can override both
            // methods to add more.
            bool hasInformation = false;

            switch (information)
            {
                case ExtensionInformation.EiIsvardescactive:
                    hasInformation = true;
                    break;

                default:
                    break;
            }

            return hasInformation;
        }
        public virtual object GetInformation(ExtensionInformation information)
        {
            // Returns IsVarDescActive for the flag and null for everything else.
            object informationVal;

            switch (information)
            {
                case ExtensionInformation.EiIsvardescactive:
                    informationVal = IsVarDescActive;
                    break;

                default:
                    informationVal = null;
                    break;
            }
            return informationVal;
        }
    #endregion // IExtensionInformation


        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrRasterName"></param>
        /// <param name="punkRasterConfiguration"></param>
        /// <returns></returns>
        public int AddRasterConfiguration(string bstrRasterName, object punkRasterConfiguration)
        {
            // Raster configuration changes go to the parent with this member as context.
            return Parent.AddRasterConfiguration(bstrRasterName, punkRasterConfiguration, this);
        }



        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <param name="bstrRasterName"></param>
        /// <returns></returns>
        public int RemoveRasterConfiguration( string bstrRasterName )
        {
            return Parent.RemoveRasterConfiguration( bstrRasterName, this );
        }

        /// <summary>
        /// Compatibility.
        /// </summary>
        /// <returns></returns>
        public int OnPlatformMeasurementDataLost()
        {
            // Data loss is reported to the parent; the other measurement event handlers below
            // accept the event and return 0.
            return this.parent.OnPlatformMeasurementDataLost();
        }

        public int OnPlatformMeasurementStarted()
        {
            return 0;
        }

        public int OnPlatformMeasurementStarting()
        {
            return 0;
        }

        public int OnPlatformMeasurementStartingFailed()
        {
            return 0;
        }

        public int OnPlatformMeasurementStopped()
        {
            return 0;
        }


        #region IPlatformInformation
        /// <summary>
        /// Provides information about a platform.
        /// </summary>
        /// <param name="poInformation">PlatformInformation</param>
        /// <returns>Requested information</returns>
        public virtual object GetPlatformInformation(PlatformInformation poInformation)
        {
            // Stays null for information kinds not handled below.
            object returnValue = null;
            switch (poInformation)
            {
                // needed for the device name tag
                case PlatformInformation.piVarDescName:
                    {
                        // the following is used to set 'ExperimentName' to the DeviceName if no Vardesc connected
                        var varDesc = this.legacyVariableDescription;
                        // With no description assigned this returns null, even though
                        // HasPlatformInformation reports the name as available.
                        if (varDesc != null)
                        {
                            returnValue = (varDesc.Information.Name != null) ? varDesc.Information.Name : null;
                        }
                        break;
                    }
                case PlatformInformation.piPlatformName:
                    {

                        returnValue = this.PlatformName;
                        break;
                    }
                case PlatformInformation.piActivePlatformFlag:
                    {
                        // This substitute always reports itself as the active platform.
                        returnValue = true; break;
                    }
                // these are forwarded to the parent
                case PlatformInformation.piMcdDeviceName:
                case PlatformInformation.piManipulationFilePath:
                case PlatformInformation.piLocalUID:
                case PlatformInformation.piPiVariableProperties:
                    {
                        // These four kinds are answered by the parent, which must implement
                        // IPlatformInformation.
                        returnValue = (Parent as IPlatformInformation).GetPlatformInformation(poInformation);
                        break;
                    }
                default:
                    break;
            }

            return returnValue;

        }

        /// <summary>
        /// Provides information about a platform.
        /// </summary>
        /// <param name="poInformation">PlatformInformation</param>
        /// <returns>True: Information is available | False: Information is not available</returns>
        public virtual bool HasPlatformInformation(PlatformInformation poInformation)
        {
            bool hasInformation = false;
            switch (poInformation)
            {
                // needed for the device name tag
                case PlatformInformation.piVarDescName:
                    {
                        // The description name counts as available even when no description is
                        // assigned.
                        hasInformation = true;
                    }break;
                case PlatformInformation.piPlatformName:
                    {
                        hasInformation = true;
                    }
                    break;
                case PlatformInformation.piActivePlatformFlag:
                    {
                        hasInformation = true;
                    }
                    break;
                // these are forwarded to the parent
                case PlatformInformation.piMcdDeviceName:
                case PlatformInformation.piManipulationFilePath:
                case PlatformInformation.piLocalUID:
                case PlatformInformation.piPiVariableProperties:
                    {
                        // Availability of the forwarded kinds is decided by the parent.
                        hasInformation = (Parent as IPlatformInformation).HasPlatformInformation(poInformation);
                        break;
                    }
                default:
                    break;
            }

            return hasInformation;
        }

        #endregion

        public bool Create(object featureManager, object configuration)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #region IPlatformObject

        /// <summary>
        /// Static, so it is shared by every substitute; the type converter hides assigned-platform
        /// properties with these names from the grid, and changing the array affects all instances.
        /// </summary>
        protected static string[] FilterProperties { get; set; } = new string[]
        {
            "PlatformType", "ProcessorName", "SingleStepTime", "AccelerationFactor", "BreakAtTime", "StopTime", "MemberOverview"
        };

        /// <summary>
        /// Backing field for PoActive; it starts false and nothing here changes it except the
        /// setter.
        /// </summary>
        private bool poActive = false;

        [System.ComponentModel.Browsable(false)]
        public bool PoActive
        {
            get { return poActive; }
            set { poActive = value; }
        }


        /// <summary>
        /// Backing field for the display name; both the PoDisplayName setter and the
        /// _Device.DisplayName setter write it.
        /// </summary>
        private string poDisplayName = null;

        [System.ComponentModel.Browsable(false)]
        public string PoDisplayName
        {
            get { return poDisplayName; }
            set
            {
                poDisplayName = value;
                // Raises the change under ExperimentName rather than PoDisplayName.
                OnPropertyChanged("ExperimentName");

                // PoInternalInterfaces returns this object, which implements _Device, so this
                // branch always runs and the explicit DisplayName setter also pushes the name to
                // the COM device when one exists.
                if (PoInternalInterfaces is _Device)
                {
                    ((_Device)PoInternalInterfaces).DisplayName = value;
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public string PoExperimentName
        {
            // Shares the name field with PlatformName and DeviceName.
            get { return name; }
            set { name = value; }
        }

        [System.ComponentModel.Browsable(false)]
        public object PoInternalInterfaces
        {
            // Returns this instance itself rather than the COM device.
            get { return this; }
        }

        [System.ComponentModel.Browsable(false)]
        public virtual string PoName
        {
            // Always empty; the setter ignores its value, and derived classes can override both.
            get { return string.Empty; }
            set { return; }
        }

        public object[] ProvideWizardPages(WizardPurpose purpose, int commandID)
        {
            throw new NotSupportedException();
        }

        public ErrorStates VerifyConfiguration()
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
            // Clearing the description first removes this member from the parent's measurement
            // configuration and resets the node state, then the device connection points are
            // detached; the COM device itself is not destroyed here.
            PutVariableDescription(null, null);
            UnadviceFromConnectionPoint();
        }

        /// <summary>
        /// Raised by OnPropertyChanged; the PoDisplayName setter reports changes under the name
        /// ExperimentName.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public IDSNavigatorItem7 GetParentNavigatorItemForVariableDescription(IVariableDescriptionContainer variableDescription)
        {
            // The feature manager must be set and provide the project experiment support feature;
            // a member not in the experiment gets InvalidOperationException.
            IProjectExperimentHelper extension = (IProjectExperimentHelper)FeatureManagerInternal.GetFeature(PlatformManagementConstants.s_FeatureProviderProjectExperimentSupport);

            if(!extension.IsMPMemberInExperiment(this))
            {
                throw new InvalidOperationException();
            }

            // Returns null when the corresponding item is not an IDSNavigatorItem7.
            return extension.GetCorrespondingMpMemberItem(this, false) as IDSNavigatorItem7;
        }

        #endregion

        /// <summary>
        /// Local store for the PlatformProperty-keyed overloads, kept apart from the string-keyed
        /// device properties that go to the COM device.
        /// </summary>
        Dictionary<PlatformProperty, object> platformProperties = new Dictionary<PlatformProperty, object>();

        public bool AddProperty(PlatformProperty propertyType, object property)
        {
            // Adds only new keys; a duplicate leaves the stored value unchanged and returns false.
            if (platformProperties.ContainsKey(propertyType))
                return false;

            platformProperties[propertyType] = property;
            return true;
        }

        public bool GetProperty(PlatformProperty propertyType, out object property)
        {
            // A missing key returns false; for SuppressDataExport it still hands back
            // membershipByXGrid as a default, so callers that ignore the return value see that
            // value.
            property = null;
            if (!platformProperties.ContainsKey(propertyType))
            {
                if (propertyType == PlatformProperty.SuppressDataExport)
                {
                    property = DeviceMembershipValue.membershipByXGrid;
                }
                return false;
            }

            property = platformProperties[propertyType];
            return true;
        }

        public bool RemoveProperty(PlatformProperty propertyType)
        {
            // Returns false when the key was never stored, true after removing it.
            if (!platformProperties.ContainsKey(propertyType))
                return false;

            platformProperties.Remove(propertyType);
            return true;
        }


        public bool SetProperty(PlatformProperty propertyType, object property)
        {
            // Unlike AddProperty, this overwrites an existing value and always reports success.
            platformProperties[propertyType] = property;
            return true;
        }

        /// <summary>
        /// Base substitutes create no message on application stop; derived classes can override
        /// this.
        /// </summary>
        public virtual bool createsMessageOnApplicationStop()
        {
            return false;
        }

        #region IReferenceClock
        long IReferenceClock.CalibrationOffsetTargetTime
        {
            get
            {
                // Each reference clock member asks the device's IReferenceClock; without it
                // getters read 0 or false and the setter below is dropped.
                long value = 0;
                var referenceClock = this.GetReferenceClock();
                if (referenceClock != null)
                {
                    value = referenceClock.CalibrationOffsetTargetTime;
                }

                return value;
            }
        }

        bool IReferenceClock.ConversionParametersUsable
        {
            get
            {
                bool usable = false;
                var referenceClock = this.GetReferenceClock();
                if (referenceClock != null)
                {
                    usable = referenceClock.ConversionParametersUsable;
                }

                return usable;
            }
        }

        long IReferenceClock.CurrentIntervalMaxValue
        {
            set
            {
                var referenceClock = this.GetReferenceClock();
                if (referenceClock != null)
                {
                    referenceClock.CurrentIntervalMaxValue = value;
                }
            }
        }

        double IReferenceClock.MacroTickMeaning
        {
            get
            {
                double value = 0;
                var referenceClock = this.GetReferenceClock();
                if (referenceClock != null)
                {
                    value = referenceClock.MacroTickMeaning;
                }

                return value;
            }
        }

        long IReferenceClock.MeasurementOffsetPCTime
        {
            get
            {
                long value = 0;
                var referenceClock = this.GetReferenceClock();
                if (referenceClock != null)
                {
                    value = referenceClock.MeasurementOffsetPCTime;
                }

                return value;
            }
        }

        long IReferenceClock.MeasurementOffsetTargetTime
        {
            get
            {
                long value = 0;
                var referenceClock = this.GetReferenceClock();
                if (referenceClock != null)
                {
                    value = referenceClock.MeasurementOffsetTargetTime;
                }

                return value;
            }
        }

        double IReferenceClock.MicroTickMeaning
        {
            get
            {
                double value = 0;
                var referenceClock = this.GetReferenceClock();
                if (referenceClock != null)
                {
                    value = referenceClock.MicroTickMeaning;
                }

                return value;
            }
        }

        long IReferenceClock.TargetFrequency
        {
            get
            {
                long value = 0;
                var referenceClock = this.GetReferenceClock();
                if (referenceClock != null)
                {
                    value = referenceClock.TargetFrequency;
                }

                return value;
            }
        }

        int IReferenceClock.GetConversionParameters(out double dSlope, out double dIntercept, out double dOffsetX)
        {
            int hresult = 0;
            var referenceClock = this.GetReferenceClock();
            if (referenceClock != null)
            {
                hresult = referenceClock.GetConversionParameters(out dSlope, out dIntercept, out dOffsetX);
            }
            else
            {
                // Without a device clock all three conversion parameters are zero and success is
                // still returned.
                dSlope = 0;
                dIntercept = 0;
                dOffsetX = 0;
            }

            return hresult;
        }

        int IReferenceClock.GetCurrentInterval(out long maxVal, out long minVal)
        {
            // Outputs start at zero, so a missing device clock yields an empty interval with
            // result 0.
            int hresult = 0;
            maxVal = 0;
            minVal = 0;
            var referenceClock = this.GetReferenceClock();
            if (referenceClock != null)
            {
                hresult = referenceClock.GetCurrentInterval(out maxVal, out minVal);
            }


            return hresult;
        }

        int IReferenceClock.GetOldConversionParameters(out double dSlope, out double dIntercept, out double dOffsetX)
        {
            int hresult = 0;
            var referenceClock = this.GetReferenceClock();
            if (referenceClock != null)
            {
                hresult = referenceClock.GetOldConversionParameters(out dSlope, out dIntercept, out dOffsetX);
            }
            else
            {
                dSlope = 0;
                dIntercept = 0;
                dOffsetX = 0;
            }

            return hresult;
        }

        int IReferenceClock.RecalcTargetStartTime(int reason, long firstCandidate, long lastCandidate)
        {
            int hresult = 0;
            var referenceClock = this.GetReferenceClock();
            if (referenceClock != null)
            {
                hresult = referenceClock.RecalcTargetStartTime(reason, firstCandidate, lastCandidate);
            }

            return hresult;
        }

        /// <summary>
        /// Returns null when there is no device or it has no reference clock, which the members
        /// above treat as the fallback case.
        /// </summary>
        private IReferenceClock GetReferenceClock()
        {
            return this.ComDevice as IReferenceClock;
        }

        #endregion

        #region ITimeStampConverter

        bool ITimeStampConverter.IsConvertTimeStampsCalibrationAllowed
        {
            get
            {
                // Both flags read false when the device has no time stamp converter.
                bool value = false;
                var converter = getInternalITimeStampConverter();
                if (converter != null)
                {
                    value = converter.IsConvertTimeStampsCalibrationAllowed;
                }

                return value;
            }
        }

        bool ITimeStampConverter.IsConvertTimeStampsMeasurementAllowed
        {
            get
            {
                bool value = false;
                var converter = getInternalITimeStampConverter();
                if (converter != null)
                {
                    value = converter.IsConvertTimeStampsMeasurementAllowed;
                }

                return value;
            }
        }

        int ITimeStampConverter.AdviseToTimeStampConverter(object timeStampConverterConfiguration, out uint pdwCookie)
        {
            pdwCookie = 0;
            // Unlike the clock members, converter calls without a device converter return -1 and a
            // zero cookie instead of 0.
            int retValue = -1;
            var converter = getInternalITimeStampConverter();

            if (converter != null)
            {
                retValue = converter.AdviseToTimeStampConverter(timeStampConverterConfiguration, out pdwCookie);
            }

            return retValue;
        }

        int ITimeStampConverter.AdviseForEarlySynchronization()
        {
            int retValue = -1;
            var converter = getInternalITimeStampConverter();

            if (converter != null)
            {
                retValue = converter.AdviseForEarlySynchronization();
            }

            return retValue;
        }

        int ITimeStampConverter.ConvertTargetTimeStampsWithMeasurementOffset(ref long[] timeStamps, int count, uint cookie)
        {
            int retValue = -1;
            var converter = getInternalITimeStampConverter();
            if (converter != null)
            {
                retValue = converter.ConvertTargetTimeStampsWithMeasurementOffset(ref timeStamps, count, cookie);
            }

            return retValue;
        }

        int ITimeStampConverter.ConvertTargetTimeStampsWithoutOffset(ref long[] timeStamps, int count, uint cookie)
        {
            int retValue = -1;
            var converter = getInternalITimeStampConverter();
            if (converter != null)
            {
                retValue = converter.ConvertTargetTimeStampsWithoutOffset(ref timeStamps, count, cookie);
            }

            return retValue;
        }

        int ITimeStampConverter.UnadviseFromTimeStampConverter(uint dwCookie)
        {
            int retValue = -1;
            var converter = getInternalITimeStampConverter();
            if (converter != null)
            {
                retValue = converter.UnadviseFromTimeStampConverter(dwCookie);
            }

            return retValue;

        }

        int ITimeStampConverter.UnadviseForEarlySynchronization()
        {
            int retValue = -1;
            var converter = getInternalITimeStampConverter();
            if (converter != null)
            {
                retValue = converter.UnadviseForEarlySynchronization();
            }

            return retValue;
        }

        private ITimeStampConverter getInternalITimeStampConverter()
        {
            // Null when there is no device or it lacks a converter, which selects the -1 fallback
            // above.
            return this.ComDevice as ITimeStampConverter;
        }

        #endregion

        #region IVariableObserver

        [System.ComponentModel.Browsable(false)]
        public int ObserverEnabled
        {
            get
            {
                // Observer members cast the device to IVariableObserver and forward directly, so
                // the device must implement it.
                return (this.ComDevice as IVariableObserver).ObserverEnabled;
            }
            set
            {
                (this.ComDevice as IVariableObserver).ObserverEnabled = value;
            }
        }

        public int AddSignalToObserver(object punkVDE, object punkVOCallback, string bstrKey, out string pbstrSignalName)
        {
            return (this.ComDevice as IVariableObserver).AddSignalToObserver(punkVDE, punkVOCallback, bstrKey, out pbstrSignalName);
        }

        public int AddXAxisToObserver(object punkVOCallback, out string pbstrSignalName)
        {
            return (this.ComDevice as IVariableObserver).AddXAxisToObserver(punkVOCallback, out pbstrSignalName);
        }

        public int FetchDataFromObserver()
        {
            return (this.ComDevice as IVariableObserver).FetchDataFromObserver();
        }

        public int RemoveSignalFromObserver(string bstrSignalName)
        {
            return (this.ComDevice as IVariableObserver).RemoveSignalFromObserver(bstrSignalName);
        }

        public int StartVariableObserver()
        {
            return (this.ComDevice as IVariableObserver).StartVariableObserver();
        }

        public int StopVariableObserver()
        {
            return (this.ComDevice as IVariableObserver).StopVariableObserver();
        }

        #endregion

        #region _Device
        [System.ComponentModel.Browsable(false)]
        public object AddInManager => ComDevice.AddInManager;

        string _Device.DisplayName
        {
            get
            {
                return this.PoDisplayName;
            }
            set
            {
                // Writes the name to the device when one exists and stores it locally without
                // raising PropertyChanged, unlike the PoDisplayName setter.
                if (ComDevice != null)
                {
                    ComDevice.DisplayName = value;
                }
                poDisplayName = value;
            }
        }

        public int CheckError()
        {
            throw new NotSupportedException();
        }

        public int CheckVariableDescription(object ppunkVarDesc, out bool pbIsValid)
        {
            throw new NotSupportedException();
        }

        public int ConnectDevice()
        {
            return ComDevice.ConnectDevice();
        }

        public int ConnectSmartDevice()
        {
            return ComDevice.ConnectSmartDevice();
        }

        public int CreateSmartDeviceHandle()
        {
            return ComDevice.CreateSmartDeviceHandle();
        }
        public int Create()
        {
            throw new NotSupportedException();
        }
        public int CleanUpDevice()
        {
            var retVal = 0;
            if (ComDevice != null)
            {
                // Destroys the device and drops the reference, so a second call finds no device
                // and returns 0; afterwards the forwarding members have nothing to call.
                retVal = ComDevice.Destroy();
                ComDevice = null;
            }

            return retVal;
        }

        public int Destroy()
        {
            // Returns 0 and leaves the device alone; CleanUpDevice is the member that destroys it.
            return 0;
        }

        public int DetectDevice(ref object Parameter1, ref object Parameter2, ref object Parameter3, ref object Parameter4)
        {
            return ComDevice.DetectDevice(ref Parameter1, ref Parameter2, ref Parameter3, ref Parameter4);
        }

        [System.ComponentModel.Browsable(false)]
        public int DeviceId
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        [System.ComponentModel.Browsable(false)]
        public string DeviceName
        {
            get
            {
                return name;
            }
            set
            {
                // Pushes the name to the device when present and stores it in the name field, so
                // PlatformName and PoExperimentName change too.
                if (ComDevice != null)
                {
                    ComDevice.DeviceName = value;
                }
                this.name = value;
            }
        }

        public int DisconnectDevice()
        {
            throw new NotSupportedException();
        }

        [System.ComponentModel.Browsable(false)]
        public string ECUImageFilePath
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public int ExecuteCommand(int CommandId, ref object Parameter1, ref object Parameter2, ref object Parameter3, ref object Parameter4)
        {
            return ComDevice.ExecuteCommand(CommandId, ref Parameter1, ref Parameter2, ref Parameter3, ref Parameter4);
        }

        public object FeatureManager
        {
            set
            {
                // Stored as IFeatureManager; an object of any other type leaves the feature
                // manager null.
                FeatureManagerInternal = value as IFeatureManager;
            }
        }

        public int Initialize()
        {
            throw new NotSupportedException();
        }

        public int InsertDeviceInfo(ref object ppunkVarDesc)
        {
            // Forwarded to the device, which may replace the referenced description object.
            return ComDevice.InsertDeviceInfo(ref ppunkVarDesc);
        }

        public int LoadConfiguration(string PathName, FileFormats Format)
        {
            throw new NotSupportedException();
        }

        public int LoadConfigurationStream(object pStream)
        {
            throw new NotSupportedException();
        }

        public int LockDevice()
        {
            throw new NotSupportedException();
        }

        public int PreInit()
        {
            throw new NotSupportedException();
        }

        public int PrepareDevice()
        {
            return ComDevice.PrepareDevice();
        }

        public int ProvideWizardPages(int Purpose, out object PPGObjects, out object Priorities)
        {
            throw new NotSupportedException();
        }

        public int RefreshInterfaceConnection()
        {
            throw new NotSupportedException();
        }

        public int Serialize(string PathName, FileFormats Format)
        {
            throw new NotSupportedException();
        }

        public int SerializeStream(object punkSerialize)
        {
            throw new NotSupportedException();
        }

        public int UnlockDevice()
        {
            throw new NotSupportedException();
        }

        [System.ComponentModel.Browsable(false)]
        public virtual IVDVariableDescription LegacyVariableDescription
        {
            get
            {
                // Derived classes may override this; VariableDescription reads through it, while
                // VariableDescriptionPartName and GetPlatformInformation read the field directly.
                return this.legacyVariableDescription;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public object VariableDescription
        {
            get
            {
                return LegacyVariableDescription;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public string VariableDescriptionPartName
        {
            get
            {
                // Empty when no description is assigned; Serialize then stores -1 instead.
                string name = string.Empty;
                if (legacyVariableDescription != null)
                {
                    name = legacyVariableDescription.Information.Name;
                }
                return name;
            }
            
        }

        private void SetVariableDescription(object vd)
        {
            // Null clears the stored description.
            if (vd == null)
            {
                legacyVariableDescription = null;
                return;
            }

            // The VD form is checked first and stored as it is.
            IVDVariableDescription varDesc = vd as IVDVariableDescription;
            if (varDesc != null)
            {
                legacyVariableDescription = varDesc;
                return;
            }

            // An older description is unwrapped through VarDescWrapper, and the wrapped VD object
            // is stored.
            IVariableDescription legacyVarDesc = vd as IVariableDescription;
            if (legacyVarDesc != null)
            {
                legacyVariableDescription = legacyVarDesc.VarDescWrapper;
                return;
            }

            // Any other object type is rejected; PutVariableDescription then stops before the
            // device sees the description.
            throw new ArgumentException();
        }


        #endregion // _Device

        #region Inner classes
        /// <summary>
        /// Replaces the properties of the assigned platform by substitute descriptors and hides the filtered ones
        /// </summary>
        public class SubstituteTypeconverter : ExpandableObjectConverter
        {
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                // Keeps every normal property except AssignedPlatformXGrid, which is replaced by
                // the individual properties of the assigned platform.
                PropertyDescriptorCollection properties = base.GetProperties(context, value, attributes);
                List<PropertyDescriptor> result = new List<PropertyDescriptor>();

                foreach (PropertyDescriptor descriptor in properties)
                {
                    if (descriptor.Name == "AssignedPlatformXGrid")
                    {
                        // The expansion happens only for assignable substitutes whose facade
                        // converter can list properties; otherwise the AssignedPlatformXGrid entry
                        // is simply dropped.
                        if (value is IPlatformAssignment2 && value is PlatformBaseSubstitute && descriptor.Converter.GetPropertiesSupported())
                        {
                            // Reads the assigned facade and lists its properties through the
                            // facade's own converter.
                            foreach (PropertyDescriptor assignedDescriptor in descriptor.Converter.GetProperties(descriptor.GetValue(value)))
                            {
                                // Names listed in FilterProperties are hidden; for example a
                                // facade property named StopTime never appears in the grid.
                                if (!FilterProperties.Contains(assignedDescriptor.Name))
                                {
                                    // Each remaining property is wrapped so reads and writes go
                                    // through the substitute's AssignedPlatforms.
                                    result.Add(new AssignedSubstitudePlatformPropertyDescriptor(assignedDescriptor, descriptor.GetValue(value)));
                                }
                            }
                        }
                    }
                    else
                    {
                        result.Add(descriptor);
                    }
                }

                // The grid sees this object's own properties plus the expanded facade properties
                // in one flat list.
                return new PropertyDescriptorCollection(result.ToArray());
            }
        }

        /// <summary>
        /// Provide cutsom discriptor for all acceptor-elments
        /// </summary>
        public class AssignedSubstitudePlatformPropertyDescriptor : PropertyDescriptor
        {
            /// <summary>
            /// Facade property being wrapped; type, value access and default read-only state come
            /// from it.
            /// </summary>
            private PropertyDescriptor originalDescriptor;
            /// <summary>
            /// Facade object captured at creation; it is used only for the read-only check, while
            /// GetValue and SetValue fetch AssignedPlatforms again.
            /// </summary>
            private object obj;

            public AssignedSubstitudePlatformPropertyDescriptor(PropertyDescriptor originalDescriptor, object obj)
                : base(originalDescriptor)
            {
                this.originalDescriptor = originalDescriptor;
                this.obj = obj;
            }

            public override bool CanResetValue(object component)
            {
                // Wrapped properties can never be reset from the grid, and ResetValue below does
                // nothing.
                return false;
            }
            /// <summary>
            /// Call ComponentType on the original descriptor
            /// </summary>
            public override System.Type ComponentType
            {
                get { return originalDescriptor.ComponentType; }
            }
            /// <summary>
            /// Call GetValue on the original descriptor
            /// </summary>
            /// <param name="component"></param>
            /// <returns></returns>
            public override object GetValue(object component)
            {
                PlatformBaseSubstitute pb = component as PlatformBaseSubstitute;
                if (pb != null)
                {
                    // Reads from the component's current assigned platform, so the value follows
                    // reassignment after the descriptor was built.
                    return originalDescriptor.GetValue(pb.AssignedPlatforms);

                }
                // Components that are not substitutes show no value.
                return null;
            }
            /// <summary>
            /// Call IsReadOnly on the original descriptor
            /// </summary>
            public override bool IsReadOnly
            {
                get
                {
                    // A dependency binding attribute makes writability depend on another property
                    // of the captured facade.
                    DependencyInvokeBindingAttribute attrib = originalDescriptor.Attributes.OfType<DependencyInvokeBindingAttribute>().FirstOrDefault();
                    if (attrib != null)
                    {
                        // The other property is looked up by name through reflection on the
                        // captured facade object.
                        PropertyInfo pi = this.obj.GetType().GetProperty(attrib.PropertyName);
                        if (pi != null)
                        {
                            // Writable only while the named property equals the attribute's value;
                            // for example with PropertyValue true the field is editable only while
                            // that property reads true.
                            if (object.Equals(pi.GetValue(this.obj), attrib.PropertyValue))
                            {
                                return false;
                            }
                            return true;
                        }
                    }
                    // Without the attribute, or when the named property does not exist, the
                    // original descriptor decides.
                    return originalDescriptor.IsReadOnly;
                }
            }
            /// <summary>
            /// Call PropertyType on the original descriptor
            /// </summary>
            public override System.Type PropertyType
            {
                get { return originalDescriptor.PropertyType; }
            }

            public override void ResetValue(object component)
            {
            }
            /// <summary>
            /// Call SetValue on the original descriptor
            /// </summary>
            /// <param name="component"></param>
            /// <param name="value"></param>
            public override void SetValue(object component, object value)
            {
                // Writes go to the component's current assigned platform.
                PlatformBaseSubstitute pb = component as PlatformBaseSubstitute;
                if (pb != null)
                {
                    // A component that is not a substitute is ignored silently.
                    originalDescriptor.SetValue(pb.AssignedPlatforms, value);
                }
            }

            public override bool ShouldSerializeValue(object component)
            {
                // Wrapped values are never marked for serialization.
                return false;
            }
        }

        /// <summary>
        /// Handler signature for the state change subscribers; the returned code is passed back
        /// from the sink's StateChanged when the global notification succeeded.
        /// </summary>
        public delegate int StateChangedEvent(int lState, object vaParam1, object vaParam2, object vaParam3);

        /// <summary>
        /// Handler signature for update subscribers; the sink's Update returns the handler's
        /// result.
        /// </summary>
        public delegate int UpdatedEvent(int lParameter);
    #endregion

        #region USING //
        /// <summary>
        /// Owning object that receives forwarded measurement, raster and state calls; most users
        /// dereference it without a null check.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public IExtensionSubstituteAccess Parent
        {
            get { return parent; }
            set { this.parent = value; }
        }

        /// <summary>
        /// Target of nearly every forwarding member; CleanUpDevice sets it to null, after which
        /// members that cast and call it directly fail.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public _Device ComDevice
        {
            get
            {
                return comDevice;
            }
            set
            {
                comDevice = value;
            }
        }

        /// <summary>
        /// Lets callers read or reset the handling flag that PutVariableDescription clears and
        /// VOCOnNewVardescHandlingFinished sets.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool VarDescHandlingFinished
        {
            get => varDescHandlingFinished;
            set => varDescHandlingFinished = value;
        }

        /// <summary>
        /// Virtual so derived classes can supply their own identifier; MakeJSONConfiguration reads
        /// the backing field directly, not this property.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual string Identifier
        {
            get
            {
                return identifier;
            }
            set { identifier = value; }
        }

        #endregion
    }
}
#pragma warning restore CS0618
