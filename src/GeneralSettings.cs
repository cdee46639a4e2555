/*
 * Holds a platform's general settings (start and resume calibration behaviour, automatic
 * reconnect, status display, resynchronization, model execution mode, measurement service,
 * platform enable and dynamic properties) and exposes them to a property grid and to automation.
 * Most setters first ask the IsDisconnected delegate, then validate enum values through
 * IsValidEnumValue, report old and new values to the owning extension through
 * CheckIsPlatformDirty, store the backing value and raise PropertyChanged. Several values are not
 * owned here: their getters re-read them from the parent's device-property interface or experiment
 * facade and cache the result in a backing field. Serialize and Deserialize move the values as
 * named integers through IDSSerializeExt. CreateCopyGeneralSettings and
 * RestoreGeneralSettingsFromCopy snapshot and reapply them around a resync.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Linq;
using torneTec.Visualization;
using torneTec.PlatformObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformBase;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformObjects.RDV.Resources;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.MeasurementConfiguration;
using torneTec.Common.Serialization;
using torneTec.PlatformAdapterObjects.Properties;
using torneTec.Common.Configuration;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// One IsValidEnumValue method serves two callers: the IRestrictEnumeration contract, and the
    /// property setters and Supports... methods of this class. A derived class that overrides it
    /// changes both what those setters accept and what the restriction contract reports.
    /// </summary>
    public class GeneralSettings : INotifyPropertyChanged, IRestrictEnumeration
    {        
        #region Fields

        /// <summary>
        /// The owning platform extension.
        /// </summary>
        private ExtensionNGBase parent;

        /// <summary>
        /// This field indicates that the torneTec hardware communicates with the host service.
        /// if enabled, then measurement service cannot be changed.
        /// </summary>
        private bool forceHostService;        

        #endregion
        
        #region Properties

        /// <summary>
        /// Property to indicate whether the MDM is disconnected or not.
        /// </summary>
        protected internal IsDisconnectedDelegate IsDisconnected { get; set; }

        /// <summary>
        /// operation to determine whether the platform is automated or not.
        /// </summary>
        protected IsAutomatedDelegate IsAutomated { get; set; }

        /// <summary>
        /// Internal set Caption by behavior
        /// </summary>
        protected string Caption { get; set; }

        /// <summary>
        /// This field indicates that the Dynamic Properties feature is enabled or disabled.
        /// </summary>
        private bool enablePlatformDynamicProperties = true;

        /// <summary>
        /// Start calibration behavior
        /// </summary>
        protected OnlineCalibrationBehavior StartCalibrationBehavior { get; set; } = OnlineCalibrationBehavior.DoNotCopyIgnore;

        /// <summary>
        /// AutomaticReconnectBehavior
        /// </summary>
        protected AutomaticReconnectBehavior AutomaticReconnectBehaviorInternal { get; set; } = AutomaticReconnectBehavior.Values;

        /// <summary>
        /// DisplayStatusInformation
        /// </summary>
        protected bool DisplayStatusInformationInternal { get; set; } = true;

        /// <summary>
        /// Resume calibration behavior
        /// </summary>
        protected OnlineCalibrationBehavior ResumeOnlineCalibrationBehaviorInternal { get; set; } = OnlineCalibrationBehavior.DoNotCopyIgnore;

        /// <summary>
        /// EnablePlatform
        /// </summary>
        protected bool EnablePlatformInternal { get; set; } = true;

        /// <summary>
        /// Flag if the model is executed in realtime
        /// </summary>
        protected bool ModelIsExecutedInRealTimeInternal { get; set; } = true;

        #endregion

        #region Constructor

        /// <summary>
        /// The parent may be null, as it is for copies made by CreateCopyGeneralSettings. In that
        /// case no event is hooked, no setting is read, forceHostService stays false, and later
        /// getters return their cached backing fields instead of device values. Both delegates must
        /// be non-null, because the DynamicProperties assignment below invokes IsDisconnected(),
        /// and it may also invoke IsAutomated().
        /// </summary>
        public GeneralSettings(IsDisconnectedDelegate disconnected, IsAutomatedDelegate automated, ExtensionNGBase parent)
        {
            IsDisconnected = disconnected;
            IsAutomated = automated;

            if (parent != null)
            {
                // The handler only raises PropertyChanged, so bound views re-evaluate editability
                // when the parent's assignment changes. Dispose removes the subscription again.
                parent.AssignmentChanged += parent_ConnectionStateChanged;

                // If the service provider has no IReadSettings, forceHostService keeps its default
                // of false and the measurement service stays freely selectable.
                IReadSettings extensionSettings = parent.GetFromServiceProvider<IReadSettings>();
                if (extensionSettings != null)
                {
                    // The parent must actually be a BasePlatform. Any other ExtensionNGBase makes
                    // this cast throw InvalidCastException.
                    var providedType = ((BasePlatform)parent).ProvidedPlatformType;

                    string configKey = string.Empty;
                    // Only PfmPlatformType.DS1401 maps to a settings key. Every other platform
                    // type leaves configKey empty, so the settings read below is skipped and host
                    // service is never forced for it.
                    switch (providedType)
                    {
                        case PfmPlatformType.DS1401:
                            configKey = KeyTypeDS1401MeasurementService;
                            break;
                        default:
                            break;
                    }

                    // The read falls back to 1 when the key is absent, so a missing entry forces
                    // the host service just as an explicit 1 does. For example, a stored 0 leaves
                    // forceHostService false, while a stored 1 or no entry sets it true.
                    if (!string.IsNullOrEmpty(configKey) && extensionSettings.ReadInt32(SectionPlatformsCommon, configKey, 1) == 1)
                    {
                        this.forceHostService = true;
                    }
                }
            }

            // Assigned through the plain auto-property, so no validation, dirty check or
            // raster-capability change runs during construction.
            MeasurementServiceType = MeasurementServiceType.Host;
            // This runs before this.parent is assigned. The DynamicProperties setter therefore
            // only updates its backing field and does not write to the device or its children. If
            // IsDisconnected() returns false, the value is dropped, or the setter throws when
            // IsAutomated() returns true.
            this.DynamicProperties = true;
            this.parent = parent;
            // The caption is the same constant used as the serialization section name, and
            // CaptionString exposes it.
            this.Caption = SerializeSectionGeneralSettings;
            // Written to the backing property directly, which bypasses the automation and
            // connection checks in the EnableResynchronizePlatform setter.
            EnableResynchronizePlatformInternal = true;
        }

        #endregion

        #region General Properties

        /// <summary>
        /// Property to set the measurement service type
        /// </summary>
        [Browsable(false)]
        public MeasurementServiceType MeasurementServiceType { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Creates a copy of GeneralSettings included in this PO, used by resync.
        /// </summary>      
        public virtual GeneralSettings CreateCopyGeneralSettings()
        {
            // The copy gets a null parent, so it holds only snapshot values and stays detached
            // from any device. EnablePlatform and DynamicProperties are read through their
            // getters, which query the device, so the copy captures the device state. On the copy,
            // those two initializer assignments go through setters, so they only take effect while
            // IsDisconnected() returns true. ModelIsExecutedInRealTimeInternal is filled from the
            // public getter, which may re-read the experiment facade first.
            return new GeneralSettings(IsDisconnected, IsAutomated, null)
            {
                StartCalibrationBehavior = this.StartCalibrationBehavior,
                MeasurementServiceType = this.MeasurementServiceType,
                EnableResynchronizePlatformInternal = this.EnableResynchronizePlatformInternal,
                EnablePlatform = this.EnablePlatform,
                DisplayStatusInformationInternal = this.DisplayStatusInformationInternal,
                ResumeOnlineCalibrationBehaviorInternal = this.ResumeOnlineCalibrationBehaviorInternal,
                DynamicProperties = this.DynamicProperties,
                AutomaticReconnectBehaviorInternal = this.AutomaticReconnectBehaviorInternal,
                ModelIsExecutedInRealTimeInternal = this.ModelIsExecutedInRealTime
            };
        }

        /// <summary>
        /// Restores the GeneralSettings by a given copy, used by resync.
        /// </summary>
        public virtual void RestoreGeneralSettingsFromCopy(GeneralSettings copyGeneralSettings)
        {
            // The force-host state is not restored, while the EnablePlatform
            // and DynamicProperties setters push the values to the device and its children when
            // disconnected.
            this.StartCalibrationBehavior = copyGeneralSettings.StartCalibrationBehavior;
            // Backing properties are assigned directly, so these lines skip the connection checks,
            // validation and dirty notification.
            this.EnableResynchronizePlatformInternal = copyGeneralSettings.EnableResynchronizePlatformInternal;
            this.DisplayStatusInformationInternal = copyGeneralSettings.DisplayStatusInformationInternal;
            // Goes through the public setter. While disconnected, it updates the device and child
            // devices, raises PropertyChanged, notifies the parent and refreshes its Root. While
            // connected, it either drops the value or throws if automated.
            this.EnablePlatform = copyGeneralSettings.EnablePlatform;
            this.ResumeOnlineCalibrationBehaviorInternal = copyGeneralSettings.ResumeOnlineCalibrationBehaviorInternal;
            // Assigned to MeasurementServiceType directly rather than through MeasurementService.
            // This skips validation, the forceHostService lock and the SetRasterCapabilities call.
            this.MeasurementServiceType = copyGeneralSettings.MeasurementServiceType;
            // Like EnablePlatform, this goes through the public setter and pushes
            // "EnableDynamicProperties" to the device and its children when disconnected.
            this.DynamicProperties = copyGeneralSettings.DynamicProperties;
            this.AutomaticReconnectBehaviorInternal = copyGeneralSettings.AutomaticReconnectBehaviorInternal;
        }

        /// <summary>
        /// Equals() method
        /// </summary>
        public override bool Equals(object obj)
        {
            // Equality is decided by UniversalPropertyComparer over the properties of both
            // objects. A non-null argument of another type makes the direct cast throw
            // InvalidCastException, and null is passed on to the comparer unchanged.
            var comparer = new UniversalPropertyComparer<GeneralSettings>();
            return comparer.Equals(this, (GeneralSettings)obj);
        }

        /// <summary>
        /// GetHashCode() method
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Gets or Sets the StartOnlineCalibrationBehavior property
        /// </summary>
        [Browsable(true),
        DependencyInvokeBinding("GeneralSettingsModeEditable", true),
        Editor(typeof(RestrictedEnumUITypeEditor), typeof(UITypeEditor)),
        LocalizableDisplayName("IDS_DISPLAY_NAME_START_ONLINE_CALIBRATION_BEHAVIOUR", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase"),
        SortOrder((int)eStartOnlineCalibrationBehaviorPropertyGridOrder.StartOnlineCalibrationBehavior),
        LocalizableDescription("IDS_DESCRIPTION_START_ONLINE_CALIBRATION_BEHAVIOUR", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase"),
        HelpID((int)HelpID.StartOnlineCalibrationBehaviorProperty),
        LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", (int)eCategoriesPropertyGridOrder.Common)]
        public virtual OnlineCalibrationBehavior StartOnlineCalibrationBehavior
        {
            // Reads only the backing property. The value is never fetched from the device.
            get { return StartCalibrationBehavior; }
            set
            {
                // The connection check comes before validation. While connected, every value,
                // valid or not, yields a COMException.
                if (IsDisconnected())
                {
                    // Validation uses the name "StartOnlineCalibrationBehavior", which makes Off
                    // acceptable here, unlike for the resume behaviour. Values outside the five
                    // known members fail and throw ArgumentException.
                    if (IsValidEnumValue(GeneralSettings.SerializeValuesStartOCB, typeof(OnlineCalibrationBehavior), value))
                    {
                        if (parent != null)
                        {
                            // Called before the assignment so the parent receives the old value
                            // alongside the new one. Moving it after the assignment would pass
                            // identical values.
                            parent.CheckIsPlatformDirty(CommonResources.IDS_DISPLAY_NAME_START_ONLINE_CALIBRATION_BEHAVIOUR, this.StartCalibrationBehavior, value);
                        }
                        StartCalibrationBehavior = value;
                        OnPropertyChanged();
                    }
                    else
                    {
                        throw new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }
                }
                else
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
                }
            }
        }

        /// <summary>
        /// Translates between OnlineCalibrationBehavior and DevicePredefCalMemoryCommands. Members
        /// pair by name except DoNotCopyIgnore, which corresponds to IgnoreWP. The getter returns
        /// Off for any unlisted behaviour value.
        /// </summary>
        [Browsable(false)]
        public DevicePredefCalMemoryCommands StartBehaviorAsPredefCalCommand
        {
            get
            {
                switch (StartCalibrationBehavior)
                {
                    case OnlineCalibrationBehavior.LoadWP:
                        return DevicePredefCalMemoryCommands.LoadWP;
                    case OnlineCalibrationBehavior.DoNotCopyIgnore:
                        return DevicePredefCalMemoryCommands.IgnoreWP;
                    case OnlineCalibrationBehavior.AlwaysCopyOverwrite:
                        return DevicePredefCalMemoryCommands.AlwaysCopyOverwrite;
                    case OnlineCalibrationBehavior.CopyIfMissingIgnore:
                        return DevicePredefCalMemoryCommands.CopyIfMissingIgnore;
                    case OnlineCalibrationBehavior.Off:
                        return DevicePredefCalMemoryCommands.Off;
                    default:
                        return DevicePredefCalMemoryCommands.Off;
                }
            }

            // The setter writes the backing property directly. It skips the connection check,
            // validation, dirty notification and PropertyChanged. A command with no case leaves
            // the start behaviour unchanged. DeserializePlatformGeneralSettings uses this path for
            // values that are not valid behaviours.
            set
            {
                switch (value)
                {
                    case DevicePredefCalMemoryCommands.Off:
                        this.StartCalibrationBehavior = OnlineCalibrationBehavior.Off;
                        break;
                    case DevicePredefCalMemoryCommands.LoadWP:
                        this.StartCalibrationBehavior = OnlineCalibrationBehavior.LoadWP;
                        break;
                    case DevicePredefCalMemoryCommands.CopyIfMissingIgnore:
                        this.StartCalibrationBehavior = OnlineCalibrationBehavior.CopyIfMissingIgnore;
                        break;
                    case DevicePredefCalMemoryCommands.AlwaysCopyOverwrite:
                        this.StartCalibrationBehavior = OnlineCalibrationBehavior.AlwaysCopyOverwrite;
                        break;
                    case DevicePredefCalMemoryCommands.IgnoreWP:
                        this.StartCalibrationBehavior = OnlineCalibrationBehavior.DoNotCopyIgnore;
                        break;
                    default:
                        break;
                }
            }
        }
       
        /// <summary>
        /// Is start behavior supported by PHS platform?
        /// </summary>      
        public virtual bool SupportsStartOnlineCalibrationBehavior(OnlineCalibrationBehavior behavior)
        {
            // Uses the same property name as the setter, so Off counts as supported for the start
            // behaviour.
            return this.IsValidEnumValue(GeneralSettings.SerializeValuesStartOCB, typeof(OnlineCalibrationBehavior), behavior);            
        }

        /// <summary>
        /// Gets or Sets the AutomaticReconnectBehavior property
        /// </summary>
        [Browsable(false),
        DependencyInvokeBinding("GeneralSettingsModeEditable", true),
        Editor(typeof(RestrictedEnumUITypeEditor), typeof(UITypeEditor)),
        LocalizableDisplayName("IDS_DISPLAY_NAME_AUTOMATIC_RECONNECT_BEHAVIOUR", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase"),
        LocalizableDescription("IDS_DESCRIPTION_AUTOMATIC_RECONNECT_BEHAVIOUR", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase"),
        LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", (int)eCategoriesPropertyGridOrder.Common),
        SortOrder((int)eGeneralSettingPropertyGridOrder.AutomaticReconnect), HelpID((int)HelpID.AutomaticReconnectBehaviorProperty)]
        public virtual AutomaticReconnectBehavior AutomaticReconnectBehavior
        {
            // Like StartOnlineCalibrationBehavior, this getter returns only the cached backing
            // value.
            get { return AutomaticReconnectBehaviorInternal; }
            set
            {
                if (IsDisconnected())
                {
                    // IsValidEnumValue has no branch for AutomaticReconnectBehavior and falls
                    // through to return true. Every value reaching this point, including casts of
                    // undefined integers, passes.
                    if (IsValidEnumValue("AutomaticReconnectBehavior", typeof(AutomaticReconnectBehavior), value))
                    {
                        if (parent != null)
                        {
                            // Receives the old backing value and the new value before the
                            // assignment, so the parent can tell whether anything changed.
                            parent.CheckIsPlatformDirty(CommonResources.IDS_DISPLAY_NAME_AUTOMATIC_RECONNECT_BEHAVIOUR, AutomaticReconnectBehaviorInternal, value);
                        }

                        AutomaticReconnectBehaviorInternal = value;
                        OnPropertyChanged();
                    }
                    else
                    {
                        throw new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }
                }
                else
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
                }
            }
        }

        #region PropertyGrid items
        /// <summary>
        /// Property to indicate whether the status information is to be displayed or not
        /// </summary>
        [Browsable(false),
        DependencyInvokeBinding("GeneralSettingsModeEditable", true),
        LocalizableDisplayName("IDS_DISPLAY_NAME_DISPLAY_STATUS_INFORMATION", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase"),
        LocalizableDescription("IDS_DESCRIPTION_DISPLAY_STATUS_INFORMATION", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase"),
        LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources",
        "torneTec.PlatformBase", (int)eCategoriesPropertyGridOrder.Common),
        SortOrder((int)eGeneralSettingPropertyGridOrder.DisplayStatusInformation),
        HelpID((int)HelpID.DisplayStatusInformationProperty)]
        public virtual bool DisplayStatusInformation
        {
            get { return DisplayStatusInformationInternal; }
            set
            {
                // This boolean needs no validation, so the connection state is the only gate:
                // disconnected stores and notifies, connected throws COMException.
                if (IsDisconnected())
                {
                    if (parent != null)
                    {
                        // Reports the old and new flag before storing. The parent gets the chance
                        // to mark the platform dirty even if the value is unchanged.
                        parent.CheckIsPlatformDirty(CommonResources.IDS_DISPLAY_NAME_DISPLAY_STATUS_INFORMATION, DisplayStatusInformationInternal, value);
                    }
                    DisplayStatusInformationInternal = value;
                    this.OnPropertyChanged();
                }
                else
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
                }
            }
        }

        /// <summary>
        /// Property to indicate resume calibration behavior
        /// </summary>
        [Browsable(false),
           DependencyInvokeBinding("GeneralSettingsModeEditable", true),
           Editor(typeof(RestrictedEnumUITypeEditor), typeof(UITypeEditor)),
           LocalizableDisplayName("IDS_DISPLAY_NAME_RESUME_ONLINE_CALIBRATION_BEHAVIOUR", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase"),
           LocalizableDescription("IDS_DESCRIPTION_RESUME_ONLINE_CALIBRATION_BEHAVIOUR", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase"),
           LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", (int)eCategoriesPropertyGridOrder.Common),
           SortOrder((int)eGeneralSettingPropertyGridOrder.ResumeOnlineCalibrationBehavior), HelpID((int)HelpID.ResumeOnlineCalibrationBehaviorProperty)]
        public virtual OnlineCalibrationBehavior ResumeOnlineCalibrationBehavior
        {
            get { return ResumeOnlineCalibrationBehaviorInternal; }
            set
            {
                // While connected, every assignment throws COMException before the value is looked
                // at.
                if (IsDisconnected())
                {
                    // Passing "ResumeOnlineCalibrationBehavior" makes IsValidEnumValue reject Off.
                    // Setting Off while disconnected therefore throws ArgumentException, whereas
                    // the start behaviour accepts it.
                    if (IsValidEnumValue("ResumeOnlineCalibrationBehavior", typeof(OnlineCalibrationBehavior), value))
                    {
                        if (parent != null)
                        {
                            // The old value is read from the backing property before it is
                            // overwritten, so the parent sees both.
                            parent.CheckIsPlatformDirty(CommonResources.IDS_DISPLAY_NAME_RESUME_ONLINE_CALIBRATION_BEHAVIOUR, ResumeOnlineCalibrationBehaviorInternal, value);
                        }

                        ResumeOnlineCalibrationBehaviorInternal = value;
                        OnPropertyChanged();
                    }
                    else
                    {
                        throw new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }
                }
                else
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
                }
            }
        }


        /// <summary>
        /// The same two-way mapping as StartBehaviorAsPredefCalCommand, with IgnoreWP paired with
        /// DoNotCopyIgnore. Unlike that property, the getter and setter here go through the public
        /// ResumeOnlineCalibrationBehavior property.
        /// </summary>
        [Browsable(false)]
        public DevicePredefCalMemoryCommands ResumeOnlineCalibrationBehaviorAsPredefCalCommand
        {
            get
            {
                switch (ResumeOnlineCalibrationBehavior)
                {
                    case OnlineCalibrationBehavior.LoadWP:
                        return DevicePredefCalMemoryCommands.LoadWP;

                    case OnlineCalibrationBehavior.DoNotCopyIgnore:
                        return DevicePredefCalMemoryCommands.IgnoreWP;

                    case OnlineCalibrationBehavior.AlwaysCopyOverwrite:
                        return DevicePredefCalMemoryCommands.AlwaysCopyOverwrite;

                    case OnlineCalibrationBehavior.CopyIfMissingIgnore:
                        return DevicePredefCalMemoryCommands.CopyIfMissingIgnore;

                    case OnlineCalibrationBehavior.Off:
                        return DevicePredefCalMemoryCommands.Off;

                    default:
                        return DevicePredefCalMemoryCommands.Off;
                }
            }

            // Because this setter uses the public property, each mapped assignment runs the
            // connection check, validation, dirty notification and PropertyChanged. For example,
            // DevicePredefCalMemoryCommands.Off becomes OnlineCalibrationBehavior.Off, which the
            // resume validation rejects with ArgumentException. A command with no case changes
            // nothing.
            set
            {
                switch (value)
                {
                    case DevicePredefCalMemoryCommands.Off:
                        this.ResumeOnlineCalibrationBehavior = OnlineCalibrationBehavior.Off;
                        break;

                    case DevicePredefCalMemoryCommands.LoadWP:
                        this.ResumeOnlineCalibrationBehavior = OnlineCalibrationBehavior.LoadWP;
                        break;

                    case DevicePredefCalMemoryCommands.CopyIfMissingIgnore:
                        this.ResumeOnlineCalibrationBehavior = OnlineCalibrationBehavior.CopyIfMissingIgnore;
                        break;

                    case DevicePredefCalMemoryCommands.AlwaysCopyOverwrite:
                        this.ResumeOnlineCalibrationBehavior = OnlineCalibrationBehavior.AlwaysCopyOverwrite;
                        break;

                    case DevicePredefCalMemoryCommands.IgnoreWP:
                        this.ResumeOnlineCalibrationBehavior = OnlineCalibrationBehavior.DoNotCopyIgnore;
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Property holding the stored EnableResynchronizePlatform value
        /// </summary>
        [Browsable(false)]
        public bool EnableResynchronizePlatformInternal { get; set; }

        /// <summary>
        /// Property to indicate the EnableResynchronizePlatform value
        /// </summary>
        [
          Browsable(true),
          LocalizableDisplayName("IDS_DISPLAY_NAME_ENABLE_SYNCHRONISATION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase"),
          LocalizableDescription("IDS_DESCRIPTION_ENABLE_SYNCHRONISATION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase"),
          LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources",
          "torneTec.PlatformBase", -10000),
          DependencyInvokeBinding("EnableResynchronizePlatformEditable", true),
          SortOrder((int)eGeneralSettingPropertyGridOrder.EnableResynchronizePlatform),
          HelpID((int)HelpID.EnableResynchronizationProperty)
        ]
        public virtual bool EnableResynchronizePlatform
        {
            get
            {
                // The stored flag is only reported while the model runs in real time. For example,
                // with the backing value true and the facade reporting the offline group type,
                // this returns false, yet the stored value stays true and is serialized as 1.
                return this.ModelIsExecutedInRealTime && this.EnableResynchronizePlatformInternal;
            }

            set
            {
                // Evaluated before the connection check. ModelIsExecutedInRealTime may query the
                // facade. Because of short-circuiting, IsAutomated() is only asked when the model
                // is not running in real time, and only automation is refused in that state.
                if (!this.ModelIsExecutedInRealTime && this.IsAutomated())
                {
                    throw new COMException(CommonResources.IDS_EXCEPTION_ENABLE_RESYNCHRONIZE_PLATFORM);
                }

                // While disconnected, the raw backing value is stored, even when the model is
                // offline and the getter will keep returning false.
                if (IsDisconnected())
                {
                    if (parent != null)
                    {
                        // The old backing value is passed, not the combined getter value, so the
                        // dirty check compares stored flags.
                        parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_ENABLE_SYNCHRONISATION, this.EnableResynchronizePlatformInternal, value);
                    }
                    this.EnableResynchronizePlatformInternal = value;
                    this.OnPropertyChanged();
                }
                else
                {
                    // While connected, automation gets a COMException. A non-automated assignment
                    // is silently dropped, with no change and no event.
                    if (IsAutomated())
                    {
                        throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
                    }
                }
            }
        }

        /// <summary>
        /// Property to indicate the model execution mode value
        /// </summary>
        [
          Browsable(false),
          LocalizableDisplayName("IDS_DISPLAY_NAME_ENABLE_OFFLINE_SYNCHRONISATION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase"),
          LocalizableDescription("IDS_DESCRIPTION_ENABLE_OFFLINE_SYNCHRONISATION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase"),
          LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources",
          "torneTec.PlatformBase", -10000),
          DependencyInvokeBinding("GeneralSettingsModeEditable", true),
          SortOrder((int)eGeneralSettingPropertyGridOrder.ModelExecutionMode),
          HelpID((int)HelpID.ModelExecutionModeProperty)
        ]
        public virtual bool ModelIsExecutedInRealTime
        {
            get
            {
                // Without a parent or experiment facade, the cached backing value is returned
                // unchanged. Otherwise each read refreshes the cache from the facade.
                if (this.parent != null && this.parent.ExperimentFacade != null)
                {
                    object synchronisationType;
                    // The facade returns the value as an object. The comparison below unboxes it
                    // as int, so the facade must supply a boxed int here.
                    this.parent.ExperimentFacade.GetProperty("SynchronisationTyp", out synchronisationType);

                    // Only the offline group type means "not real time". Any other synchronisation
                    // type value, known or not, counts as real time.
                    this.ModelIsExecutedInRealTimeInternal = (int)synchronisationType != (int)DSTEnumSynchronisationType.DS_SYNCTYPE_OFFLINE_GROUP;
                }

                return this.ModelIsExecutedInRealTimeInternal;
            }

            set
            {
                // Captured through the getter before anything is written, so the dirty check below
                // gets the previous facade value rather than the new one. This setter has no
                // connection or automation check and applies in any state.
                bool modelIsExecutedInRealTimeInternal = this.ModelIsExecutedInRealTime;
                if (this.parent != null)
                {

                    // True maps to 1 and false to 2, the same encoding the getter reads back, so a
                    // value written here round-trips. The facade is updated only when present,
                    // as in the getter.
                    int synchronisationType = value == true ? (int)DSTEnumSynchronisationType.DS_SYNCTYPE_GET_TIME : (int)DSTEnumSynchronisationType.DS_SYNCTYPE_OFFLINE_GROUP;

                    if (this.parent.ExperimentFacade != null)
                    {
                        this.parent.ExperimentFacade.SetProperty("SynchronisationTyp", synchronisationType);
                    }

                    // Called after the facade write, so it reports the old value captured above
                    // together with the requested value.
                    this.parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_ENABLE_OFFLINE_SYNCHRONISATION, modelIsExecutedInRealTimeInternal, value);
                }

                // The backing value is updated even without a parent. A detached copy therefore
                // still remembers the mode.
                this.ModelIsExecutedInRealTimeInternal = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Indicates if <see cref="GeneralSettings" /> properties are editable
        /// </summary>
        [Browsable(false)]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Use only with MemberBindings")]
        public virtual bool GeneralSettingsModeEditable
        {
            // The base value is false. The property is named by the DependencyInvokeBinding
            // attributes on the grid properties above, and derived classes can override it.
            get { return false; }
        }

        /// <summary>
        /// Indicates if <see cref="GeneralSettings.EnableResynchronizePlatform" /> properties are editable
        /// </summary>
        [Browsable(false)]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Use only with MemberBindings")]
        public virtual bool EnableResynchronizePlatformEditable
        {
            // Requires both general editability and real-time execution. With the base
            // GeneralSettingsModeEditable it is always false.
            get { return GeneralSettingsModeEditable && ModelIsExecutedInRealTime; }
        }

        #endregion property grid items

        /// <summary>
        /// Is resume behavior supported by PHS platform?
        /// </summary>
        public bool SupportsResumeOnlineCalibrationBehavior(OnlineCalibrationBehavior behavior)
        {
            // Applies the resume-specific rule: Off and undefined values give false, and the other
            // four members give true.
            if (this.IsValidEnumValue("ResumeOnlineCalibrationBehavior", typeof(OnlineCalibrationBehavior), behavior))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// OnPropertyChanged() method
        /// </summary>
        protected void OnPropertyChanged()
        {
            // The event is raised with an empty property name. Under INotifyPropertyChanged, that
            // tells listeners every property may have changed, so one call covers every setter and
            // the deserialization path.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
            }
        }

        #endregion

        #region PropertyChanged

        /// <summary>
        /// PropertyChangedEventHandler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region EventHandler

        /// <summary>
        /// parent_ConnectionStateChanged
        /// </summary>
        void parent_ConnectionStateChanged(object sender, EventArgs eventArgs)
        {
            // Turns the parent's AssignmentChanged event into a PropertyChanged notification, so
            // property-grid editability and read-only states are re-evaluated.
            OnPropertyChanged();
        }


        #endregion

        #region Dispose

        /// <summary>
        /// Detaches the handler that the constructor attached. The disposing flag is not consulted,
        /// and a null parent means nothing was attached.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (this.parent != null)
            {
                this.parent.AssignmentChanged -= parent_ConnectionStateChanged;
            }
        }

        #endregion

        #region IRestrictEnumeration methods

        /// <summary>
        /// IRestrictEnumeration.IsValidEnumValue()
        /// </summary>
        public virtual bool IsValidEnumValue(string propertyName, Type enumType, object enumValue)
        {
            // The check depends on enumType, and propertyName matters only for
            // OnlineCalibrationBehavior. enumValue must unbox to the given enum or to its
            // underlying integer type. Otherwise the cast throws InvalidCastException.
            if (enumType == typeof(OnlineCalibrationBehavior))
            {
                OnlineCalibrationBehavior onlineCalibrationBehavior = (OnlineCalibrationBehavior)enumValue;
                switch (onlineCalibrationBehavior)
                {
                    case OnlineCalibrationBehavior.LoadWP:                    
                        return true;
                    case OnlineCalibrationBehavior.Off:                        
                        // Off is valid for every property name except
                        // "ResumeOnlineCalibrationBehavior". For example,
                        // "StartOnlineCalibrationBehavior" with Off gives true, while
                        // "ResumeOnlineCalibrationBehavior" with Off gives false.
                        return propertyName != "ResumeOnlineCalibrationBehavior";
                    case OnlineCalibrationBehavior.CopyIfMissingIgnore:
                    case OnlineCalibrationBehavior.AlwaysCopyOverwrite:
                    case OnlineCalibrationBehavior.DoNotCopyIgnore:
                        return true;

                    // Any integer cast to OnlineCalibrationBehavior that matches none of the five
                    // members is rejected.
                    default:
                        return false;
                }
            }
            else if (enumType == typeof(MeasurementServiceType))
            {
                MeasurementServiceType measurementServiceType = (MeasurementServiceType)enumValue;
                switch (measurementServiceType)
                {
                    // Only Host and MeasurementDevice are accepted for the measurement service.
                    // Any other cast value gives false, and the MeasurementService setter turns
                    // that into ArgumentException.
                    case MeasurementServiceType.Host:
                    case MeasurementServiceType.MeasurementDevice:
                        return true;
                    default:
                        return false;
                }

            }

            // Enum types without a branch, such as AutomaticReconnectBehavior, are accepted
            // without restriction.
            return true;
        }

        #endregion

        #region serialization

        /// <summary>
        /// A null stream yields false without writing anything. Otherwise the result comes from the
        /// overridable member writer.
        /// </summary>
        public bool Serialize(object stream)
        {
            bool serialized = false;
            if (stream != null)
            {
                serialized = this.SerializeMemberGeneralSettings(stream);
            }

            return serialized;
        }

        /// <summary>
        /// Any stream that does not implement IDSSerializeExt writes nothing and returns false. The
        /// values are written under fixed names that DeserializeMemberGeneralSettings reads back as
        /// integer strings.
        /// </summary>
        protected virtual bool SerializeMemberGeneralSettings(object stream)
        {
            bool serialized = false;
            IDSSerializeExt serializer = stream as IDSSerializeExt;
            if (serializer != null)
            {
                // The enum value is passed as is. The reader parses it with int.TryParse, so the
                // serializer must store it in its numeric form for the round trip to succeed.
                serializer.WriteData(SerializeValuesStartOCB, this.StartCalibrationBehavior);
                // Booleans are written as 1 or 0; the reader parses every value as an integer
                // string.
                serializer.WriteData("DeviceEnableResynchonisation", this.EnableResynchronizePlatformInternal == true ? 1 : 0);
                serializer.WriteData(SerializeValuesMeasurementService, this.MeasurementServiceType);
                serializer.WriteData(SerializeValuesResumeOnlineCalibrationBehavior, this.ResumeOnlineCalibrationBehaviorInternal);
                // Uses the same 1/0 encoding as the resynchronization flag, and the reader maps
                // any non-zero integer to true.
                serializer.WriteData(SerializeValuesDispalyStatusInformation, this.DisplayStatusInformationInternal ? 1 : 0);
                serializer.WriteData(SerializeValuesDisplayAutomaticReconnectBehavior, this.AutomaticReconnectBehaviorInternal);

                // Defaults to enabled when the parent exposes no IDeviceProperties. This method
                // needs a non-null parent: on an instance built with a null parent, the
                // dereference below throws NullReferenceException.
                bool enablePlatform = true;
                IDeviceProperties platformInternalInterface = ((BasePlatform)this.parent).PoInternalInterfaces as IDeviceProperties;
                if (platformInternalInterface != null)
                {
                    object propertyValue = null;
                    platformInternalInterface.GetProperty("EnablePlatform", out propertyValue);
                    // The device property must hold a boxed bool. Any other type makes this
                    // unboxing throw InvalidCastException.
                    enablePlatform = (bool)propertyValue;
                }

                serializer.WriteData("EnablePlatform", enablePlatform == true ? 1 : 0);

                serialized = true;
            }
            return serialized;
        }

        /// <summary>
        /// Serves both as the stored value name and as the property name passed to
        /// IsValidEnumValue, where it makes Off acceptable for the start behaviour.
        /// </summary>
        public const string SerializeValuesStartOCB = "StartOnlineCalibrationBehavior";

        public const string SerializeValuesMeasurementService = "MeasurementService";

        /// <summary>
        /// Also used as the caption in the constructor, so changing it changes both the displayed
        /// caption and the section naming.
        /// </summary>
        public const string SerializeSectionGeneralSettings = "GeneralSettings";
        /// <summary>
        /// The persisted value name is spelled differently from the
        /// "ResumeOnlineCalibrationBehavior" property name used in validation. Existing stored data
        /// is keyed by this exact string.
        /// </summary>
        public const string SerializeValuesResumeOnlineCalibrationBehavior = "ResumeOnlineCalibrationBehaviour";
        public const string SerializeValuesDispalyStatusInformation = "DisplayStatusInformation";
        public const string SerializeValuesDisplayAutomaticReconnectBehavior = "DisplayAutomaticReconnectBehavior";

        /// <summary>
        /// Settings section of common settings for platform communication.
        /// </summary>
        public const string SectionPlatformsCommon = "Platforms\\Common";

        /// <summary>
        /// Settings key for selection of measurement service for DS1401.
        /// A value of 1 forces the host service and prohibits a different selection afterwards.
        /// </summary>
        public const string KeyTypeDS1401MeasurementService = "DS1401MEASUREMENTSERVICE";

        /// <summary>
        /// Settings key for selection of measurement service for MicroParameter.
        /// </summary>
        public const string KeyTypeMPMeasurementService = "MPMEASUREMENTSERVICE";

        /// <summary>
        /// Public entry point that forwards to the overridable platform-specific handler.
        /// </summary>
        public void DeserializeGeneralSettings(string section, string sValue)
        {
            DeserializePlatformGeneralSettings(section, sValue);
        }
        /// <summary>
        /// Only the "PredefinedBehavior" section with an integer string is handled. Other sections
        /// and unparsable values are ignored without error.
        /// </summary>
        protected virtual void DeserializePlatformGeneralSettings(string section, string sValue)
        {
            int offlineCalibrationBehavior = 0;
            if (section == "PredefinedBehavior" && int.TryParse(sValue, out offlineCalibrationBehavior))
            {
                // A value that is a valid start behaviour is applied through the public setter.
                // That path throws COMException while connected and notifies the parent and
                // listeners.
                if (this.IsValidEnumValue(SerializeValuesStartOCB, typeof(OnlineCalibrationBehavior), offlineCalibrationBehavior))
                {
                    StartOnlineCalibrationBehavior = (OnlineCalibrationBehavior)offlineCalibrationBehavior;
                }
                else
                {
                    // Other integers are treated as DevicePredefCalMemoryCommands values and
                    // mapped. That path bypasses every check, and a value matching no command
                    // leaves the start behaviour unchanged.
                    StartBehaviorAsPredefCalCommand = (DevicePredefCalMemoryCommands)offlineCalibrationBehavior;
                }
            }
        }

        /// <summary>
        /// Returns true whenever the stream implements IDSSerializeExt, whether or not any value
        /// was found or parsed.
        /// </summary>
        public bool Deserialize(object stream)
        {
            IDSSerializeExt serializer = stream as IDSSerializeExt;
            if (serializer == null)
            {
                return false;
            }

            DeserializeMemberGeneralSettings(serializer);
            // Raised once after all reads, because most reads write backing properties directly
            // and raise no events of their own.
            OnPropertyChanged();
            return true;
        }

        /// <summary>
        /// Each entry is read by name. A null value means the entry is absent, and the current
        /// setting is kept. The returned flag reflects only the last parse attempted. For example,
        /// if the display-status entry parses but a later EnablePlatform entry holds "x", the
        /// result is false even though earlier values were applied.
        /// </summary>
        protected virtual bool DeserializeMemberGeneralSettings(object stream)
        {
            bool deserialized = false;

            IDSSerializeExt serializer = stream as IDSSerializeExt;
            if (serializer != null)
            {
                string valueName = SerializeValuesStartOCB;
                object value;
                int intValue = 0;

                serializer.ReadData(ref valueName, out value);
                if (value != null)
                {
                    deserialized = int.TryParse((string)value, out intValue);

                    if (deserialized)
                    {
                        // The integer is cast and stored without IsValidEnumValue, dirty
                        // notification or connection check. An undefined number is kept as is, and
                        // StartBehaviorAsPredefCalCommand would report it as Off.
                        StartCalibrationBehavior = (OnlineCalibrationBehavior)intValue;
                        deserialized = true;
                    }
                }

                valueName = SerializeValuesDisplayAutomaticReconnectBehavior;
                value = null;
                intValue = 0;

                serializer.ReadData(ref valueName, out value);
                if (value != null)
                {
                    deserialized = int.TryParse((string)value, out intValue);
                    if (deserialized)
                    {
                        // Stored without validation, which matches the setter's behaviour, since
                        // IsValidEnumValue accepts every AutomaticReconnectBehavior value.
                        AutomaticReconnectBehaviorInternal = (AutomaticReconnectBehavior)intValue;
                    }
                }

                valueName = "DeviceEnableResynchonisation";
                value = null;
                intValue = 0;

                serializer.ReadData(ref valueName, out value);
                if (value != null)
                {
                    deserialized = int.TryParse((string)value, out intValue);
                    if (deserialized)
                    {
                        // Any non-zero integer means enabled. For example, "1" and "5" both give
                        // true, and only "0" gives false.
                        EnableResynchronizePlatformInternal = intValue == 0 ? false : true;
                    }
                }

                valueName = SerializeValuesMeasurementService;
                value = null;
                intValue = 0;

                serializer.ReadData(ref valueName, out value);
                if (value != null)
                {
                    deserialized = int.TryParse((string)value, out intValue);

                    if (deserialized)
                    {                       

                        // forceHostService overrides the stored choice, so a stored "1" still
                        // loads as Host when host service is forced. Without forcing, 0 means Host
                        // and 1 means MeasurementDevice. Any other integer leaves the current
                        // value. SetRasterCapabilities is not called on this path.
                        if (forceHostService || intValue == 0)
                        {
                            MeasurementServiceType = MeasurementServiceType.Host;
                        }
                        else if (intValue == 1)
                        {
                            MeasurementServiceType = MeasurementServiceType.MeasurementDevice;
                        }

                        deserialized = true;
                    }
                }

                valueName = SerializeValuesResumeOnlineCalibrationBehavior;
                value = null;
                intValue = 0;

                serializer.ReadData(ref valueName, out value);
                if (value != null)
                {
                    deserialized = int.TryParse((string)value, out intValue);

                    if (deserialized)
                    {
                        // Written straight to the backing property, without the IsValidEnumValue
                        // check that the public setter applies.
                        ResumeOnlineCalibrationBehaviorInternal = (OnlineCalibrationBehavior)intValue;
                    }
                }

                valueName = SerializeValuesDispalyStatusInformation;
                value = null;
                intValue = 0;

                serializer.ReadData(ref valueName, out value);

                if (value != null)
                {
                    deserialized = int.TryParse((string)value, out intValue);

                    if (deserialized)
                    {
                        // Same non-zero-means-true decoding as the resynchronization flag.
                        DisplayStatusInformationInternal = intValue == 0 ? false : true;
                        deserialized = true;
                    }
                }

                // The parent must be non-null here as well. The platform-enable entry is only
                // processed when the parent exposes IDeviceProperties, the same condition under
                // which Serialize reads the device value.
                if (((BasePlatform)this.parent).PoInternalInterfaces is IDeviceProperties)
                {
                    valueName = "EnablePlatform";
                    value = null;
                    intValue = 0;
                    serializer.ReadData(ref valueName, out value);
                    // When the entry is missing or unparsable, the platform is still assigned as
                    // enabled. A stream without "EnablePlatform" therefore turns the platform on.
                    bool enablePlatform = true;
                    if (value != null)
                    {
                        deserialized = int.TryParse((string)value, out intValue);
                        if (deserialized)
                        {
                            enablePlatform = intValue == 0 ? false : true;
                        }
                    }
                    // Goes through the public setter, which pushes the value to the device and its
                    // children and refreshes the parent only while disconnected.
                    EnablePlatform = enablePlatform;
                }
            }

            return deserialized;
        }

        #endregion

        #region MeasurementServiceType Properties

        /// <summary>
        /// Gets or sets the measurement service.
        /// </summary>
        [
          Browsable(false),
          Editor(typeof(RestrictedEnumUITypeEditor), typeof(UITypeEditor)),
          LocalizableDisplayName("IDS_DISPLAY_NAME_MEASUREMENT_SERVICE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase"),
          LocalizableDescription("IDS_DESCRIPTION_MEASUREMENT_SERVICE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase"),
          LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources",
          "torneTec.PlatformBase", -10000),
          SortOrder((int)eGeneralSettingPropertyGridOrder.MeasurementServiceFirst),
          DependencyInvokeBinding("MeasurementServiceCmbEnabled", true),
          HelpID((int)HelpID.MeasurementServiceProperty)]
        public virtual MeasurementServiceType MeasurementService
        {
            get
            {
                // Both this property and the hidden MeasurementServiceType read the same value.
                // Only this setter applies validation and side effects.
                return MeasurementServiceType;
            }

            set
            {
                // Stays true unless a raster-capability change is attempted and fails. A false
                // result leaves the old service in place and raises no event.
                bool capabilitiesSet = true;

                if (IsDisconnected())
                {
                    // Out-of-range values throw ArgumentException. The name argument is irrelevant
                    // here, because the enum type selects the check.
                    if (IsValidEnumValue("MeasurementServiceType", typeof(MeasurementServiceType), value))
                    {
                        if (!forceHostService)
                        {
                            // Automation may only switch the service when
                            // MeasurementServiceCmbEnabled is true. The interactive path is not
                            // gated by that property.
                            if ((IsAutomated() && !MeasurementServiceCmbEnabled))
                            {
                                throw new COMException(string.Format(Resources.IDS_MEASUREMENTSERVICE_NOT_SUPPORTED, value));
                            }
                            else if (parent != null)
                            {
                                parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_MEASUREMENT_SERVICE, MeasurementServiceType, value);

                                // The raster capabilities change only on an actual switch.
                                // MeasurementDevice selects RasterCapabilities.MeasureUsingHost,
                                // and Host selects RasterCapabilities.Default.
                                if (MeasurementServiceType != value)
                                {
                                    capabilitiesSet = parent.SetRasterCapabilities(value == MeasurementServiceType.MeasurementDevice ? RasterCapabilities.MeasureUsingHost : RasterCapabilities.Default);
                                }
                            }

                            // Without a parent, capabilitiesSet stays true and the value is stored
                            // directly.
                            if (capabilitiesSet)
                            {
                                MeasurementServiceType = value;
                                OnPropertyChanged();
                            }
                        }
                        else if (IsAutomated())
                        {
                            throw new COMException(string.Format(Resources.IDS_MEASUREMENTSERVICE_LOCKED, ((BasePlatform)this.parent).ProvidedPlatformType));
                        }
                    }
                    else
                    {
                        throw new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }
                }
                else
                {
                    // While connected, automation gets a COMException and non-automated
                    // assignments are ignored without effect.
                    if (IsAutomated())
                    {
                        throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
                    }
                }
            }
        }

        /// <summary>
        /// The MeasurementServiceComboBox is enabled only if the host service is not forced,
        /// the variable description provides all measurement service flags and the platform is online.
        /// </summary>
        [Browsable(false)]
        public bool MeasurementServiceCmbEnabled
        {
            get
            {
                // Stays false when host service is forced, when there is no parent, or when the
                // parent has no usable variable description.
                bool measurementServiceBasedOnVariableAccessible = false;
                if (!forceHostService && this.parent != null)
                {
                    if (this.parent.LegacyVariableDescription != null)
                    {
                        uint totalServices = 0;
                        var varDesc = this.parent.LegacyVariableDescription as IVDVariableDescription;
                        if (varDesc != null)
                        {
                            object bitServiceFlags = varDesc.Information.ServiceFlagsBitfieldSafe;
                            // Only a boxed uint is used. Any other type, or null, leaves
                            // totalServices at 0, which disables the selection.
                            if (bitServiceFlags != null && typeof(uint) == bitServiceFlags.GetType())
                            {
                                totalServices = (uint)bitServiceFlags;
                            }

                            // All three low bits must be set. For example, 0xF & 0x7 = 0x7 gives
                            // true, while 0x5 & 0x7 = 0x5 gives false.
                            measurementServiceBasedOnVariableAccessible = (totalServices & 0x7) == 0x7;
                        }                        
                    }
                }

                // Also requires the parent to be online. The result is false while offline even
                // when the flags qualify.
                return this.parent != null && this.parent.ConnectionState == ConnectionState.Online
                                            && measurementServiceBasedOnVariableAccessible;
            }
        }


        #endregion

        #region ICaption implementation

        /// <summary>
        /// Caption getter for this <see cref="GeneralSettings" />.
        /// </summary>
        [Browsable(false)]
        public string CaptionString
        {
            // Returns the caption set in the constructor, the section constant "GeneralSettings".
            get { return this.Caption; }
        }

        /// <summary>
        /// Gets or sets the EnablePlatform property
        /// </summary>
        [
          Browsable(true),
          LocalizableDisplayName("IDS_DISPLAY_NAME_ENABLE_PLATFORM", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase"),
          LocalizableDescription("IDS_DESCRIPTION_ENABLE_PLATFORM", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase"),
          LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources",
          "torneTec.PlatformBase", -10000),
          DependencyInvokeBinding("GeneralSettingsModeEditable", true),
          SortOrder((int)eGeneralSettingPropertyGridOrder.EnablePlatform),
          HelpID((int)eGeneralSettingPropertyGridHelpId.EnablePlatform)
        ]

        public bool EnablePlatform
        {
            get
            {
                if (this.parent != null)
                {
                    // The device property interface is authoritative: each read refreshes the
                    // backing value from it. Without it, the last stored value is returned.
                    IDeviceProperties platformInternalInterface = ((BasePlatform)this.parent).PoInternalInterfaces as IDeviceProperties;
                    if (platformInternalInterface != null)
                    {
                        object propertyValue = null;
                        platformInternalInterface.GetProperty("EnablePlatform", out propertyValue);
                        // The device must return a boxed bool. Any other type makes this unboxing
                        // throw InvalidCastException.
                        this.EnablePlatformInternal = (bool)propertyValue;
                    }
                }

                return this.EnablePlatformInternal;
            }
            set
            {
                // While connected, automation gets a COMException and interactive assignments are
                // silently dropped.
                if (IsDisconnected())
                {
                    // Stored before anything else. Without a parent or a device interface, only
                    // this backing value changes.
                    this.EnablePlatformInternal = value;
                    if (parent != null)
                    {
                        IDeviceProperties platformInternalInterface = ((BasePlatform)this.parent).PoInternalInterfaces as IDeviceProperties;
                        if (platformInternalInterface != null)
                        {
                            // Runs before SetProperty, so the EnablePlatform getter still reads
                            // the old device value and the parent receives old and new. Swapping
                            // these lines would make both values equal.
                            this.parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_ENABLE_PLATFORM, this.EnablePlatform, value);
                            object propertyValue = value;
                            platformInternalInterface.SetProperty("EnablePlatform", propertyValue);

                            //also set for child devices
                            IPlatformObject[] childPlatforms = this.parent.GetChildren();
                            if (childPlatforms != null)
                            {
                                // Only the direct children returned by GetChildren are updated. A
                                // child that does not implement IDeviceProperties is skipped.
                                for (int count = 0; count < childPlatforms.Count(); count++)
                                {
                                    IDeviceProperties platformInterface = childPlatforms[count] as IDeviceProperties;
                                    if (platformInterface != null)
                                    {
                                        platformInterface.SetProperty("EnablePlatform", propertyValue);
                                    }
                                }
                            }
                        }
                        // These calls run whenever a parent exists, even without a device
                        // interface. The parent is notified and its Root refreshed after the
                        // device values are written.
                        this.OnPropertyChanged();
                        this.parent.OnEnablePlatformChanged();
                        this.parent.Root.Refresh();
                    }
                }
                else
                {
                    if (IsAutomated())
                    {
                        throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the dynamic properties value
        /// </summary>
        [
          Browsable(false),
          LocalizableDisplayName("IDS_DISPLAY_NAME_DYN_PROPERTIES", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase"),
          LocalizableDescription("IDS_DESCRIPTION_DYN_PROPERTIES", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase"),
          LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources",
          "torneTec.PlatformBase", -10000),
          DependencyInvokeBinding("GeneralSettingsModeEditable", true),
          SortOrder((int)eGeneralSettingPropertyGridOrder.DynamicProperties),
          HelpID((int)eGeneralSettingPropertyGridHelpId.DynamicProperties)
        ]

        public virtual bool DynamicProperties
        {
            get
            {
                if (this.parent != null)
                {
                    // Like EnablePlatform, the device value under "EnableDynamicProperties" is
                    // authoritative and overwrites the cached field on each read. It must be a
                    // boxed bool.
                    IDeviceProperties platformInternalInterface = ((BasePlatform)this.parent).PoInternalInterfaces as IDeviceProperties;
                    if (platformInternalInterface != null)
                    {
                        object propertyValue = null;
                        platformInternalInterface.GetProperty("EnableDynamicProperties", out propertyValue);
                        this.enablePlatformDynamicProperties = (bool)propertyValue;
                    }
                }

                return this.enablePlatformDynamicProperties;
            }
            set
            {
                // While connected, automation gets a COMException and non-automated assignments
                // have no effect.
                if (IsDisconnected())
                {
                    // During construction the parent is still null, so only this field is set and
                    // no event is raised.
                    this.enablePlatformDynamicProperties = value;
                    if (parent != null)
                    {
                        IDeviceProperties platformInternalInterface = ((BasePlatform)this.parent).PoInternalInterfaces as IDeviceProperties;
                        if (platformInternalInterface != null)
                        {
                            // Called before SetProperty so the getter still returns the device's
                            // old value for the dirty comparison.
                            this.parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_DYN_PROPERTIES, this.DynamicProperties, value);
                            object propertyValue = value;
                            platformInternalInterface.SetProperty("EnableDynamicProperties", propertyValue);
                            //also set for child devices
                            IPlatformObject[] childPlatforms = this.parent.GetChildren();
                            if (childPlatforms != null)
                            {
                                // The value is propagated to each direct child that implements
                                // IDeviceProperties, and other children are skipped.
                                for (int count = 0; count < childPlatforms.Count(); count++)
                                {
                                    IDeviceProperties platformInterface = childPlatforms[count] as IDeviceProperties;
                                    if (platformInterface != null)
                                    {
                                        platformInterface.SetProperty("EnableDynamicProperties", propertyValue);
                                    }
                                }
                            }
                        }
                        // PropertyChanged is raised only when a parent exists. Unlike
                        // EnablePlatform, this setter neither notifies the parent of the change
                        // nor refreshes its Root.
                        this.OnPropertyChanged();
                    }
                }
                else
                {
                    if (IsAutomated())
                    {
                        throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
                    }
                }
            }
        }

        #endregion
    }
}
