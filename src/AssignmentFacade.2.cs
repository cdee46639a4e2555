/*
 * Presents a platform's assignment data (alias, board name, MAC address, net client, mode and
 * related values) as one facade that serves both property editing and a configuration wizard page,
 * and reads and writes that data through an IDSSerializeExt stream. The alias, board, MAC, net
 * client and mode setters accept a value just while the IsDisconnected delegate reports true,
 * validate MAC and IP formats, pass each old and new value to the parent extension before storing,
 * and raise change events. A wizard run starts with PaneEntered, which snapshots the assignment
 * info and the parent's general settings. It ends with WizardCanceled, which restores those
 * snapshots, or with WizardFinished, which compares against them by reflection through the nested
 * UniversalPropertyComparer and marks the platform dirty on any difference. Derived classes decide
 * which fields are editable, which modes and enum values are allowed and when the page may be
 * left.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.RDV.Resources;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.Wizard;
using torneTec.Common.Serialization;
using System.Drawing.Design;

namespace torneTec.PlatformAdapterObjects
{

    /// <summary>
    /// This facade contains all information required for basic virtual communication interface
    /// settings. Most of it is common for all kinds of communication interfaces and is handled
    /// identically here.
    /// </summary>
    public class AssignmentFacade : IAssignmentInfoFacade, IWizardPane, IWizardInhibitNextPage, IWizardCaptionStringProvider, IWizardPaneFlowControl, IRestrictEnumeration, INotifyPropertyChanged, INotifyObjectChanged
    {
        #region Constructors
        /// <summary>
        /// Constructs a new instance of the <see cref="AssignmentFacade"/> class which encapsulates the assignment
        /// information and wizard implementation for a platform.
        /// </summary>
        /// <param name="isDisconnected">
        /// The method that determines whether the assigned platform is disconnected from the RDV.
        /// </param>
        /// <param name="isAutomated">
        /// The method that determines whether the assigned platform is automated.
        /// </param>
        /// <param name="parent">
        /// The assigned exstension
        /// </param>
        public AssignmentFacade(IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated, ExtensionNGBase parent)
            : base()
        {
            // IsDisconnected is called on every write to AliasName, BoardName, MACAddress,
            // NetClient and Mode, so it must be non-null before any of those setters is used.
            this.IsDisconnected = isDisconnected;
            this.IsAutomated = isAutomated;
            // A fresh AssignmentInfo whose string fields are set to empty strings, so the getters
            // and Serialize see "" until real data is assigned, taken from register info or
            // deserialized.
            this.assignmentInfo = new AssignmentInfo();
            this.assignmentInfo.AliasName = "";
            this.assignmentInfo.BoardName = "";
            this.assignmentInfo.MACAddress = "";
            this.assignmentInfo.NetClient = "";
            this.assignmentInfo.ProcessorName = "";
            this.assignmentInfo.SerialNumber = "";
            this.caption = "Assignment";
            // CalculateEditables is virtual and runs here, before any derived constructor body, so
            // an override must not depend on fields a derived constructor sets; Parent is also
            // still null at this point. It runs again on every AssignmentChanged of the parent.
            this.CalculateEditables();
            // parent must not be null, since it is dereferenced for this subscription. The handler
            // recalculates the editable flags and raises ObjectChanged so a property grid can
            // redraw.
            parent.AssignmentChanged += new EventHandler<EventArgs>(parent_AssignmentChanged);
            this.Parent = parent;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Initializes this instance of the <see cref="AssignmentFacade"/> class with
        /// information from an external instance.
        /// </summary>
        /// <param name="mode">The assignment mode. (Mode dependent attributes are initialized accordingly).</param>
        /// <param name="registerInfo">An (external) instance of the platform register information class. This instance is used to initialize the new configuration</param>
        public void AssignFromRegisterInfo(AssignmentMode mode, IPlatformRegisterInfo registerInfo)
        {
            // A new instance replaces the current one, so alias, board name, MAC address and the
            // other values not set below are not carried over from the previous assignment.
            // PlatformType comes from the parent extension.
            this.assignmentInfo = new AssignmentInfo();
            this.assignmentInfo.PlatformType = this.Parent.ProvidedPlatformType;

            /* Initialize the assignment info depending on the assignment mode. */
            switch (mode)
            {
                // Direct mode takes the platform's address from the register info into NetClient;
                // indirect mode leaves NetClient as the new instance has it, and registerInfo is
                // read only in direct mode. Any other mode leaves just PlatformType set. This path
                // does not call IsDisconnected, IsValidIpAddress or CheckIsPlatformDirty.
                case AssignmentMode.AssignmentModeDirect:
                    this.assignmentInfo.ConnectionType = InterfaceConnectionType.PUBLICETHERNET;
                    this.assignmentInfo.NetClient = registerInfo.IPAddress;
                    this.assignmentInfo.Mode = AssignmentMode.AssignmentModeDirect;
                    break;
                case AssignmentMode.AssignmentModeIndirect:
                    this.assignmentInfo.ConnectionType = InterfaceConnectionType.PUBLICETHERNET;
                    this.assignmentInfo.Mode = AssignmentMode.AssignmentModeIndirect;
                    break;
            }
            // Raises PropertyChanged and PaneConfigurationChanged so bound views and the wizard
            // re-read all values after the replacement.
            this.OnPropertyChanged();
        }

        #region IWizardPane Members

        #region Fields
        /// <summary>
        /// True from PaneEntered until WizardFinished or WizardCanceled; IsConfigureWizard reports
        /// it.
        /// </summary>
        bool isWizardPage = false;
        /// <summary>
        /// The live data behind every property of this facade. The property setters change it in
        /// place, while AssignFromRegisterInfo, the AssignmentInfo setter and WizardCanceled
        /// replace it with a new instance.
        /// </summary>
        protected AssignmentInfo assignmentInfo;
        /// <summary>
        /// Snapshot of assignmentInfo from the first PaneEntered of a wizard run; WizardFinished
        /// compares against it, WizardCanceled restores from it, and both set it back to null.
        /// </summary>
        protected AssignmentInfo assignmentInfoCopy;
        /// <summary>
        /// Snapshot of the parent's general settings taken with assignmentInfoCopy; it stays null
        /// when the parent had no general settings on entry.
        /// </summary>
        GeneralSettings generalSettingsCopy;
        #endregion

        /// <summary>
        /// Copy the of assignmentInfo.
        /// </summary>
        public void PaneEntered()
        {
            // Snapshots are taken only when none exists, so going back and forth between pages in
            // one wizard run keeps the state from the first entry, and a cancel restores that
            // state rather than the state at the latest entry.
            this.isWizardPage = true;

            if (this.assignmentInfoCopy == null)
            {
                // PlatformType and ProcessorName are assigned explicitly after copy construction;
                // every AssignmentInfo copy in this class is followed by an explicit PlatformType
                // assignment, so keep that when adding copies.
                this.assignmentInfoCopy = new AssignmentInfo(this.assignmentInfo);
                this.assignmentInfoCopy.PlatformType = this.assignmentInfo.PlatformType;
                this.assignmentInfoCopy.ProcessorName = this.assignmentInfo.ProcessorName;
            }
            if (this.generalSettingsCopy == null && this.Parent != null && this.Parent.GeneralSettings != null)
            {
                // The cast assumes CreateCopyGeneralSettings returns a GeneralSettings instance.
                this.generalSettingsCopy = (GeneralSettings)this.Parent.GeneralSettings.CreateCopyGeneralSettings();
            }
        }

        /// <inheritdoc />
        public void PaneLeft()
        {
            // Nothing to do
        }

        /// <inheritdoc />
        public void WizardCanceled()
        {
            // Rebuilds the live data from the snapshot rather than adopting the snapshot object,
            // so the snapshot can be dropped right after. The snapshot exists only if PaneEntered
            // ran in this wizard run.
            this.assignmentInfo = (AssignmentInfo)new AssignmentInfo(this.assignmentInfoCopy);
            this.assignmentInfo.PlatformType = this.assignmentInfoCopy.PlatformType;
            this.assignmentInfoCopy = null;
            if (this.Parent != null && this.Parent.GeneralSettings != null)
            {
                // The parent's general settings are restored in place from the snapshot;
                // generalSettingsCopy is null here when the parent had no general settings at
                // PaneEntered.
                this.Parent.GeneralSettings.RestoreGeneralSettingsFromCopy(this.generalSettingsCopy);
            }
            // Clearing both snapshots ends the wizard run, so the next PaneEntered takes fresh
            // ones.
            this.generalSettingsCopy = null;
            this.isWizardPage = false;
        }

        /// <inheritdoc />
        public void WizardFinished()
        {
            // The comparer walks the public properties of IAssignmentInfo by reflection, recursing
            // into reference-typed values and into generic enumerable properties item by item, so
            // a difference below the top-level values also counts as a change.
            UniversalPropertyComparer<IAssignmentInfo> comparer = new UniversalPropertyComparer<IAssignmentInfo>();
            // Changes are reported only when the assignment info or the general settings differ
            // from the snapshots taken on entry. Without a general settings snapshot (the parent
            // had none on entry) only the assignment info is compared.
            if (!comparer.Equals(this.assignmentInfo, this.assignmentInfoCopy) || (this.generalSettingsCopy != null && !this.generalSettingsCopy.Equals(this.Parent.GeneralSettings)))
            {
                // OnPropertyChanged is raised before the platform is marked dirty, so listeners
                // see the new values first. The description puts the current local time into the
                // resource format string, and the changed-settings list carries one empty entry
                // instead of property names.
                this.OnPropertyChanged();
                String wizardStepDescription = String.Format(Properties.Resources.IDS_DESCRIPTION_WIZARD_VALUE_CHANGED, System.DateTime.Now.ToString());
                List<string> changedSettings = new List<string>();
                changedSettings.Add("");
                this.Parent.NotifyPlatformDirty(changedSettings, wizardStepDescription);
            }
            // The snapshots are cleared whether or not anything changed, which ends the wizard
            // run.
            this.assignmentInfoCopy = null;
            this.generalSettingsCopy = null;
            this.isWizardPage = false;
        }
        #endregion

        #endregion

        #region IWizardInhibitNextPage Members
        /// <summary>
        /// Gets if is allowed for leaving the wizard page
        /// </summary>
        [Browsable(false)]
        public bool IsSwitchToNextPageAllowed
        {
            //prevents switching to next page of the wizzard if no board is assigned
            get
            {
                // Delegates to the virtual CheckAssignmentInfos; the base returns true, so the
                // base page never blocks the wizard. PaneConfigurationComplete reports the same
                // value.
                return CheckAssignmentInfos();
            }
        }

        #endregion

        #region IWizardCaptionStringProvider Members
        protected string caption;
        /// <summary>
        /// Returns the caption string
        /// </summary>
        [Browsable(false)]
        public string CaptionString
        {
            // Set to "Assignment" by the constructor; derived classes can overwrite the protected
            // field.
            get { return caption; }
        }

        #endregion

        #region IWizardPaneFlowControl Members

        /// <summary>
        /// Returns wether or not the PropertyFacade is in wizard configuration mode.
        /// </summary>
        /// <returns>
        /// Boolean that indicates whether the configure wizard is being executed / configured.
        /// </returns>
        public bool IsConfigureWizard()
        {
            return this.isWizardPage;
        }

        #endregion

        #region IRestrictEnumeration Members

        /// <summary>
        /// Hook deciding whether the wizard may leave this page; overrides decide when the
        /// assignment data is complete enough to continue.
        /// </summary>
        protected virtual bool CheckAssignmentInfos()
        {
            return true;
        }

        /// <inheritdoc />
        public virtual bool IsValidEnumValue(string propertyName, Type enumType, object enumValue)
        {
            // Basic assignment info facade has no special value restriction. Implementation is completed in derived classes.
            return true;
        }

        #endregion

        #region Editables

        /// <summary>
        /// When IsDisconnected returns false, the alias, board, MAC, net client and mode setters
        /// throw a COMException and leave the value unchanged.
        /// </summary>
        protected IsDisconnectedDelegate IsDisconnected;
        protected IsAutomatedDelegate IsAutomated;
        /// <summary>
        /// The owning extension: it supplies PlatformType and GeneralSettings, receives the dirty
        /// reports and raises AssignmentChanged. The field is private, so derived classes cannot
        /// reach it directly.
        /// </summary>
        private ExtensionNGBase Parent;
        /// <summary>
        /// Backing flags for the *Editable properties; CalculateEditables sets them, and it is
        /// rerun on every AssignmentChanged of the parent, after which ObjectChanged lets a grid
        /// pick up the new read-only states.
        /// </summary>
        protected bool netClientEditable;
        protected bool macAddressEditable;
        protected bool connectionTypeEditable;
        protected bool aliasNameEditable;
        protected bool boardNameEditable;

        /// <summary>
        /// The base marks every field read-only; overrides set the flags from the platform's state.
        /// No event is raised here, because the AssignmentChanged handler raises ObjectChanged
        /// after this call.
        /// </summary>
        protected virtual void CalculateEditables()
        {
            this.netClientEditable = false;
            this.macAddressEditable = false;
            this.connectionTypeEditable = false;
            this.aliasNameEditable = false;
            this.boardNameEditable = false;
        }

        [Browsable(false)]
        public virtual bool NetClientEditable
        {
            get
            {
                return this.netClientEditable;
            }
        }

        [Browsable(false)]
        public virtual bool MacAddressEditable
        {
            get
            {
                return this.macAddressEditable;
            }
        }

        [Browsable(false)]
        public virtual bool ConnectionTypeEditable
        {
            get
            {
                return this.connectionTypeEditable;
            }
        }


        [Browsable(false)]
        public virtual bool AliasNameEditable
        {
            get
            {
                return this.aliasNameEditable;
            }
        }

        [Browsable(false)]
        public virtual bool BoardNameEditable
        {
            get
            {
                return this.boardNameEditable;
            }
        }

        #endregion

        #region Properties

        #region AssignmentInfo

        /// <summary>
        /// Access to the <see cref="AssignmentInfo"/> object of the encapsulated platform.
        /// </summary>
        [Browsable(false)]
        public IAssignmentInfo AssignmentInfo
        {
            // Returns the live instance, not a copy; Serialize reads from it and Deserialize
            // writes into it in place.
            get { return this.assignmentInfo; }
            set
            {
                // Stores a copy, so later changes to value do not reach this facade; value must
                // not be null, since its PlatformType is read. Unlike the other setters, this one
                // does not call IsDisconnected or CheckIsPlatformDirty and raises no change event.
                this.assignmentInfo = new AssignmentInfo(value);
                this.assignmentInfo.PlatformType = value.PlatformType;
            }
        }

        #endregion

        #region Aliasname

        /// <summary>
        /// Gets or sets the alias name of the encapsulated platform.
        /// </summary>
        [Browsable(false)]
        public string AliasName
        {
            get
            {
                return this.assignmentInfo.AliasName;
            }
            set
            {
                // The setters here follow one order: check IsDisconnected, report the old and new
                // value to the parent's CheckIsPlatformDirty, then store and raise change events.
                // The report must come before the store, because it is handed the current value as
                // the old one.
                if (this.IsDisconnected())
                {
                    this.Parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_ALIAS_NAME, this.assignmentInfo.AliasName, value);
                    this.assignmentInfo.AliasName = value;
                    this.OnPropertyChanged();
                }
                else
                {
                    // While the platform is connected the value cannot be written, and the facade
                    // stays unchanged.
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_ONLINE);
                }
            }
        }

        #endregion

        #region BoardName

        /// <summary>
        /// Gets or sets the board name of the encapsulated platform.
        /// </summary>
        [Browsable(false)]
        public string BoardName
        {
            get
            {
                return this.assignmentInfo.BoardName;
            }
            set
            {
                if (this.IsDisconnected())
                {
                    this.Parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_ASSIGNMENT_BOARDNAME, this.assignmentInfo.BoardName, value);
                    this.assignmentInfo.BoardName = value;
                    this.OnPropertyChanged();
                }
                else
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_ONLINE);
                }
            }
        }

        #endregion

        #region MACAddress

        /// <summary>
        /// Gets or sets the MAC address of the encapsulated platform.
        /// </summary>
        [Browsable(false)]
        public string MACAddress
        {
            get
            {
                return this.assignmentInfo.MACAddress;
            }
            set
            {
                if (this.IsDisconnected())
                {
                    // allowNullOrEmpty is false here, so null, an empty string or the literal
                    // "---" is rejected with the invalid-MAC exception.
                    if (this.IsValidMacAddress(value, false))
                    {
                        this.Parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_ASSIGNMENT_MACADDRESS, this.assignmentInfo.MACAddress, value);
                        this.assignmentInfo.MACAddress = value;
                        this.OnPropertyChanged();
                    }
                    else
                    {
                        throw new COMException(CommonResources.IDS_EXCEPT_INVALID_ASSIGNMENT_MACADDRESS);
                    }
                }
                else
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_ONLINE);
                }
            }
        }

        #endregion

        #region NetClient

        /// <summary>
        /// Gets or sets the net client of the encapsulated platform.
        /// </summary>
        [Browsable(false)]
        public string NetClient
        {
            get
            {
                return this.assignmentInfo.NetClient;
            }
            set
            {
                if (this.IsDisconnected())
                {
                    // Null or empty values are rejected here, as is anything other than four
                    // dot-separated decimal numbers from 0 to 255.
                    if (this.IsValidIpAddress(value, false))
                    {
                        this.Parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_IPADDRESS, this.assignmentInfo.NetClient, value);
                        this.assignmentInfo.NetClient = value;
                        this.OnPropertyChanged();
                    }
                    else
                    {
                        throw new COMException(CommonResources.IDS_EXCEPT_INVALID_ASSIGNMENT_IPADDRESS);
                    }
                }
                else
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_ONLINE);
                }
            }
        }

        #endregion

        #region Mode

        /// <summary>
        /// Determines whether the given assignment mode is supported.
        /// </summary>
        [Browsable(false)]
        public virtual bool SupportsAssignmentMode(AssignmentMode Mode)
        {
            // Default: all modes are supported
            return true;
        }

        /// <summary>
        /// Gets or sets the assignment mode of the encapsulated platform.
        /// </summary>
        [Browsable(false)]
        public AssignmentMode Mode
        {
            get
            {
                return assignmentInfo.Mode;
            }
            set
            {
                if (this.IsDisconnected())
                {
                    // SupportsAssignmentMode is virtual and accepts every mode in the base. An
                    // unsupported mode raises ArgumentException, unlike the COMException used
                    // while connected.
                    if (this.SupportsAssignmentMode(value))
                    {
                        this.Parent.CheckIsPlatformDirty(RDVResources.IDS_DISPLAY_NAME_ASSIGNMENT_MODE, this.assignmentInfo.Mode, value);
                        this.assignmentInfo.Mode = value;
                        this.OnPropertyChanged();
                    }
                    else
                    {
                        throw new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }
                }
                else
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_ONLINE);
                }
            }
        }

        #endregion

        #endregion

        #region Utility methods
        /// <summary>
        /// Checks whether a MAC address has a valid format, e.g. "AA:0F:8C:B2:D6:FF".
        /// </summary>
        /// <param name="allowNullOrEmpty">Allow value that is an empty string.</param>
        /// <param name="macAddress">The MAC address to check.</param>
        /// <returns>True if the address is valid.</returns>
        public virtual bool IsValidMacAddress(string macAddress, bool allowNullOrEmpty)
        {
            // Null, empty and the literal "---" are all treated as no address; allowNullOrEmpty
            // decides whether that counts as valid.
            if (string.IsNullOrEmpty(macAddress) || macAddress.Equals("---"))
            {
                if (allowNullOrEmpty)
                {
                    return true;
                }
                return false;
            }

            // Exactly six colon-separated groups are required: "AA:0F:8C:B2:D6" has five and
            // fails, and a dash-separated address yields a single group and fails.
            var parts = new List<string>(macAddress.Split(new char[] { ':' }));
            if (parts.Count != 6)
            {
                return false;
            }

            Int32 partInt = 0;
            foreach (string part in parts)
            {
                // Each group is parsed as hexadecimal with no sign or whitespace allowed, so an
                // empty group, as in "AA::0F:8C:B2:D6", or a group with non-hex characters fails
                // here.
                if (Int32.TryParse(part, NumberStyles.AllowHexSpecifier, null, out partInt) == false)
                {
                    return false;
                }

                // Range 0 to 255: "FF" gives 255 and passes, "100" gives 256 and fails, and
                // "FFFFFFFF" parses to -1 under AllowHexSpecifier and fails the lower bound.
                if (partInt < 0 || partInt > 255)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks whether an IP address has a valid format, e.g. "203.0.113.89"
        /// </summary>
        /// <param name="allowNullOrEmpty">Allow value that is an empty string.</param>
        /// <param name="ipAddress">The IP address to check.</param>
        /// <returns>True if the address is valid.</returns>
        public virtual bool IsValidIpAddress(string ipAddress, bool allowNullOrEmpty)
        {
            // Null or empty counts as valid just when allowNullOrEmpty is set; whitespace-only
            // input goes on to the part checks and fails there.
            if (string.IsNullOrEmpty(ipAddress))
            {
                if (allowNullOrEmpty)
                {
                    return true;
                }
                return false;
            }

            string[] parts = ipAddress.Split(new char[] { '.' });
            if (parts.Length != 4)
            {
                return false;
            }

            int partInt = 0;
            foreach (string part in parts)
            {
                partInt = 0;

                // Each part is parsed as a decimal integer with the default integer style and the
                // current culture, which accepts a leading sign, so the range check has to reject
                // negatives: "-1" fails, "256" fails, "255" passes.
                if (Int32.TryParse(part, out partInt) == false)
                {
                    return false;
                }

                if (partInt < 0 || partInt > 255)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised to notify that an object has been changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An empty property name tells INotifyPropertyChanged listeners that any property may have
        /// changed. PaneConfigurationChanged is raised as well, so the wizard re-reads
        /// PaneConfigurationComplete after each change.
        /// </summary>
        protected void OnPropertyChanged()
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(""));
            }
            if (this.PaneConfigurationChanged != null)
            {
                this.PaneConfigurationChanged(this, new EventArgs());
            }
        }

        #endregion

        #region INotifyObjectChanged Members

        public event ObjectChangedEventHandler ObjectChanged;

        /// <summary>
        /// Raises ObjectChanged, not PropertyChanged, so a grid showing this facade redraws with
        /// the new editable states without property values being reported as changed.
        /// </summary>
        protected void RefreshPropertyGrid()
        {
            if (this.ObjectChanged != null)
            {
                this.ObjectChanged(this, new EventArgs());
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// The flags must be recalculated before the refresh, so the grid reads the new editable
        /// states.
        /// </summary>
        void parent_AssignmentChanged(object sender, EventArgs eventArgs)
        {
            this.CalculateEditables();
            this.RefreshPropertyGrid();
        }

        /// <summary>
        /// Removes the constructor's subscription; a new delegate over the same method and target
        /// matches and unsubscribes the original handler.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (this.Parent != null)
            {
                this.Parent.AssignmentChanged -= new EventHandler<EventArgs>(parent_AssignmentChanged);
            }
        }
        #endregion

        #region Serialization

        /// <summary>Tag for serialization section "AssignmentInfo"</summary>
        public const String DS_SERIALIZE_ASSIGNMENT_INFO = "AssignmentInfo";

        /// <summary>Tag for serialization key "AliasName"</summary>
        public const String DS_SERIALIZE_VALUES_ALIASNAME = "AliasName";

        /// <summary>Tag for serialization key "BoardName"</summary>
        public const String DS_SERIALIZE_VALUES_BOARDNAME = "BoardName";

        /// <summary>Tag for serialization key "Children"</summary>
        public const String DS_SERIALIZE_VALUES_CHILDREN = "Children";

        /// <summary>Tag for serialization key "ConnectionType"</summary>
        public const String DS_SERIALIZE_VALUES_CONNECTIONTYPE = "ConnectionType";

        /// <summary>Tag for serialization key "MACAddress"</summary>
        public const String DS_SERIALIZE_VALUES_MACADDRESS = "MACAddress";

        /// <summary>Tag for serialization key "Mode"</summary>
        public const String DS_SERIALIZE_VALUES_MODE = "Mode";

        /// <summary>Tag for serialization key "NetClient"</summary>
        public const String DS_SERIALIZE_VALUES_NETCLIENT = "NetClient";

        /// <summary>Tag for serialization key "PlatformType"</summary>
        public const String DS_SERIALIZE_VALUES_PLATFORMTYPE = "PlatformType";

        /// <summary>Tag for serialization key "PortAddress"</summary>
        public const String DS_SERIALIZE_VALUES_PORTADDRESS = "PortAddress";

        /// <summary>Tag for serialization key "ProcessorName"</summary>
        public const String DS_SERIALIZE_VALUES_PROCESSORNAME = "ProcessorName";

        /// <summary>Tag for serialization key "SerialNumber"</summary>
        public const String DS_SERIALIZE_VALUES_SERIALNUMBER = "SerialNumber";

        /// <summary>Tag for serialization key "TopologyCheck"</summary>
        public const String DS_SERIALIZE_VALUES_TOPOLOGYCHECK = "TopologyCheck";

        /// <summary>
        /// Serialization.
        /// </summary>
        /// <param name="stream">stream</param>
        /// <returns>indicating the success of the serialize operation</returns>
        public bool Serialize(object stream)
        {
            /* Is there any result object we need to save the data to? */
            bool hasWritten = false;
            // Reads through the AssignmentInfo property, so the live instance is written out.
            IAssignmentInfo activeAssignmentInfo = this.AssignmentInfo;

            /* Serialize the assignment info into the given stream, if both are valid. */
            if (stream != null && activeAssignmentInfo != null)
            {
                // False is returned when stream is null, is not an IDSSerializeExt, or NewSection
                // fails; otherwise true.
                hasWritten = this.SerializeAssignmentInfo(activeAssignmentInfo, stream);
            }

            return hasWritten;
        }

        /// <summary>
        /// Writes one AssignmentInfo section with its scalar values, then each child as a section
        /// nested inside it, because the recursive calls come before CloseSection. Null strings are
        /// written as empty strings; enum and numeric values go to WriteData as they are. The
        /// children's results are not checked, so they do not change the return value.
        /// </summary>
        private bool SerializeAssignmentInfo(IAssignmentInfo assignmentFacade, Object stream)
        {
            bool hasWritten = false;
            IDSSerializeExt serializer = stream as IDSSerializeExt;

            if (serializer != null)
            {
                String section = AssignmentFacade.DS_SERIALIZE_ASSIGNMENT_INFO;

                /* Begin a serialization section for the assignment info. */
                int error = serializer.NewSection(section);
                // A nonzero result from NewSection means no section was opened; nothing is written
                // and false is returned.
                if (error == 0)
                {
                    // The keys are written in a fixed order that DeserializeAssignmentInfo reads
                    // back in the same order, so add or move keys in both places together.
                    serializer.WriteData(DS_SERIALIZE_VALUES_ALIASNAME, assignmentFacade.AliasName != null ? assignmentFacade.AliasName : "");
                    serializer.WriteData(DS_SERIALIZE_VALUES_BOARDNAME, assignmentFacade.BoardName != null ? assignmentFacade.BoardName : "");
                    serializer.WriteData(DS_SERIALIZE_VALUES_CONNECTIONTYPE, assignmentFacade.ConnectionType);
                    serializer.WriteData(DS_SERIALIZE_VALUES_MACADDRESS, assignmentFacade.MACAddress != null ? assignmentFacade.MACAddress : "");
                    serializer.WriteData(DS_SERIALIZE_VALUES_MODE, assignmentFacade.Mode);
                    serializer.WriteData(DS_SERIALIZE_VALUES_NETCLIENT, assignmentFacade.NetClient != null ? assignmentFacade.NetClient : "");
                    serializer.WriteData(DS_SERIALIZE_VALUES_PLATFORMTYPE, assignmentFacade.PlatformType);
                    serializer.WriteData(DS_SERIALIZE_VALUES_PORTADDRESS, assignmentFacade.PortAddress);
                    serializer.WriteData(DS_SERIALIZE_VALUES_PROCESSORNAME, assignmentFacade.ProcessorName != null ? assignmentFacade.ProcessorName : "");
                    serializer.WriteData(DS_SERIALIZE_VALUES_SERIALNUMBER, assignmentFacade.SerialNumber != null ? assignmentFacade.SerialNumber : "");
                    serializer.WriteData(DS_SERIALIZE_VALUES_TOPOLOGYCHECK, assignmentFacade.TopologyCheck);

                    // Children
                    foreach (IAssignmentInfo child in assignmentFacade.Children)
                    {
                        // Each child opens its own section inside the parent's, so the section
                        // nesting in the stream mirrors the Children tree.
                        SerializeAssignmentInfo(child, stream);   // recursive call
                    }

                    /* Close the section. */
                    serializer.CloseSection();

                    /* Object has been successfully serialized if we reach this point. */
                    hasWritten = true;
                }
            }

            return hasWritten;
        }

        /// <summary>
        /// Deserialization.
        /// </summary>
        /// <param name="stream">stream</param>
        /// <returns>true on success, false on failure</returns>
        public bool Deserialize(object stream)
        {
            // Returns false without touching the data when stream is not an IDSSerializeExt.
            IDSSerializeExt serializer = stream as IDSSerializeExt;
            if (serializer == null)
            {
                return false;
            }

            // deserialize
            this.DeserializeAssignmentInfo(this.AssignmentInfo, serializer);

            // notify changes
            this.OnPropertyChanged();

            // The result of DeserializeAssignmentInfo is not examined, so true is returned even
            // when no matching section was found. Values absent from the stream keep what they
            // had, since data is written into the existing instance.
            return true;
        }

        /// <summary>
        /// Opens the next section and fills assignmentInfo only when that section is named
        /// "AssignmentInfo"; returns true once it was read and closed, false otherwise. That false
        /// result also ends the child loop below, so children are read until the next section is
        /// missing or has another name.
        /// </summary>
        private bool DeserializeAssignmentInfo(IAssignmentInfo assignmentInfo, object stream)
        {
            bool hasRead = false;
            IDSSerializeExt deSerializer = stream as IDSSerializeExt;
            string section = null;

            // OpenSection fills section with the name of the section it opened; a nonzero result
            // means there was none, which is how the end of a child list is detected.
            bool haveSection = deSerializer != null ? (deSerializer.OpenSection(ref section) == 0) : false;

            if (deSerializer != null && assignmentInfo != null)
            {
                if (haveSection && section.Equals(AssignmentFacade.DS_SERIALIZE_ASSIGNMENT_INFO))
                {
                    string key = AssignmentFacade.DS_SERIALIZE_VALUES_ALIASNAME;
                    object value;
                    int result = 0;
                    // A null value leaves the field unchanged, so keys missing from the stream
                    // keep the current values. Keys are read in the order Serialize writes them.
                    deSerializer.ReadData(ref key, out value);
                    if (value != null)
                    {
                        assignmentInfo.AliasName = value.ToString();
                    }

                    key = AssignmentFacade.DS_SERIALIZE_VALUES_BOARDNAME;
                    value = null;
                    deSerializer.ReadData(ref key, out value);
                    if (value != null)
                    {
                        assignmentInfo.BoardName = value.ToString();
                    }

                    key = AssignmentFacade.DS_SERIALIZE_VALUES_CONNECTIONTYPE;
                    value = null;
                    deSerializer.ReadData(ref key, out value);
                    if (value != null)
                    {
                        // Numeric values are expected as strings: the cast to String assumes
                        // ReadData returns strings, and text that does not parse leaves the field
                        // unchanged. A parsed number such as "2" is cast to the enum as is.
                        hasRead = Int32.TryParse((String)value, out result);

                        if (hasRead)
                        {
                            assignmentInfo.ConnectionType = (InterfaceConnectionType)result;
                        }
                    }

                    key = AssignmentFacade.DS_SERIALIZE_VALUES_MACADDRESS;
                    value = null;
                    deSerializer.ReadData(ref key, out value);
                    if (value != null)
                    {
                        assignmentInfo.MACAddress = value.ToString();
                    }

                    key = AssignmentFacade.DS_SERIALIZE_VALUES_MODE;
                    value = null;
                    deSerializer.ReadData(ref key, out value);
                    if (value != null)
                    {
                        hasRead = Int32.TryParse((String)value, out result);

                        if (hasRead)
                        {
                            assignmentInfo.Mode = (AssignmentMode)result;
                        }
                    }

                    key = AssignmentFacade.DS_SERIALIZE_VALUES_NETCLIENT;
                    value = null;
                    deSerializer.ReadData(ref key, out value);
                    if (value != null)
                    {
                        assignmentInfo.NetClient = value.ToString();
                    }

                    key = AssignmentFacade.DS_SERIALIZE_VALUES_PLATFORMTYPE;
                    value = null;
                    deSerializer.ReadData(ref key, out value);
                    if (value != null)
                    {
                        hasRead = Int32.TryParse((String)value, out result);

                        if (hasRead)
                        {
                            assignmentInfo.PlatformType = (PlatformType)result;
                        }
                    }

                    key = AssignmentFacade.DS_SERIALIZE_VALUES_PORTADDRESS;
                    value = null;
                    deSerializer.ReadData(ref key, out value);
                    if (value != null)
                    {
                        hasRead = Int32.TryParse((String)value, out result);

                        if (hasRead)
                        {
                            // PortAddress takes the parsed integer directly.
                            assignmentInfo.PortAddress = result;
                        }
                    }

                    key = AssignmentFacade.DS_SERIALIZE_VALUES_PROCESSORNAME;
                    value = null;
                    deSerializer.ReadData(ref key, out value);
                    if (value != null)
                    {
                        assignmentInfo.ProcessorName = value.ToString();
                    }

                    key = AssignmentFacade.DS_SERIALIZE_VALUES_SERIALNUMBER;
                    value = null;
                    deSerializer.ReadData(ref key, out value);
                    if (value != null)
                    {
                        assignmentInfo.SerialNumber = value.ToString();
                    }

                    key = AssignmentFacade.DS_SERIALIZE_VALUES_TOPOLOGYCHECK;
                    value = null;
                    deSerializer.ReadData(ref key, out value);
                    if (value != null)
                    {
                        // Any nonzero number means true: "1" or "5" set TopologyCheck and "0"
                        // clears it. hasRead serves as a parse flag up to here and is set to true
                        // once the section is complete.
                        hasRead = Int32.TryParse((String)value, out result);

                        if (hasRead)
                        {
                            assignmentInfo.TopologyCheck = result != 0;
                        }
                    }

                    // Children
                    while(true)
                    {
                        // Each pass builds a fresh AssignmentInfo and lets the recursive call try
                        // the next section; the loop stops at the first call that returns false,
                        // and each child read before that is appended to this info.
                        AssignmentInfo child = new AssignmentInfo();
                        if (!DeserializeAssignmentInfo(child, stream))
                        {
                            break;
                        }
                        assignmentInfo.Add(child);  // Add
                    }

                    /* Close the section. */
                    deSerializer.CloseSection();

                    /* Object has been successfully loaded if we reach this point. */
                    hasRead = true;
                }
            }

            // True exactly when a matching section was read, with its children, and closed.
            return hasRead;
        }

        #endregion

        #region IWizardPane Members

        /// <summary>
        /// Raised from OnPropertyChanged after each change, together with PropertyChanged.
        /// </summary>
        public event System.EventHandler PaneConfigurationChanged;

        /// <summary>
        /// Getting whether the configuring is completed.
        /// </summary>
        [Browsable(false)]
        public bool PaneConfigurationComplete
        {
            get
            {
                // Mirrors IsSwitchToNextPageAllowed, so the base pane reports complete and derived
                // classes change both by overriding CheckAssignmentInfos.
                return IsSwitchToNextPageAllowed;
            }
        }

        #endregion

        #region UniversalPropertyComparer

        /// <summary>
        /// Equality by reflection over the public properties of T, used by WizardFinished to
        /// compare an assignment info with its snapshot. Reference-typed values are compared by
        /// recursion, generic enumerables item by item, primitives and enums by Equals; other value
        /// types such as structs are not compared.
        /// </summary>
        public sealed class UniversalPropertyComparer<T> : IEqualityComparer<T>
        {
            // The pairs of objects under comparison on this thread, from the outermost call inward.
            [ThreadStatic]
            private static List<Tuple<object, object>> pairsInComparison;

            /// <summary>
            /// Non-null values must first have equal ToString results, which ends the comparison
            /// early when they differ.
            /// </summary>
            public bool Equals(T x, T y)
            {
                if (x != null && y != null)
                {
                    if (!x.ToString().Equals(y.ToString()))
                    {
                        return false;
                    }
                    // A pair already under comparison further up counts as equal here, so
                    // objects that refer back to each other end the recursion.
                    if (pairsInComparison == null)
                    {
                        // The field has no initializer, so each thread creates its list on first
                        // use. Each closed type T has its own static list, so a pair is found
                        // again only when it recurs at the same T.
                        pairsInComparison = new List<Tuple<object, object>>();
                    }
                    if (pairsInComparison.Exists(pair => ReferenceEquals(pair.Item1, x) && ReferenceEquals(pair.Item2, y)))
                    {
                        return true;
                    }
                    // The pair is pushed before the property walk and popped in finally, so nested
                    // calls unwind in reverse order and RemoveAt of the last entry removes this
                    // call's pair, even when a property getter throws.
                    pairsInComparison.Add(Tuple.Create<object, object>(x, y));
                    try
                    {
                        Type myType = typeof(T);
                        // typeof(T) is the type argument, not the runtime type of x, so with T =
                        // IAssignmentInfo only the properties Type.GetProperties reports for that
                        // interface are visited, not extra members of the concrete class.
                        PropertyInfo[] infos = myType.GetProperties();
                        foreach (PropertyInfo info in infos)
                        {
                            // Indexers have index parameters and are skipped, for example a
                            // string's Chars.
                            if (info.GetIndexParameters().GetLength(0) == 0)
                            {
                                // A property that is null on both sides counts as equal; null on x
                                // with a value on y is a difference.
                                if (info.GetValue(x, null) != null || info.GetValue(y, null) != null)
                                {
                                    if (info.GetValue(x, null) == null)
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        Type propertyType = info.PropertyType;

                                        // Generic property types whose value is not enumerable are
                                        // skipped. Enumerable items are paired in order; y running
                                        // out first or having items left over both mean not equal,
                                        // so lists of 3 and 4 items differ.
                                        if (propertyType.IsGenericType)
                                        {
                                            if (!(info.GetValue(x, null) is System.Collections.IEnumerable))
                                            {
                                                continue;
                                            }
                                            System.Collections.IEnumerable itemsX = info.GetValue(x, null) as System.Collections.IEnumerable;
                                            System.Collections.IEnumerable itemsY = info.GetValue(y, null) as System.Collections.IEnumerable;
                                            System.Collections.IEnumerator iterator = itemsY.GetEnumerator();
                                            iterator.Reset();
                                            foreach (object itemX in itemsX)
                                            {
                                                if (!iterator.MoveNext())
                                                {
                                                    return false;
                                                }
                                                // Each item pair is compared by a comparer built for
                                                // the runtime type of the x item and invoked through
                                                // reflection, so that item's own public properties
                                                // are walked.
                                                Type genericCompType = itemX.GetType();
                                                Type genericType = typeof(UniversalPropertyComparer<>).MakeGenericType(genericCompType);
                                                Object genericInstance = Activator.CreateInstance(genericType);
                                                Type[] genericParameterTypes = new Type[2] { genericCompType, genericCompType };
                                                MethodInfo compareTo = genericType.GetMethod("Equals", genericParameterTypes);
                                                object[] genericParameter = new object[2] { itemX, iterator.Current };
                                                if (!(Boolean)compareTo.Invoke(genericInstance, genericParameter))
                                                {
                                                    return false;
                                                }
                                            }

                                            if (iterator.MoveNext())
                                            {
                                                return false;
                                            }
                                            continue;
                                        }
                                        // Reference-typed values are compared by recursion over their
                                        // own properties.
                                        if (info.GetValue(x, null).GetType().IsClass || info.GetValue(x, null).GetType().IsInterface)
                                        {
                                            // The nested comparer is built for the runtime type of
                                            // x's value; when y's value is null, the nested call
                                            // returns false.
                                            Type genericType = typeof(UniversalPropertyComparer<>).MakeGenericType(info.GetValue(x, null).GetType());
                                            Object genericInstance = Activator.CreateInstance(genericType);
                                            Type[] genericParameterTypes = new Type[2] { info.GetValue(x, null).GetType(), info.GetValue(x, null).GetType() }; 
                                            MethodInfo compareTo = genericType.GetMethod("Equals", genericParameterTypes);
                                            object[] genericParameter = new object[2] { info.GetValue(x, null), info.GetValue(y, null) };
                                            if (!(Boolean)compareTo.Invoke(genericInstance, genericParameter))
                                            {
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            // Primitives and enums compare with Equals on the
                                            // boxed values, so 5 and 5 match while 5 and 6 return
                                            // false; other value types fall through with no
                                            // comparison.
                                            if ((info.GetValue(x, null).GetType().IsPrimitive || info.GetValue(x, null).GetType().IsEnum) &&
                                                !info.GetValue(x, null).Equals(info.GetValue(y, null)))
                                            {
                                                return false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Every property either matched or was skipped by the rules above.
                        return true;
                    }
                    finally
                    {
                        pairsInComparison.RemoveAt(pairsInComparison.Count - 1);
                    }
                }
                // Reached when x or y is null, including when both are, which counts as not equal.
                return false;
            }

            public int GetHashCode(T obj)
            {
                return obj.GetHashCode();
            }
        }

        #endregion
    }

}
