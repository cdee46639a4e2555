/*
 * Handles several platform-object tasks for the ExtensionNGBase partial class: restoring property
 * fields from a keyed serializer, exposing the assigned platform's processor facade, pushing plug,
 * calibration, recorder and measurement states down to the internal device interface or to each
 * member device, raising calibration and connection events, and answering context-menu queries.
 * Most context-menu queries are forwarded to the assigned platform's IContextMenuCallback, with
 * the processor node from GetProcessorNode as the source. The application, add-application and
 * flight-recorder commands are handled here instead. CheckRta asks the single substitute or the
 * first member and submits a message when the check fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;



using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.PlatformManagement.Foundation;
using torneTec.Common.Serialization;
using torneTec.Common.MessageHandler;
using torneTec.PlatformObjects.ControlDeskPlatform;
using torneTec.PlatformAdapterObjects.Interfaces;
using torneTec.Common.Wizard;
using torneTec.Common.VariableFramework.VariableDescriptionModel;
using torneTec.ControlDesk.Devices.Raster;
using torneTec.ControlDesk.Devices.VariableDescription;
using torneTec.ControlDesk.Devices.NavigatorItem;
using Automation = torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformAdapterObjects
{
    public abstract partial class ExtensionNGBase : torneTec.PlatformObjects.ControlDeskPlatform.ControlDeskPlatform, 
        IWizardCaptionStringProvider, 
        IVariableDescriptionNavigatorItemProvider, 
        ISupportingVariableDescription, 
        ISupportingSdfVariableDescription, 
        IBasePlatform, 
        ICalibrationEvents,
        IConnectionEvents, 
        IContextMenuCallback,
        IEnablePlatformProperty,
        IExtensionInformation,
        IExtensionSubstituteAccess,
        IRTPEvents
    {

        /// <summary>
        /// Reads a fixed sequence of keys from the serializer and writes each value into its
        /// matching field. If the stream is not an IDSSerializeExt, it returns false and changes
        /// nothing. Some fields are set to a default before or after their read (string ID, help
        /// string ID, help ID, serialize flag, notify, selectable-value flag, control, input
        /// length, input type, access mode), so a missing key gives that default. The other fields
        /// keep their previous value when their key is missing.
        /// </summary>
        private bool DeserializeOldProperties(object stream)
        {
            bool retVal = false;
            if (stream is IDSSerializeExt serializer)
            {
                // argument is passed by ref to ReadData, so it is set to the next key before every
                // read.
                string argument = SerializeName;
                object val;
                int parsedValue = 0;
                serializer.ReadData(ref argument, out val);
                if (val != null)
                {
                    sPropertyName = val.ToString();
                }

                argument = SerializeStringID;
                val = null;
                serializer.ReadData(ref argument, out val);
                if (val != null)
                {
                    // A missing value and a string that does not parse both give 0. For example
                    // "12" gives 12 and "abc" gives 0. The (string) cast expects ReadData to
                    // return strings for numeric keys.
                    if (int.TryParse((string)val, out parsedValue)) { iPropertyStringId = parsedValue; } else { iPropertyStringId = 0; }
                }
                else
                {
                    iPropertyStringId = 0;
                }

                argument = SerializeType;
                val = null;
                serializer.ReadData(ref argument, out val);
                if (val != null)
                {
                    // Unlike the string ID, iPropertyType has no default here, so a missing or
                    // unparseable value leaves the current value in place.
                    if (int.TryParse((string)val, out parsedValue)) { iPropertyType = parsedValue; }
                }

                argument = SerializeDefaultValue;
                val = null;
                serializer.ReadData(ref argument, out val);
                if (val != null)
                {
                    sPropertyDefaultValue = val.ToString();
                }

                argument = SerializeHelpString;
                val = null;
                serializer.ReadData(ref argument, out val);
                if (val != null)
                {
                    sPropertyHelpString = val.ToString();
                }

                argument = SerializeHelpStringID;
                val = null;
                serializer.ReadData(ref argument, out val);
                // The field is reset before parsing, so a missing or non-numeric value leaves it
                // at 0.
                iPropertyHelpStringId = 0;
                if (val != null)
                {
                    if (int.TryParse((string)val, out parsedValue)) { iPropertyHelpStringId = parsedValue; }
                }

                argument = SerializeHelpID;
                val = null;
                iPropertyHelpId = 0;
                serializer.ReadData(ref argument, out val);
                if (val != null)
                {
                    if (int.TryParse((string)val, out parsedValue)) { iPropertyHelpId = parsedValue; }
                }

                argument = SerializeLowBorder;
                val = null;
                serializer.ReadData(ref argument, out val);
                if (val != null)
                {
                    sPropertyLowerBorder = val.ToString();
                }

                argument = SerializeUpperBorder;
                val = null;
                serializer.ReadData(ref argument, out val);
                if (val != null)
                {
                    sPropertyUpperBorder = val.ToString();
                }

                argument = SerializeSerializeFlag;
                val = null;
                // Defaults to true. Any nonzero integer, such as "2", gives true and "0" gives
                // false. Text that does not parse keeps the default of true.
                bPropertySerializeFlag = true;
                serializer.ReadData(ref argument, out val);
                if (val != null)
                {
                    if (int.TryParse((string)val, out parsedValue)) { bPropertySerializeFlag = parsedValue != 0; }
                }

                argument = SerializeUnit;
                val = null;
                serializer.ReadData(ref argument, out val);
                if (val != null)
                {
                    sPropertyUnit = val.ToString();
                }

                argument = SerializeNotify;
                val = null;
                serializer.ReadData(ref argument, out val);
                // The parsed integer is cast straight to DSTEnumNotifyFlag with no range check.
                // Without a value the flag stays at NO_NOTIFY.
                propertyNotifyFlag = DSTEnumNotifyFlag.DS_PROPERTY_CHANGE_NO_NOTIFY;
                if (val != null)
                {
                    if (int.TryParse((string)val, out parsedValue)) { propertyNotifyFlag = (DSTEnumNotifyFlag)parsedValue; }
                }


                argument = SerializeValue;
                val = null;
                serializer.ReadData(ref argument, out val);
                if (val != null)
                {
                    sPropertyValue = val.ToString();
                }

                argument = SerializeSerializeSelValFlag;
                val = null;
                serializer.ReadData(ref argument, out val);
                propertySerializeSelectableValFlag = DSTEnumSerializeFlag.DS_SERIALIZE_YES;
                if (val != null)
                {
                    if (int.TryParse((string)val, out parsedValue)) { propertySerializeSelectableValFlag = (DSTEnumSerializeFlag)parsedValue; }
                }

                argument = SerializeControl;
                val = null;
                serializer.ReadData(ref argument, out val);
                propertyControl = DSTEnumControl.DS_NO_CONTROL;
                if (val != null)
                {
                    if (int.TryParse((string)val, out parsedValue)) { propertyControl = (DSTEnumControl)parsedValue; }
                }

                argument = SerializeInputLength;
                val = null;
                // 256 is the input length used when the key is absent or its value is not an
                // integer.
                iPropertyInputLength = 256;
                serializer.ReadData(ref argument, out val);
                if (val != null)
                {
                    if (int.TryParse((string)val, out parsedValue)) { iPropertyInputLength = parsedValue; }
                }

                argument = SerializeInputType;
                val = null;
                serializer.ReadData(ref argument, out val);
                propertyInputType = DSTEnumInputType.DS_INPUT_CHAR;
                if (val != null)
                {
                    if (int.TryParse((string)val, out parsedValue)) { propertyInputType = (DSTEnumInputType)parsedValue; }
                }

                argument = SerializeAccessMode;
                val = null;
                serializer.ReadData(ref argument, out val);
                propertyAccessMode = DSTEnumAccessMode.DS_READ_WRITE_NO_EDIT;
                if (val != null)
                {
                    if (int.TryParse((string)val, out parsedValue)) { propertyAccessMode = (DSTEnumAccessMode)parsedValue; }
                }

                // True means only that the serializer was read. It is returned even when no key
                // was found and every field fell back to a default or kept its old value.
                retVal = true;
            }

            return retVal;
        }

        [Browsable(false)]
        public virtual torneTec.InterfaceDefinitions.PlatformManagement.Internal.IPlatformFacade AssignedPlatforms
        {
            // Casts this to IPlatformAssignment2 and treats the assigned platform as an
            // IHardwareTree. It takes the first node whose HardwareType is "MpSystem" and asks it
            // for its Processor property facade. The result is null when the platform is not a
            // tree, no node matches, or the facade has another type.
            get 
            {
                try
                {
                    torneTec.InterfaceDefinitions.PlatformManagement.Internal.IPlatformFacade platformFacade = null;
                    // The explicit cast to IPlatformAssignment2 throws if this does not implement
                    // it. The catch below turns that, and any other failure in the lookup, into a
                    // null result.
                    IHardwareTree hardwareTree = (((torneTec.InterfaceDefinitions.PlatformManagement.Assignment.IPlatformAssignment2)this).AssignedPlatform) as IHardwareTree;
                    if (hardwareTree != null)
                    {
                        // FindNodes may return several matches; only the first one is used.
                        IHardwareNode hwNode = hardwareTree.FindNodes(
                            delegate (IHardwareNode node)
                            { return node.HardwareType == "MpSystem"; }
                            ).FirstOrDefault();

                        if (hwNode != null)
                        {
                            platformFacade = hwNode.GetPropertyFacade(PropertyFacadeType.Processor) as torneTec.InterfaceDefinitions.PlatformManagement.Internal.IPlatformFacade;
                        }   
                    }
                    return platformFacade;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The assigned platform's grid object; ExperimentAdapterTypeconverter shows its properties in its place.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public torneTec.InterfaceDefinitions.PlatformManagement.Internal.IPlatformFacade AssignedPlatformXGrid => AssignedPlatforms;
       
        /// <summary>
        /// Raises the dirty notification only when all three arguments are non-null, the configure
        /// wizard is not running, and the old value does not Equals the new one. For example, boxed
        /// old 5 and new 5 compare equal, so nothing is raised, while 5 and 6 raise a notification
        /// naming sNameValue.
        /// </summary>
        public virtual void CheckIsPlatformDirty(string sNameValue, object sOldValue, object sNewValue)
        {
            if ((null != sNameValue) && (null != sOldValue) && (null != sNewValue))
            {
                if (!AssignmentFacade.IsConfigureWizard())
                {
                    // The description combines the property name with the current local time,
                    // formatted with DateTime.ToString in the current culture.
                    string dirtyText = string.Format(Properties.Resources.IDS_DESCRIPTION_VALUE_CHANGED, sNameValue, DateTime.Now.ToString());

                    if (!sOldValue.Equals(sNewValue))
                    {
                        List<string> dirtyNames = new List<string>();
                        dirtyNames.Add(sNameValue);
                        NotifyPlatformDirty(dirtyNames, dirtyText);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the names and description in PlatformDirtyEventArgs and passes them to
        /// OnOnPlatformDirty with this as sender.
        /// </summary>
        public void NotifyPlatformDirty(List<string> sNames, string description)
        {
            OnOnPlatformDirty(this, new PlatformDirtyEventArgs(sNames, description));
        }

        /// <summary>
        /// Sends MANAGE_RESOURCES when manageResources is true and UNMANAGE_RESOURCES otherwise to
        /// every member device. Null entries in MemberCollection are skipped.
        /// </summary>
        public void HandleRessources(bool manageResources)
        {
            foreach (_Device device in MemberCollection)
            {
                if (manageResources)
                {
                    if (device != null)
                    {
                        object arg1 = null;
                        // All four ref parameters refer to the same variable arg1, so the device
                        // sees null for each one, and a value written to one parameter is seen
                        // through all four.
                        device.ExecuteCommand((int)DevicePluggedCommands.MANAGE_RESOURCES, ref arg1, ref arg1, ref arg1, ref arg1);
                    }
                }
                else
                {
                    if (device != null)
                    {
                        object arg1 = null;
                        device.ExecuteCommand((int)DevicePluggedCommands.UNMANAGE_RESOURCES, ref arg1, ref arg1, ref arg1, ref arg1);
                    }
                }
            }
        }

        #region IBasePlatform Members

        // interface mapping
        PfmCapabilities IBasePlatform.PoCapabilities
        {
            get
            {
                return PoCapabilities;
            }
        }

        /// <summary>
        /// Dispatches on state and casts stateValue to the type that state expects, so a value of
        /// the wrong type throws InvalidCastException. States not listed here are ignored. The
        /// plug, proposed-calibration and recorder cases act only when PoInternalInterfaces
        /// implements IDeviceState2; otherwise they do nothing.
        /// </summary>
        public void SetPlatformState(PlatformStates state, object stateValue)
        {
            switch (state)
            {
                case PlatformStates.CALIBRATION:
                    {
                        SetCalibrationState((Automation.PlatformCalibrationState)stateValue);
                    }
                    break;

                case PlatformStates.MEASUREMENT:
                    {
                        SetMeasurementState((Automation.MeasurementState)stateValue);
                    }
                    break;

                case PlatformStates.PLUGSTATE:
                    IDeviceState2 deviceState2 = PoInternalInterfaces as IDeviceState2;
                    if (deviceState2 != null)
                    {
                        int ret;
                        // Plugged maps to DEVICE_PLUGGED_LIVE. Every other PlugState value maps to
                        // DEVICE_PLUGGED_WHILE_MEASURING.
                        if ((Automation.PlugState)stateValue == Automation.PlugState.Plugged)
                        {
                            ret = deviceState2.SetState((int) DeviceStateType.PLUGSTATUS, DevicePluggedStateValues.DEVICE_PLUGGED_LIVE);
                        }
                        else
                        {
                            ret = deviceState2.SetState((int)DeviceStateType.PLUGSTATUS, DevicePluggedStateValues.DEVICE_PLUGGED_WHILE_MEASURING);
                        }

                        // The SetState return code goes to HandleStack, in the same way as every
                        // other SetState call in this file.
                        this.HandleStack(ret);
                    }

                    break;

                case PlatformStates.PROCALIBSTATE:
                    {
                        IDeviceState2 deviceState = PoInternalInterfaces as IDeviceState2;
                        if (deviceState != null)
                        {
                            int ret;
                            // Only PlatformProposedCalibrationActive is forwarded as Active. Every
                            // other value sends PlatformProposedCalibrationStop.
                            if ((Automation.PlatformProposedCalibrationState)stateValue == Automation.PlatformProposedCalibrationState.PlatformProposedCalibrationActive)
                            {
                                ret = deviceState.SetState((int)DeviceStateType.PROPOSEACTIVECALIBRATIONPAGE, Automation.PlatformProposedCalibrationState.PlatformProposedCalibrationActive);
                            }
                            else
                            {
                                ret = deviceState.SetState((int)DeviceStateType.PROPOSEACTIVECALIBRATIONPAGE, Automation.PlatformProposedCalibrationState.PlatformProposedCalibrationStop);
                            }
                            this.HandleStack(ret);
                        }
                        break;
                    }

                case PlatformStates.RECORDERSTATUS:
                    {
                        IDeviceState2 deviceState3 = PoInternalInterfaces as IDeviceState2;
                        if (deviceState3 != null)
                        {
                            // The recorder status is forwarded unchanged, with no cast or check.
                            int ret = deviceState3.SetState((int)DeviceStateType.RECORDERSTATUS, stateValue);
                            this.HandleStack(ret);
                        }
                    }
                    
                    break;
            }

        }

        /// <summary>
        /// Members that do not implement IDeviceState2 are skipped. A member without a
        /// VariableDescription is always sent INVALID, whatever the requested state. A member with
        /// one gets RUNNING for Running and INACTIVE for any other state.
        /// </summary>
        public virtual void SetMeasurementState(Automation.MeasurementState measurementState)
        {
            // Each member is set by itself; with an empty collection nothing is sent.
            foreach (_Device device in MemberCollection)
            {            
                IDeviceState2 deviceState = device as IDeviceState2;
                if (deviceState != null)
                {
                    int ret;
                    if (device.VariableDescription != null)
                    {
                        if (measurementState == Automation.MeasurementState.Running)
                        {
                            ret = deviceState.SetState((int)DeviceStateType.MEASUREMENTSTATUS, DeviceMeasurementStateValues.DEVICE_MEASUREMENT_RUNNING);
                        }
                        else
                        {
                            ret = deviceState.SetState((int)DeviceStateType.MEASUREMENTSTATUS, DeviceMeasurementStateValues.DEVICE_MEASUREMENT_INACTIVE);
                        }
                    }
                    else
                    {
                        ret = deviceState.SetState((int)DeviceStateType.MEASUREMENTSTATUS, DeviceMeasurementStateValues.DEVICE_MEASUREMENT_INVALID);
                    }
                    // Each member's return code is handled right after its own SetState call,
                    // before the next member is processed.
                    this.HandleStack(ret);
                }
            }
        }
        #region IConnectable Members

        /// <summary>
        /// Connecting through IBasePlatform has no effect on this type.
        /// </summary>
        void IBasePlatform.Connect()
        {
        }

        #endregion

        /// <summary>
        /// A missing GeneralSettingsInternal counts as enabled; otherwise the EnablePlatform
        /// setting decides.
        /// </summary>
        public bool PlatformEnabled()
        {
            if (GeneralSettingsInternal == null)
            {
                return true;
            }
            return GeneralSettingsInternal.EnablePlatform;
        }

        #endregion

        #region OnlineCalibration Events
        /// <summary>
        /// Each calibration event has a raiser below that sends this as sender and a new empty
        /// EventArgs. Only the Started raiser is internal; the other raisers are private.
        /// </summary>
        public event System.EventHandler<EventArgs> PlatformOnlineCalibrationStarted;
        public event System.EventHandler<EventArgs> PlatformOnlineCalibrationStarting;
        public event System.EventHandler<EventArgs> PlatformOnlineCalibrationStartingFailed;
        public event System.EventHandler<EventArgs> PlatformOnlineCalibrationStopped;

        private void OnPlatformOnlineCalibrationStopped()
        {
            // Copying the delegate to a local before the null check means a handler removed
            // between the check and the call cannot cause a NullReferenceException.
            EventHandler<EventArgs> eventHandler = PlatformOnlineCalibrationStopped;
            if (eventHandler != null)
            {
                eventHandler(this, new EventArgs());
            }
        }

        internal void OnPlatformOnlineCalibrationStarted()
        {
            EventHandler<EventArgs> eventHandler = PlatformOnlineCalibrationStarted;
            if (eventHandler != null)
            {
                eventHandler(this, new EventArgs());
            }
        }

        private void OnPlatformOnlineCalibrationStarting()
        {
            EventHandler<EventArgs> eventHandler = PlatformOnlineCalibrationStarting;
            if (eventHandler != null)
            {
                eventHandler(this, new EventArgs());
            }
        }

        private void OnPlatformOnlineCalibrationStartingFailed()
        {
            EventHandler<EventArgs> eventHandler = PlatformOnlineCalibrationStartingFailed;
            if (eventHandler != null)
            {
                eventHandler(this, new EventArgs());
            }
        }

        #endregion

        #region Connection Events
        // see IConnectionEvents
        public event System.EventHandler<EventArgs> PlatformConnected;
        /// <summary>
        /// The connection raisers below return 0 whether or not any handler is attached.
        /// </summary>
        public event System.EventHandler<EventArgs> PlatformDisconnected;
        public event System.EventHandler<EventArgs> PlatformPlugged;
        public event System.EventHandler<EventArgs> PlatformUnplugged;

        // see IConnectionEvents
        public int OnPlatformConnected()
        {
            EventHandler<EventArgs> eventHandler = PlatformConnected;
            if (eventHandler != null)
            {
                eventHandler(this, new EventArgs());
            }
            return 0;
        }
        
        public int OnPlatformDisconnected()
        {
            EventHandler<EventArgs> eventHandler = PlatformDisconnected;
            if (eventHandler != null)
            {
                eventHandler(this, new EventArgs());
            }
            return 0;
        }
        
        // see IConnectionEvents
        public int OnPlatformPlugged()
        {
            // When a substitute exists, the sender is this. Otherwise the sender is the first
            // member device. With no substitute and a null or empty MemberCollection, the event is
            // not raised even if handlers are attached.
            EventHandler<EventArgs> eventHandler = PlatformPlugged;
            if (eventHandler != null)
            {
                if (this.SubstituteSingle != null)
                {
                    eventHandler(this, new EventArgs());
                }
                else if (this.MemberCollection != null && this.MemberCollection.Count > 0)
                {
                    eventHandler(this.MemberCollection.FirstOrDefault(), new EventArgs());
                }
            }
            return 0;
        }

        // see IConnectionEvents
        public int OnPlatformUnplugged()
        {
            // This follows the same guards as OnPlatformPlugged, but both branches use this as
            // sender. It is still skipped when there is no substitute and no member.
            EventHandler<EventArgs> eventHandler = PlatformUnplugged;
            if (eventHandler != null)
            {
                if (this.SubstituteSingle != null)
                {
                    eventHandler(this, new EventArgs());
                }
                else if (this.MemberCollection != null && this.MemberCollection.Count > 0)
                {
                    eventHandler(this, new EventArgs());
                }
            }
            return 0;
        }
        

        #endregion


        /// <summary>
        /// Returns the first node of the assigned platform's hardware tree whose HardwareType is
        /// "ProcessorBoard" or "MpSystem". It returns null if the platform is not an IHardwareTree
        /// or no node matches. Every forwarding path in the context-menu methods passes this node,
        /// not the original source, to the assigned platform.
        /// </summary>
        protected IHardwareNode GetProcessorNode()
        {
            IHardwareTree hardwareTree = (AssignedPlatformInternal) as IHardwareTree;
            if (hardwareTree != null)
            {
                return hardwareTree.FindNodes(
                    delegate (IHardwareNode node)
                    { return node.HardwareType == "ProcessorBoard" || node.HardwareType == "MpSystem"; }
                    ).FirstOrDefault();
                
            }
            return null;
        }

        #region ContextMenuSupport
        public virtual bool GetMenuItemEnabled(object source, int commandId)
        {
            bool retVal = false;
            // AddApplication and UploadFlightRecorder are answered here; all other IDs go to the
            // assigned platform.
            if (commandId == (int)EnumMenuItemCommandId.AddApplication)
            {
                retVal = true;
            }
            else if (commandId == (int)EnumMenuItemCommandId.UploadFlightRecorder)
            {
                // Upload is enabled only for a front-end platform that has an assigned platform.
                // The same rule decides visibility in GetMenuItemVisible.
                if (this.ProvidedPlatformType == PfmPlatformType.FrontEndPlatform && this.AssignedPlatformInternal != null)
                {
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
            }
            else
            {
                IContextMenuCallback contextMenuCallback = this.AssignedPlatformInternal as IContextMenuCallback;
                if (contextMenuCallback != null)
                {
                    IHardwareNode hwNode = GetProcessorNode();
                    if (hwNode != null)
                    {
                        // The forwarded answer stays false when the assigned platform has no
                        // IContextMenuCallback or no processor node is found.
                        retVal = contextMenuCallback.GetMenuItemEnabled(hwNode, commandId);
                    }
                }

            }
            return retVal;
        }

        /// <summary>
        /// Every command ID is forwarded; source is not used. The result is 0 when there is no
        /// callback or no processor node.
        /// </summary>
        public virtual int GetMenuItemImage(object source, int commandId)
        {
            int retVal = 0;

            IContextMenuCallback contextMenuCallback = this.AssignedPlatformInternal as IContextMenuCallback;
            if (contextMenuCallback != null)
            {
                IHardwareNode hwNode = GetProcessorNode();
                if (hwNode != null)
                {
                    retVal = contextMenuCallback.GetMenuItemImage(hwNode, commandId);
                }
            }
            return retVal;
        }


        /// <summary>
        /// Any platform type other than OfflineSimulationPlatform, including a front-end platform,
        /// gets the RealTimeApplication ID.
        /// </summary>
        internal int ApplicationMenuID
        {
            get
            {
                if (this.ProvidedPlatformType != PfmPlatformType.OfflineSimulationPlatform)
                {
                    return (int)EnumMenuItemCommandId.RealTimeApplication;
                }
                return (int)EnumMenuItemCommandId.OfflineSimulationApplication;
            }
        }
        
        /// <summary>
        /// The two application texts come from the PlatformObjects resources, and the
        /// add-application and upload texts come from this assembly's resources. Other IDs are
        /// forwarded, and the result is an empty string when forwarding is not possible.
        /// </summary>
        public virtual string GetMenuItemText(object source, int commandId)
        {
            string retVal = string.Empty;
            if (commandId == (int)EnumMenuItemCommandId.RealTimeApplication)
            {
                return torneTec.PlatformManagement.PlatformObjects.Properties.Resources.ID_ContextMenu_RealTimeApplication;
            }

            if (commandId == (int)EnumMenuItemCommandId.OfflineSimulationApplication)
            {
                return torneTec.PlatformManagement.PlatformObjects.Properties.Resources.ID_ContextMenu_OfflineSimulationApplication;
            }

            if (commandId == (int)EnumMenuItemCommandId.AddApplication)
            {
                return torneTec.PlatformAdapterObjects.Properties.Resources.IDS_CONTEXT_MENU_ADD_APPLICATION;
            }

            if (commandId == (int)EnumMenuItemCommandId.UploadFlightRecorder)
            {
                return torneTec.PlatformAdapterObjects.Properties.Resources.ID_ContextMenu_UploadFlightRecorder;
            }

            IContextMenuCallback contextMenuCallback = this.AssignedPlatformInternal as IContextMenuCallback;
            if (contextMenuCallback != null)
            {
                IHardwareNode hwNode = GetProcessorNode();
                if (hwNode != null)
                {
                    retVal = contextMenuCallback.GetMenuItemText(hwNode, commandId);
                }
            }
            return retVal;
        }

        /// <summary>
        /// source must be an IExperimentNode whose Source is an IPlatformObject that also
        /// implements IPlatformAssignment2; otherwise a cast throws. Uploads and forwarded commands
        /// use the source's assigned platform, not this object's. The result is null unless a
        /// forwarded command returns something.
        /// </summary>
        public virtual object InvokeMenuCommand(object source, int commandId)
        {
            object retVal = null;
            IPlatformObject sourcePo = ((IExperimentNode)source).Source as IPlatformObject;
            IPlatformObject assignedPlatform = ((torneTec.InterfaceDefinitions.PlatformManagement.Assignment.IPlatformAssignment2)sourcePo).AssignedPlatform;

            if (commandId == (int)EnumMenuItemCommandId.AddApplication)
            {
                // Only the experiment that owns this platform adds an application; the command is
                // not forwarded to the assigned platform.
                if (sourcePo.PoExperimentName.Equals(PoExperimentName))
                {
                    AddApplication(null, false);
                }
            }
            else if (commandId == (int)EnumMenuItemCommandId.UploadFlightRecorder && sourcePo.ProvidedPlatformType == PfmPlatformType.FrontEndPlatform)
            {
                // Upload runs only when the source's assigned platform reports its processor as
                // started or stopped. Any other state submits IDS_UPLOAD_FLASH_STOP_FIRST with
                // this platform's display name.
                if (((torneTec.InterfaceDefinitions.PlatformManagement.Assignment.IPlatformAssignment2)sourcePo).AssignedPlatform != null)
                {
                    object state = ((IPlatformInformation)assignedPlatform).GetPlatformInformation(PlatformInformation.ProcessorState);
                    if ((PfmProcessorState)state == PfmProcessorState.ProcessorStarted || (PfmProcessorState)state == PfmProcessorState.ProcessorStopped)
                    {
                        // The wait cursor is shown for the whole upload, and the finally block
                        // restores the previous cursor.
                        Cursor oldCursor = Cursor.Current;
                        Cursor.Current = Cursors.WaitCursor;
                        torneTec.CmnDSMDMInterfacesLib.IDSMeasurementFlightRecorderUpload uploadFr = this.GetFromServiceProvider<torneTec.CmnDSMDMInterfacesLib.IDSMeasurementFlightRecorderUpload>();
                        string platformName = (string)((IPlatformInformation)assignedPlatform).GetPlatformInformation(PlatformInformation.PlatformName);
                        string upLoadPath = (string)((IPlatformInformation)assignedPlatform).GetPlatformInformation(PlatformInformation.PlatformDefaultPath);
                        ((torneTec.PlatformManagement.PlatformObjects.BasePlatformNG)this.assignedPlatform).VerificationHelper.VerificationEnabled = false;
                        // Verification on the assigned platform was switched off just before this
                        // try. The finally block restores the cursor, calls StopRtp on the
                        // download manager and switches verification back on, even when Upload
                        // throws.
                        try
                        {
                            uploadFr.Upload(platformName, upLoadPath);
                        }
                        finally
                        {
                            Cursor.Current = oldCursor;

                            ((torneTec.PlatformManagement.Platforms.PhsDownloadManager)((torneTec.PlatformManagement.PlatformObjects.BasePlatformNG)assignedPlatform).DownloadManager).StopRtp();
                            ((torneTec.PlatformManagement.PlatformObjects.BasePlatformNG)this.assignedPlatform).VerificationHelper.VerificationEnabled = true;
                        }
                    }
                    else
                    {
                        MessageWrapper.Submit(NewMessageWithModuleName((BaseMessage)new Messages.IDS_UPLOAD_FLASH_STOP_FIRST(), PoDisplayName));
                    }

                }
            }
            else
            {
                // Other commands go to the source's assigned platform. The processor node comes
                // from this object when the source is an ExtensionNGBase, or from the substitute
                // when it is a PlatformBaseSubstitute. Any other source type leaves hwNode null,
                // so nothing is invoked and null is returned.
                IContextMenuCallback contextMenuCallback = assignedPlatform as IContextMenuCallback;
                if (contextMenuCallback != null)
                {

                    IHardwareNode hwNode = null;

                    if (sourcePo is ExtensionNGBase)
                    {
                        hwNode = GetProcessorNode();
                    }
                    else if (sourcePo is PlatformBaseSubstitute)
                    {
                        hwNode = ((PlatformBaseSubstitute)sourcePo).GetProcessorNode();
                    }

                    if (hwNode != null)
                    {
                        retVal = contextMenuCallback.InvokeMenuCommand(hwNode, commandId);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// The three application commands are visible whenever SupportsAddApplication is true;
        /// otherwise the assigned platform decides. Upload follows the same front-end rule as
        /// GetMenuItemEnabled, and every other command ID is forwarded.
        /// </summary>
        public bool GetMenuItemVisible(object source, int commandId)
        {
            bool retVal = false;

            if ((commandId == (int)EnumMenuItemCommandId.OfflineSimulationApplication)
                || (commandId == (int)EnumMenuItemCommandId.RealTimeApplication)
                || (commandId == (int)EnumMenuItemCommandId.AddApplication))
            {
                if (SupportsAddApplication())
                {
                    retVal = true;
                }
                else
                {
                    retVal = this.GetMenuItemVisibleAssignedPlatform(commandId);
                }
            }
            else if (commandId == (int)EnumMenuItemCommandId.UploadFlightRecorder)
            {
                if (this.ProvidedPlatformType == PfmPlatformType.FrontEndPlatform && this.AssignedPlatformInternal != null)
                {
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
            }
            else
            {
                retVal = this.GetMenuItemVisibleAssignedPlatform(commandId);
            }
   
            return retVal;
        }

        /// <summary>
        /// Returns false when the assigned platform has no IContextMenuCallback or no processor
        /// node is found.
        /// </summary>
        private bool GetMenuItemVisibleAssignedPlatform(int commandId)
        {
            bool retVal = false;
            IContextMenuCallback contextMenuCallback = this.AssignedPlatformInternal as IContextMenuCallback;
            if (contextMenuCallback != null)
            {
                IHardwareNode hwNode = GetProcessorNode();
                if (hwNode != null)
                {
                    retVal = contextMenuCallback.GetMenuItemVisible(hwNode, commandId);
                }
            }

            return retVal;
        }
        #endregion


        public bool CheckRta()
        {
            bool toReturn = false;
            // A substitute that is not a PlatformBaseSubstitute leaves the result false. In the
            // member branch, a first member of another type also leaves it false.
            if (SubstituteSingle != null)
            {
                var baseSubstitute = SubstituteSingle as PlatformBaseSubstitute;
                if (baseSubstitute != null)
                {
                    toReturn = baseSubstitute.CheckRta();
                }
            }
            else if (MemberCollection != null && MemberCollection.Count() > 0)
            {
                // The as cast gives null for a first member of another type, and ?? false turns
                // that null into false.
                toReturn = (MemberCollection.FirstOrDefault() as PlatformBaseSubstitute)?.CheckRta() ?? false;
            }
            // Every false result submits the IDS_RTA_DATA_LOGGER message with ApplicationPath.
            // This includes having neither a substitute nor any member.
            if (!toReturn)
            {
                this.SubmitMessage(new Messages.IDS_RTA_DATA_LOGGER(ApplicationPath));
            }
            return toReturn;
        }
    }

    /// <summary>
    /// The context-menu methods compare their int commandId against these values after a cast.
    /// Changing a number changes which incoming command each branch matches.
    /// </summary>
    public enum EnumMenuItemCommandId
    {
        RealTimeApplication = 23,
        OfflineSimulationApplication = 24,
        UploadFlightRecorder = 37,
        AddApplication = 41082
    }

}
