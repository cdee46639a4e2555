/*
 * Wraps one assignment info object of type T for a platform extension and presents it to a
 * property grid and a configuration wizard, and reads and writes it through a section-based
 * serializer. The setters for board name, MAC address, net client and mode first check the
 * IsDisconnected delegate and validate the value. They then report the old and new value to the
 * parent's CheckIsPlatformDirty, write into the wrapped info or its first child, and raise change
 * events. In the wizard, PaneEntered snapshots the assignment info and the parent's general
 * settings; WizardCanceled rebuilds from those snapshots, while WizardFinished compares against
 * them and reports differences to the parent. Serialize writes a nested "AssignmentInfo" section
 * tree that Deserialize reads back into the same object, replacing its children, and the parent's
 * AssignmentChanged event recalculates the Editable flags and raises ObjectChanged.
 */
using System;
using System.ComponentModel;
using System.Linq;

using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.Foundation.Utils;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.RDV.Resources;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.Wizard;
using torneTec.Common.Serialization;
using torneTec.Common.Automation;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// T needs a parameterless constructor, used by the constructor, AssignFromRegisterInfo and
    /// deserialization. It also needs a public constructor taking an AssignmentInfo, which
    /// PaneEntered and WizardCanceled look up by reflection to clone the wrapped info.
    /// </summary>
    public class AssignmentFacade<T> : IAssignmentInfoFacade
                                     , IWizardPane
                                     , IWizardInhibitNextPage
                                     , IWizardCaptionStringProvider
                                     , IWizardPaneFlowControl
                                     , IRestrictEnumeration
                                     , INotifyPropertyChanged
                                     , INotifyObjectChanged where T: AssignmentInfo, new()
    {
        #region Members
        /// <summary>
        /// True from PaneEntered until WizardCanceled or WizardFinished; IsConfigureWizard reports
        /// it.
        /// </summary>
        protected bool IsWizardPage { get; set; }
        /// <summary>
        /// The wrapped info. AssignFromRegisterInfo, WizardCanceled and the explicit AssignmentInfo
        /// setter replace it with a new object, so a reference held across those calls goes stale.
        /// </summary>
        protected IAssignmentInfo AssignmentInfoInternal { get; set; }
        /// <summary>
        /// Snapshot of the wrapped info for the running wizard session; it is null outside a
        /// session, and PaneEntered uses that to decide whether to take a new one.
        /// </summary>
        protected IAssignmentInfo AssignmentInfoCopy { get; set; }
        /// <summary>
        /// Snapshot of the parent's general settings, kept with the same lifetime as
        /// AssignmentInfoCopy.
        /// </summary>
        protected GeneralSettings GeneralSettingsCopy { get; set; }
        protected string Caption { get; set; }
        /// <summary>
        /// Queried by every property setter; a false result makes the setter throw instead of
        /// writing.
        /// </summary>
        protected IsDisconnectedDelegate IsDisconnected { get; set; }

        protected IsAutomatedDelegate IsAutomated { get; set; }

        /// <summary>
        /// Source of the platform type, the general settings and the dirty-tracking calls; assigned
        /// at the end of the constructor.
        /// </summary>
        private ExtensionNGBase parent;

        #endregion

        #region constructor
        public AssignmentFacade(IsDisconnectedDelegate isDisconnected,
                                IsAutomatedDelegate isAutomated,
                                ExtensionNGBase parent)
        {
            this.IsDisconnected = isDisconnected;

            this.IsAutomated = isAutomated;

            // The string fields are preset to empty so the wrapped info starts with empty values
            // rather than unset ones before any register info or stream is loaded.
            this.AssignmentInfoInternal = new T();

            this.AssignmentInfoInternal.BoardName = String.Empty;

            this.AssignmentInfoInternal.MACAddress = String.Empty;

            this.AssignmentInfoInternal.NetClient = String.Empty;

            this.AssignmentInfoInternal.ProcessorName = String.Empty;

            this.AssignmentInfoInternal.SerialNumber = String.Empty;

            this.Caption = "Assignment";

            // This is a virtual call from the constructor: a subclass override runs before that
            // subclass's constructor body, so it can rely only on state set above.
            CalculateEditables();

            // A null parent throws here, at the subscription. The handler is detached again in
            // Dispose.
            parent.AssignmentChanged += parent_AssignmentChanged;

            this.parent = parent;
        }

        # endregion

        #region IAssignmentInfoFacade

        /// <summary>
        /// Explicit implementation hidden from the grid; setting it swaps the wrapped object
        /// without raising any change event.
        /// </summary>
        [Browsable(false)]
        IAssignmentInfo IAssignmentInfoFacade.AssignmentInfo
        {
            get
            {
                return this.AssignmentInfoInternal;
            }
            set
            {
                this.AssignmentInfoInternal = value;
            }
        }

        /// <summary>
        /// Empty hook for subclasses. AssignFromRegisterInfo calls it on the freshly created T
        /// before copying register data, so an override can add children, and the automation branch
        /// then leaves those alone.
        /// </summary>
        public virtual void SetAssignedMemberPlatforms(PfmAssignmentMode mode)
        {

        }

        public virtual void AssignFromRegisterInfo(PfmAssignmentMode mode, IPlatformRegisterInfo registerInfo)
        {
            // With no register info supplied, it falls back to the register info of the parent's
            // currently assigned platform, if one is assigned.
            if (registerInfo == null && ((IPlatformAssignment2)parent).AssignedPlatform != null)
            {
                registerInfo = (((IPlatformAssignment2)parent).AssignedPlatform as IPlatformRegister).RegisterInfo;
            }

            // A fresh T discards all earlier values and children and takes only PlatformType from
            // the parent, so a register info that is still null leaves an otherwise empty info.
            this.AssignmentInfoInternal = new T();
            this.AssignmentInfoInternal.PlatformType = parent.ProvidedPlatformType;

            if (registerInfo != null)
            {
                SetAssignedMemberPlatforms(mode);
                switch (mode)
                {
                    // Online copies the connection type and the register IP address as NetClient.
                    // Offline copies only the connection type, and any other mode value throws.
                    case PfmAssignmentMode.Online:

                        this.AssignmentInfoInternal.ConnectionType = registerInfo.ConnectionType;
                        this.AssignmentInfoInternal.NetClient = registerInfo.IPAddress;
                        this.AssignmentInfoInternal.Mode = PfmAssignmentMode.Online;

                        // Handle automation
                        // Parent assignment info (ex: MicroLabBox) do not have children while connected and in simulation mode.
                        // Hence assignment in online mode will not have any subinfo. Hence this part of code to take care of it.
                        if (AutomationFlag.IsAutomated && registerInfo.Children.Count() >= 1 && this.AssignmentInfoInternal.Children.Count() == 0)
                        {
                            // This branch runs only when the register info has at least one child
                            // and SetAssignedMemberPlatforms added none. Each register child is
                            // then mirrored exactly once as a new child.
                            foreach (IPlatformRegisterInfo item in registerInfo.Children)
                            {
                                var assignmentChildInfo = new AssignmentInfo(mode, item);
                                assignmentChildInfo.BoardName = string.Empty; //avoid setting wrong board name in simulation
                                this.AssignmentInfoInternal.Add(assignmentChildInfo);
                            }
                        }
                        break;
                    case PfmAssignmentMode.Offline:
                        this.AssignmentInfoInternal.ConnectionType = registerInfo.ConnectionType;
                        this.AssignmentInfoInternal.Mode = PfmAssignmentMode.Offline;
                        break;
                    default:
                        throw new Exception("Somethings wrong!");
                }
            }
            // Raised after either mode branch and also when the register info stayed null.
            OnPropertyChanged();
        }

        #endregion

        #region IWizardPane
        public void PaneEntered()
        {
            this.IsWizardPage = true;

            if (AssignmentInfoCopy == null)
            {
                // clone Assignment Info to make sure that the platform not changed after cancel in wizard
                System.Reflection.ConstructorInfo cI = typeof(T).GetConstructor(new Type[] { typeof(AssignmentInfo) });
                // GetConstructor returns null if T lacks a public AssignmentInfo constructor, and
                // the wrapped info must be an AssignmentInfo at runtime for Invoke to accept it.
                // The snapshot is taken only when none exists, so re-entering the pane keeps the
                // state from the first entry of the session.
                this.AssignmentInfoCopy = (T)cI.Invoke(new object[] { this.AssignmentInfoInternal });

                // needed because of action in AssignmentBrowserControl OK_Click
                // wenn platform type is different (not same object) then AssignmentType will be calculated from reginfo and not from assignmentInfo
                this.AssignmentInfoCopy.PlatformType = this.AssignmentInfoInternal.PlatformType;
                this.AssignmentInfoCopy.ProcessorName = this.AssignmentInfoInternal.ProcessorName;
            }

            //needed for the wizard by cancel to reset the properties
            if (GeneralSettingsCopy == null && parent != null && parent.GeneralSettings != null)
            {
                // Taken once per session, like the assignment snapshot. It stays null when the
                // parent has no general settings, which turns off the settings comparison in
                // WizardFinished.
                GeneralSettingsCopy = parent.GeneralSettings.CreateCopyGeneralSettings();
            }
        }

        /// <summary>
        /// Leaving the pane keeps both snapshots, so a cancel on a later page still restores the
        /// state from the first entry.
        /// </summary>
        public void PaneLeft()
        {

        }

        public void WizardCanceled()
        {
            // recreate the AssignmentInfo
            System.Reflection.ConstructorInfo cI = typeof(T).GetConstructor(new Type[] { typeof(AssignmentInfo) });
            // Relies on PaneEntered having set the snapshot. A clone of the snapshot, not the
            // snapshot itself, becomes the live object, and the snapshot is then dropped so the
            // next PaneEntered takes a new one.
            this.AssignmentInfoInternal = (T)cI.Invoke(new object[] { this.AssignmentInfoCopy });

            this.AssignmentInfoInternal.PlatformType = this.AssignmentInfoCopy.PlatformType;
            this.AssignmentInfoCopy = null;

            if (parent != null && parent.GeneralSettings != null)
            {
                // Puts back any general settings changed while the wizard was open.
                parent.GeneralSettings.RestoreGeneralSettingsFromCopy(GeneralSettingsCopy);
            }
            GeneralSettingsCopy = null;

            this.IsWizardPage = false;
        }

        public virtual void WizardFinished()
        {
            // Compares the wrapped info with the snapshot property by property, so a separate
            // object with equal values counts as unchanged.
            UniversalPropertyComparer<IAssignmentInfo> propertyComparer = new UniversalPropertyComparer<IAssignmentInfo>();
            this.IsWizardPage = false;
            // Changes are reported when the assignment differs, or when a settings snapshot exists
            // and differs from the parent's current settings. With no change, only the snapshots
            // are cleared.
            if (propertyComparer.Equals(this.AssignmentInfoInternal, this.AssignmentInfoCopy) == false ||
                (this.GeneralSettingsCopy != null && this.GeneralSettingsCopy.Equals(parent.GeneralSettings) == false))
            {
                // inform the PropertyGrid to update
                OnPropertyChanged();

                //restore properties and generate entries only if there was a change.
                if (GeneralSettingsCopy != null && GeneralSettingsCopy.AutomaticReconnectBehavior != parent.GeneralSettings.AutomaticReconnectBehavior)
                {
                    // Each general setting is compared on its own, and only a differing one
                    // reaches CheckIsPlatformDirty as display name, old value from the snapshot
                    // and new value from the parent. Example: if only EnablePlatform flipped,
                    // exactly one call is made, for EnablePlatform.
                    parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_AUTOMATIC_RECONNECT_BEHAVIOUR, GeneralSettingsCopy.AutomaticReconnectBehavior, parent.GeneralSettings.AutomaticReconnectBehavior);
                }

                if (GeneralSettingsCopy != null && GeneralSettingsCopy.EnablePlatform != parent.GeneralSettings.EnablePlatform)
                {
                    parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_ENABLE_PLATFORM, GeneralSettingsCopy.EnablePlatform, parent.GeneralSettings.EnablePlatform);
                }

                if (GeneralSettingsCopy != null && GeneralSettingsCopy.EnableResynchronizePlatformInternal != parent.GeneralSettings.EnableResynchronizePlatformInternal)
                {
                    parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_ENABLE_SYNCHRONISATION, GeneralSettingsCopy.EnableResynchronizePlatformInternal, parent.GeneralSettings.EnableResynchronizePlatformInternal);
                }

                if (GeneralSettingsCopy != null && GeneralSettingsCopy.MeasurementServiceType != parent.GeneralSettings.MeasurementServiceType)
                {
                    parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_MEASUREMENT_SERVICE, GeneralSettingsCopy.MeasurementServiceType, parent.GeneralSettings.MeasurementServiceType);
                }

                if (GeneralSettingsCopy != null && GeneralSettingsCopy.StartOnlineCalibrationBehavior != parent.GeneralSettings.StartOnlineCalibrationBehavior)
                {
                    parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_START_ONLINE_CALIBRATION_BEHAVIOUR, GeneralSettingsCopy.StartOnlineCalibrationBehavior, parent.GeneralSettings.StartOnlineCalibrationBehavior);
                }
                if (GeneralSettingsCopy != null && GeneralSettingsCopy.DisplayStatusInformation != parent.GeneralSettings.DisplayStatusInformation)
                {
                    parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_DISPLAY_STATUS_INFORMATION, GeneralSettingsCopy.DisplayStatusInformation, parent.GeneralSettings.DisplayStatusInformation);
                }
                if (GeneralSettingsCopy != null && GeneralSettingsCopy.ResumeOnlineCalibrationBehavior != parent.GeneralSettings.ResumeOnlineCalibrationBehavior)
                {
                    parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_RESUME_ONLINE_CALIBRATION_BEHAVIOUR, GeneralSettingsCopy.ResumeOnlineCalibrationBehavior, parent.GeneralSettings.ResumeOnlineCalibrationBehavior);
                }

                // The resource string serves as the format template, and the current local time is
                // inserted into it.
                string msg = string.Format(Properties.Resources.IDS_DESCRIPTION_WIZARD_VALUE_CHANGED, DateTime.Now.ToString());
                var excludedProps = new System.Collections.Generic.List<string>();
                // The exclusion list passed to NotifyPlatformDirty holds a single empty string
                // rather than being empty.
                excludedProps.Add(string.Empty);

                // Add a Project Navigator entry to inform the user about the wizard action
                parent.NotifyPlatformDirty(excludedProps, msg);
            }

            // Both snapshots are cleared whether or not anything changed, which ends the wizard
            // session.
            this.AssignmentInfoCopy = null;
            GeneralSettingsCopy = null;
            this.IsWizardPage = false;
        }

        [Browsable(false)]
        public bool IsSwitchToNextPageAllowed
        {
            get
            {
                // The base check always passes; subclasses override CheckAssignmentInfos to block
                // moving to the next page and, through PaneConfigurationComplete, to keep the pane
                // incomplete.
                return CheckAssignmentInfos();
            }
        }
        #endregion

        #region IWizardCaptionStringProvider

        [Browsable(false)]
        public string CaptionString
        {
            get
            {
                // Returns the text set in the constructor unless a subclass assigns Caption.
                return this.Caption;
            }
        }

        #endregion

        #region IWizardPane

        //as long we use the IWizardPane instead of a new interface
        public bool IsConfigureWizard()
        {
            // True only between PaneEntered and the end of the wizard session.
            return this.IsWizardPage;
        }

        protected virtual bool CheckAssignmentInfos()
        {
            return true;
        }

        #endregion

        #region torneTec.Visualization.PropertyGrid.IRestrictEnumeration

        public virtual bool IsValidEnumValue(string propertyName, Type enumType, object enumValue)
        {
            // Every enum value is accepted here; overrides can hide values from the grid's
            // enumeration lists.
            return true;
        }

        #endregion

        #region Properties

        protected virtual void CalculateEditables()
        {
            // The base facade offers no editable fields. Overrides set these flags, and they are
            // recomputed after Mode changes, parent assignment changes and deserialization.
            this.NetClientEditable = false;
            this.MacAddressEditable = false;
            this.ConnectionTypeEditable = false;
            this.BoardNameEditable = false;
        }

        [Browsable(false)]
        public virtual bool NetClientEditable { get; protected set; }

        [Browsable(false)]
        public virtual bool MacAddressEditable { get; protected set; }

        [Browsable(false)]
        public virtual bool ConnectionTypeEditable { get; protected set; }

        [Browsable(false)]
        public virtual bool BoardNameEditable { get; protected set; }

        [Browsable(false)]
        public virtual string BoardName
        {
            get
            {
                // The value comes from the single child: no children gives an empty string, and
                // one child gives its board name, with null mapped to empty. More than one child
                // throws a COMException, since one value cannot stand for several boards; a null
                // wrapped info or null Children gives an empty string.
                if (AssignmentInfoInternal != null && AssignmentInfoInternal.Children != null)
                {
                    if (AssignmentInfoInternal.Children.Count() == 0)
                    {
                        return String.Empty;
                    }
                    else if (AssignmentInfoInternal.Children.Count() == 1)
                    {
                        if (String.IsNullOrEmpty(AssignmentInfoInternal.Children.FirstOrDefault().BoardName))
                        {
                            return String.Empty;
                        }
                        else
                        {
                            return AssignmentInfoInternal.Children.FirstOrDefault().BoardName;
                        }
                    }
                    else
                    {
                        throw new System.Runtime.InteropServices.COMException(RDVResources.IDS_EXCEPT_ASSIGNMENT_PROP_NOT_SUPPORTED);
                    }
                }
                return String.Empty;
            }
            set
            {
                // Writes are allowed only while the delegate reports disconnected. A null Children
                // collection makes the setter return without writing or raising events.
                if (this.IsDisconnected.Invoke())
                {
                    if (AssignmentInfoInternal.Children != null)
                    {
                        string boardName = value;
                        int count = AssignmentInfoInternal.Children.Count();
                        if (count == 0 || count == 1)
                        {
                            // With zero children, the value goes into the child that
                            // CreateAssignmentObject adds. The old value is read before the
                            // assignment, so CheckIsPlatformDirty receives the old value and then
                            // the new one.
                            CreateAssignmentObject();
                            parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_BOARD_NAME,
                                AssignmentInfoInternal.Children.FirstOrDefault().BoardName, boardName);
                            AssignmentInfoInternal.Children.FirstOrDefault().BoardName = boardName;
                        }
                        else
                        {
                            throw new System.Runtime.InteropServices.COMException(RDVResources.IDS_EXCEPT_ASSIGNMENT_PROP_NOT_SUPPORTED);
                        }
                        OnPropertyChanged();
                    }
                }
                else
                {
                    throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
                }
            }
        }

        [Browsable(false)]
        public virtual string MACAddress
        {
            get
            {
                // Follows the same child-count rules as BoardName: none gives empty, one gives its
                // value, several throw.
                if (AssignmentInfoInternal != null && AssignmentInfoInternal.Children != null)
                {
                    if (AssignmentInfoInternal.Children.Count() == 0)
                    {
                        return String.Empty;
                    }
                    else if (AssignmentInfoInternal.Children.Count() == 1)
                    {
                        if (String.IsNullOrEmpty(AssignmentInfoInternal.Children.FirstOrDefault().MACAddress))
                        {
                            return String.Empty;
                        }
                        else
                        {
                            return AssignmentInfoInternal.Children.FirstOrDefault().MACAddress;
                        }
                    }
                    else
                    {
                        throw new System.Runtime.InteropServices.COMException(RDVResources.IDS_EXCEPT_ASSIGNMENT_PROP_NOT_SUPPORTED);
                    }
                }
                return String.Empty;
            }
            set
            {
                if (this.IsDisconnected.Invoke())
                {
                    if (AssignmentInfoInternal.Children != null)
                    {
                        string macAdress = value;
                        // Validation comes before CreateAssignmentObject, so a rejected address
                        // neither adds a child nor reaches dirty tracking.
                        if (NetworkClientsHelper.IsValidMacAddress(macAdress, true))
                        {
                            int count = AssignmentInfoInternal.Children.Count();
                            if (count == 0 || count == 1)
                            {
                                CreateAssignmentObject();
                                parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_MACADDRESS,
                                    AssignmentInfoInternal.Children.FirstOrDefault().MACAddress, macAdress);
                                AssignmentInfoInternal.Children.FirstOrDefault().MACAddress = macAdress;
                            }
                            else
                            {
                                throw new System.Runtime.InteropServices.COMException(RDVResources.IDS_EXCEPT_ASSIGNMENT_PROP_NOT_SUPPORTED);
                            }
                            OnPropertyChanged();
                        }
                        else
                        {
                            throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_INVALID_ASSIGNMENT_MACADDRESS);
                        }
                    }
                }
                else
                {
                    throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
                }
            }
        }

        [Browsable(false)]
        public virtual string NetClient
        {
            get
            {
                // Follows the same child-count rules as BoardName.
                if (AssignmentInfoInternal != null && AssignmentInfoInternal.Children != null)
                {
                    if (AssignmentInfoInternal.Children.Count() == 0)
                    {
                        return String.Empty;
                    }
                    else if (AssignmentInfoInternal.Children.Count() == 1)
                    {
                        if (String.IsNullOrEmpty(AssignmentInfoInternal.Children.FirstOrDefault().NetClient))
                        {
                            return String.Empty;
                        }
                        else
                        {
                            return AssignmentInfoInternal.Children.FirstOrDefault().NetClient;
                        }
                    }
                    else
                    {
                        throw new System.Runtime.InteropServices.COMException(RDVResources.IDS_EXCEPT_ASSIGNMENT_PROP_NOT_SUPPORTED);
                    }
                }
                return String.Empty;
            }
            set
            {
                if (this.IsDisconnected.Invoke())
                {
                    if (AssignmentInfoInternal.Children != null)
                    {
                        string netClient = value;
                        // Uses the virtual IsValidIpAddress with empty input allowed, so clearing
                        // the field with an empty string passes validation.
                        if (IsValidIpAddress(netClient, true))
                        {
                            int count = AssignmentInfoInternal.Children.Count();
                            if (count == 0 || count == 1)
                            {
                                CreateAssignmentObject();
                                parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_IPADDRESS,
                                    AssignmentInfoInternal.Children.FirstOrDefault().NetClient, netClient);
                                AssignmentInfoInternal.Children.FirstOrDefault().NetClient = netClient;
                            }
                            else
                            {
                                throw new System.Runtime.InteropServices.COMException(RDVResources.IDS_EXCEPT_ASSIGNMENT_PROP_NOT_SUPPORTED);
                            }
                            OnPropertyChanged();
                        }
                        else
                        {
                            throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_INVALID_ASSIGNMENT_IPADDRESS);
                        }
                    }
                }
                else
                {
                    throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
                }
            }
        }

        /// <summary>
        /// Create an assignmentnfo object in case AssignmentInfoInternal holds no child-elements
        /// This object will be set as the assignmentInfoInternal childelement
        /// We have to do this here because assignmengInfoInternal will change into offline/online type
        /// at the time the platform ("parent") is created.
        /// Therefore the value of this property (means the BoardName or MACAddres) will be lost.
        /// </summary>
        private void CreateAssignmentObject()
        {
            // The check looks at the parent's assignment info rather than the wrapped one. The new
            // child copies mode, platform type and connection type from the parent's info so that
            // it matches the current assignment.
            if (this.parent != null && this.parent.AssignmentInfo != null && this.parent.AssignmentInfo.Children.Count() == 0)
            {
                var ac = new AssignmentInfo();
                ac.Mode = this.parent.AssignmentInfo.Mode;
                ac.PlatformType = this.parent.AssignmentInfo.PlatformType;
                ac.ConnectionType = this.parent.AssignmentInfo.ConnectionType;

                this.AssignmentInfoInternal.Add(ac);
            }
        }

        [Browsable(false)]
        public virtual bool SupportsAssignmentMode(PfmAssignmentMode mode)
        {
            // Accepts any declared PfmAssignmentMode member; a cast value that is not declared,
            // such as (PfmAssignmentMode)99, returns false. Subclasses may narrow this.
            if (Enum.IsDefined(typeof(PfmAssignmentMode), mode))
            {
                return true;
            }
            return false;
        }

        [Browsable(false)]
        public virtual PfmAssignmentMode Mode
        {
            get
            {
                return this.AssignmentInfoInternal.Mode;
            }
            set
            {
                // Order matters here. Dirty tracking gets the old mode before it is overwritten,
                // the editable flags are then recalculated because overrides may base them on the
                // mode, and only after that are listeners told.
                if (this.IsDisconnected.Invoke())
                {
                    if (SupportsAssignmentMode(value))
                    {
                        parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_ASSIGNMENT_MODE,
                            this.AssignmentInfoInternal.Mode, value);
                        this.AssignmentInfoInternal.Mode = value;
                        CalculateEditables();
                        OnPropertyChanged();
                    }
                    else
                    {
                        // An unsupported mode raises ArgumentException, whereas a write while
                        // connected raises COMException.
                        throw new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }
                }
                else
                {
                    throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
                }
            }
        }
        #endregion


        #region Methods

        public virtual bool IsValidIpAddress(string ipAddress, bool allowNullOrEmpty)
        {
            // Null or empty input returns allowNullOrEmpty directly, without further checks.
            if (String.IsNullOrEmpty(ipAddress))
            {
                if (allowNullOrEmpty)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            string[] ipParts = ipAddress.Split('.');
            if (ipParts.Length != 4)
            {
                return false;
            }

            foreach (string p in ipParts)
            {
                int val = 0;
                // Check if part contains only numbers
                if (!int.TryParse(p, out val))
                {
                    // int.TryParse with default styles also accepts surrounding spaces and a
                    // leading sign, so parts such as " 1" or "+1" count as numbers.
                    return false;
                }
                // Check if part has valid value
                if (val < 0 || val > 255)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged()
        {
            // The handler is copied to a local, so a subscriber removed between the check and the
            // call cannot turn the call into a null invocation.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // An empty property name tells binding listeners that every property may have
                // changed, so the grid re-reads all values.
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(string.Empty));
            }

            if (PaneConfigurationChanged != null)
            {
                // Also notifies the wizard, so it re-evaluates PaneConfigurationComplete after any
                // change.
                PaneConfigurationChanged(this, new EventArgs());
            }
        }
        #endregion

        #region INotifyObjectChanged
        public event ObjectChangedEventHandler ObjectChanged;
        protected void RefreshPropertyGrid()
        {
            if (ObjectChanged != null)
            {
                // Raised in this class only from parent_AssignmentChanged, separately from
                // PropertyChanged.
                ObjectChanged(this, new EventArgs());
            }
        }
        #endregion

        private void parent_AssignmentChanged(object sender, System.EventArgs eventArgs)
        {
            // The editable flags are recomputed before the refresh so that the refreshed grid
            // shows the new flags.
            CalculateEditables();
            RefreshPropertyGrid();
        }

        private void Dispose(bool disposing)
        {
            if (parent != null)
            {
                // Detaches the constructor's subscription so the parent's event no longer
                // references this facade.
                this.parent.AssignmentChanged -= this.parent_AssignmentChanged;
            }
        }

        /// <summary>
        /// This method will be used to serialize platform properties
        /// </summary>
        /// <param name="stream">container where serialized platform resides</param>
        /// <returns>true if the platform serialized successfully</returns>
        public bool Serialize(object stream)
        {
            // Returns false without writing when the stream or the wrapped info is null.
            bool bSucceeded = false;
            IAssignmentInfo assignmentInfo = ((IAssignmentInfoFacade)this).AssignmentInfo;
            if ((null != stream) && (null != assignmentInfo))
            {
                bSucceeded = SerializeAssignmentInfo(assignmentInfo, stream);
            }
            return bSucceeded;
        }

        /// <summary>
        /// This private method is used to serialize platform specific properties
        /// </summary>
        /// <param name="assignmentInfo">Assignment Facade contains platform specific properties</param>
        /// <param name="stream">container where serialized platform resides</param>
        /// <returns>true if the platform specific properties are serialized successfully</returns>
        private bool SerializeAssignmentInfo(IAssignmentInfo assignmentInfo, object stream)
        {
            // Only IDSSerializeExt streams are written; NewSection returning 0 means the section
            // was opened.
            bool bSucceeded = false;

            if (stream is IDSSerializeExt punkSerialize)
            {
                string section = "AssignmentInfo";
                if (punkSerialize.NewSection(section) == 0)
                {
                    SerializeAssignmentInformation(punkSerialize, assignmentInfo);
                    // The assignment element can hold multiple children.
                    // serialize all children for this platform.
                    // (ex: micro lab box holds many child objects ( such as) CPU board, IO board, rem index board)
                    // there will be only a child object per board.

                    if ((assignmentInfo.PlatformType == PfmPlatformType.MicroLabBoxI) ||
                        (assignmentInfo.PlatformType == PfmPlatformType.MicroLabBoxIII) ||
                        (assignmentInfo.PlatformType == PfmPlatformType.MicroLabBoxIIIA) ||
                        (assignmentInfo.PlatformType == PfmPlatformType.DsLabBox))
                    {
                        // Children are written as sections nested inside the parent's still-open
                        // section, which is the shape DeserializeAssignmentInfo reads. For other
                        // platform types, only the parent's own data is written.
                        foreach (IAssignmentInfo assignment in assignmentInfo.Children)
                        {
                            section = "AssignmentInfo";
                            if (punkSerialize.NewSection(section) == 0)
                            {
                                SerializeAssignmentInformation(punkSerialize, assignment);
                                punkSerialize.CloseSection();
                            }
                        }
                    }
                    punkSerialize.CloseSection();

                    // Success depends only on opening the outer section; a child section that
                    // fails to open is skipped.
                    bSucceeded = true;
                }

            }
            return bSucceeded;
        }

        /// <summary>
        /// This method will serialize board assignment info from assignment screen  
        /// </summary>
        /// <param name="punkSerialize">container where serialized platform resides</param>
        /// <param name="assignmentInfo">Assignment facade holds board assignment info</param>
        private void SerializeAssignmentInformation(IDSSerializeExt punkSerialize, IAssignmentInfo assignmentInfo)
        {
            if ((null != punkSerialize) && (null != assignmentInfo))
            {
                // Writing the individual fields is left to the assignment info itself.
                assignmentInfo.Serialize(punkSerialize);
            }
        }

        /// <summary>
        /// This method will be used to deserialize platform properties
        /// </summary>
        /// <param name="stream">container where serialized platform resides</param>
        /// <returns>true if the platform deserialized successfully</returns>
        public bool Deserialize(object stream)
        {
            // A stream that is not IDSSerializeExt returns false. Otherwise the result is true
            // whatever DeserializeAssignmentInfo reports.
            if (!(stream is IDSSerializeExt punkSerialize))
            {
                return false;
            }

            IAssignmentInfo assignmentInfo = ((IAssignmentInfoFacade)this).AssignmentInfo;

            if (assignmentInfo != null)
            {
                DeserializeAssignmentInfo(assignmentInfo, punkSerialize);
            }

            // The notification and the editable recalculation run even when the wrapped info was
            // null and nothing was read.
            OnPropertyChanged();
            CalculateEditables();
            return true;
        }

        /// <summary>
        /// This private method is used to deserialize platform specific properties        
        /// </summary>
        /// <param name="assignmentInfo">Assignment Facade contains platform specific properties</param>
        /// <param name="stream">container where serialized platform resides</param>
        /// <returns>true if the platform specific properties are deserialized successfully</returns>
        private bool DeserializeAssignmentInfo(IAssignmentInfo assignmentInfo, object stream)
        {
            bool bSucceeded = false;
            IDSSerializeExt punkSerializeExt = stream as IDSSerializeExt;

            string section = null;
            string slotName = punkSerializeExt.SectionName;
            // Opens the next section of the stream, which must be named exactly "AssignmentInfo",
            // with matching case, for anything to be read.
            bool succeeded = punkSerializeExt.OpenSection(ref section) == 0;
            
            if ((null != punkSerializeExt) && (null != assignmentInfo) && succeeded && (section.Equals("AssignmentInfo")))
            {
                //at first remove previous deserialized assignment
                if (assignmentInfo.Children != null && assignmentInfo.Children.Count() > 0)
                {
                    (assignmentInfo as AssignmentInfo).RemoveAll();
                }

                // Existing children are removed just above so that reloading does not duplicate
                // them. The parent's own fields are read with no parent to attach to.
                DeserializeAssignmentProperties(punkSerializeExt, assignmentInfo, null);
                section = null;
                succeeded = punkSerializeExt.OpenSection(ref section) == 0;

                // Each further section is read as a child: a section named "AssignmentInfo" in any
                // case becomes a new T added to the wrapped info, and any other section is
                // skipped. The finally block closes the section and opens the next, so the loop
                // ends when OpenSection returns nonzero, even after an exception in the body.
                while (succeeded == true)
                {
                    try
                    {
                        if (section.Equals("AssignmentInfo", StringComparison.InvariantCultureIgnoreCase))
                        {
                            var assignmentInfoChild = new T();
                            DeserializeAssignmentProperties(punkSerializeExt, assignmentInfoChild, assignmentInfo);
                            // A child's platform type, mode and connection type are overwritten
                            // with the parent's after reading, so values stored per child do not
                            // survive.
                            assignmentInfoChild.PlatformType = assignmentInfo.PlatformType;
                            assignmentInfoChild.Mode = assignmentInfo.Mode;
                            assignmentInfoChild.ConnectionType = assignmentInfo.ConnectionType;
                        }
                    }
                    finally 
                    {
                        punkSerializeExt.CloseSection();
                        section = null;
                        succeeded = punkSerializeExt.OpenSection(ref section) == 0;
                    }
                }
                // Closes the outer section opened at the start of the method.
                punkSerializeExt.CloseSection();
                bSucceeded = true;
            }
            return bSucceeded;
        }

        /// <summary>
        /// This method will deserialize board assignment info and set assignment properties
        /// </summary>
        /// <param name="punkSerialize">container where serialized platform resides</param>
        private void DeserializeAssignmentProperties(IDSSerializeExt punkSerialize, IAssignmentInfo assignmentInfo, IAssignmentInfo assignmentInfoParent)
        {
            // Values are read by name in a fixed order, and propName is reset before each read
            // because ReadData takes it by ref. AliasName is read and discarded.
            string propName = "AliasName";
            object obj;
            int iValue = 0;

            punkSerialize.ReadData(ref propName, out obj);
            // Don't set, readonly.

            propName = "BoardName";
            obj = null;
            punkSerialize.ReadData(ref propName, out obj);
            if (obj != null)
            {
                assignmentInfo.BoardName = obj.ToString();
            }

            propName = "ConnectionType";
            obj = null;
            punkSerialize.ReadData(ref propName, out obj);
            // Numeric fields arrive as strings and are applied only when present and parseable;
            // for example, "1" becomes the enum member with value 1. A missing or non-numeric
            // entry leaves the current value unchanged.
            if (obj != null && int.TryParse((string)obj, out iValue))
            {
                assignmentInfo.ConnectionType = (PfmInterfaceConnectionType)iValue;
            }

            propName = "MACAddress";
            obj = null;
            punkSerialize.ReadData(ref propName, out obj);
            if (obj != null)
            {
                assignmentInfo.MACAddress = obj.ToString();
            }

            propName = "Mode";
            obj = null;
            punkSerialize.ReadData(ref propName, out obj);
            if (obj != null && int.TryParse((string)obj, out iValue))
            {
                assignmentInfo.Mode = (PfmAssignmentMode)iValue;
            }

            propName = "NetClient";
            obj = null;
            punkSerialize.ReadData(ref propName, out obj);
            if (obj != null)
            {
                assignmentInfo.NetClient = obj.ToString();
            }

            propName = "PlatformType";
            obj = null;
            punkSerialize.ReadData(ref propName, out obj);
            if (obj != null && int.TryParse((string)obj, out iValue))
            {
                assignmentInfo.PlatformType = (PfmPlatformType)iValue;
            }

            propName = "PortAddress";
            obj = null;
            punkSerialize.ReadData(ref propName, out obj);
            if (obj != null && int.TryParse((string)obj, out iValue))
            {
                assignmentInfo.PortAddress = iValue;
            }

            propName = "ProcessorName";
            obj = null;
            punkSerialize.ReadData(ref propName, out obj);
            if (obj != null)
            {
                assignmentInfo.ProcessorName = obj.ToString();
            }

            propName = "SerialNumber";
            obj = null;
            punkSerialize.ReadData(ref propName, out obj);
            if (obj != null)
            {
                assignmentInfo.SerialNumber = obj.ToString();
            }

            propName = "TopologyCheck";
            obj = null;
            punkSerialize.ReadData(ref propName, out obj);
            if (obj != null && int.TryParse((string)obj, out iValue))
            {
                // Any nonzero number counts as true: "0" gives false and "2" gives true.
                assignmentInfo.TopologyCheck = iValue != 0;
            }

            // Lets the info read any further data of its own after the named fields.
            assignmentInfo.Deserialize(punkSerialize);

            // tihs meeans that the clild entry was created first and then elevated to the parent assignment level
            if (assignmentInfoParent != null)
            {
                // A child is added to its parent only after all of its fields have been set.
                assignmentInfoParent.Add(assignmentInfo);
            }
        }

        /// <summary>
        /// Raised from OnPropertyChanged on every change.
        /// </summary>
        public event EventHandler PaneConfigurationChanged;

        /// <summary>
        /// Gives the same result as IsSwitchToNextPageAllowed, so CheckAssignmentInfos controls
        /// both.
        /// </summary>
        [Browsable(false)]
        public bool PaneConfigurationComplete
        {
            get
            {
                return IsSwitchToNextPageAllowed;
            }
        }
    }
}
