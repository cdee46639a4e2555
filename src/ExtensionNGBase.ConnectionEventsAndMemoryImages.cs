/*
 * Connects an extension platform to the connection, real-time-application and multi-connection
 * events of its assigned platform object, and passes calibration-memory operations on to the
 * underlying devices. The plug, unplug and reboot handlers route notices into ReconnectConcept.
 * PlatformType decides whether the single-connection plug and unplug handlers or the
 * multiple-connection handler acts on a plug change. Each calibration method branches on
 * IsSingleSystem: it either calls SubstituteSingle when that has a LegacyVariableDescription, or
 * loops over MemberCollection and calls each member that implements the needed interface and has a
 * VariableDescription. Device error codes go to HandleStack; StartCalibration sets StatePlatform
 * to 6 on success, and CleanUpCalibrationMeasurement resets it to 0.
 */
using System;
using System.ComponentModel;
using System.Linq;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.Wizard;
using torneTec.ControlDesk.Devices.NavigatorItem;
using torneTec.ControlDesk.Devices.Raster;
using torneTec.ControlDesk.Devices.VariableDescription;
using torneTec.DAQServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.LegacyRasterService;
using torneTec.PlatformAdapterObjects.Interfaces;
using torneTec.PlatformAdapterObjects.ProgressHelper;
using torneTec.PlatformAdapterObjects.ReconnectConcepts;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformManagement.PlatformObjects;


namespace torneTec.PlatformAdapterObjects {
    public abstract partial class ExtensionNGBase : torneTec.PlatformObjects.ControlDeskPlatform.ControlDeskPlatform, IWizardCaptionStringProvider, INotifyPropertyChanged {

        /// <summary>
        /// Teardown runs in a fixed order: the facade is told the device is no longer plugged, a
        /// measurement is stopped only when this instance also implements IPlatformMeasurement,
        /// online calibration is stopped only when the feature manager supplies an
        /// IOnlineCalibrationProvider, and StatePlatform is reset to 0 last.
        /// </summary>
        internal void CleanUpCalibrationMeasurement()
        {
            ExperimentFacadeInternal.DeviceIsPlugged(false);
            if (this as IPlatformMeasurement != null)
            {
                ((IPlatformMeasurement)this).StopMeasurement(string.Empty);
            }

            // GetFeature may return null or an object of another type; the as-cast turns both into
            // null, and then no provider is stopped.
            IOnlineCalibrationProvider calibrationProvider = FeatureManager.GetFeature("OnlineCalibrationProvider") as IOnlineCalibrationProvider;
            if (calibrationProvider != null) {
                calibrationProvider.StopOnlineCalibration(this);
            }
            StatePlatform = 0;
        }


        /// <summary>
        /// Publishes the assigned platform's location as the facade property IPAddress. Nothing
        /// happens when no platform is assigned or when the location is not a string. IsProperty
        /// returning 1 means the property exists and is overwritten; otherwise it is created, so
        /// repeated calls keep a single IPAddress property.
        /// </summary>
        private void AddConnectionProperties() {
            if (AssignedPlatformInternal != null) {
                string ipAddress = GetPlatformInformation(PlatformInformation.PfmInfoLocation) as string;
                if (ipAddress != null) {
                    if (ExperimentFacade.IsProperty("IPAddress") == 1) {
                        this.ExperimentFacade.SetProperty("IPAddress", ipAddress);
                    }
                    else {
                        this.ExperimentFacade.AddProperty("IPAddress", ipAddress);
                    }
                }
            }
        }

        /// <summary>
        /// Clears IPAddress to an empty string rather than deleting it; if the property does not
        /// exist yet it is created empty, so the property exists afterwards in either case.
        /// </summary>
        private void RemoveConnectionProperties() {
            if (this.ExperimentFacade.IsProperty("IPAddress") == 1) {
                this.ExperimentFacade.SetProperty("IPAddress", string.Empty);
            }
            else {
                this.ExperimentFacade.AddProperty("IPAddress", string.Empty);
            }
        }

        /// <summary>
        /// Subscribes this object's handlers to each event source the platform object offers; each
        /// event interface is probed with an as-cast, so a platform that implements only some of
        /// them gets only those subscriptions. UnregisterPlatformNGEvents must remove the same set,
        /// and calling this twice without unregistering subscribes each handler twice, so each
        /// notice would then be handled twice.
        /// </summary>
        protected virtual void RegisterPlatformNGEvents(IPlatformObject iPlatformObject) {
            if (iPlatformObject != null) {
                IConnectionEvents2 connectEvents = iPlatformObject as IConnectionEvents2;

                if (connectEvents != null) {
                    connectEvents.PlatformUnplugged += new EventHandler<EventArgs>(connectEvents_PlatformUnplugged);
                    connectEvents.PlatformPlugged += new EventHandler<EventArgs>(connectEvents_PlatformPlugged);
                    connectEvents.PlatformRebooted += new EventHandler<EventArgs>(connectEvents_PlatformRebooted);
                }

                (iPlatformObject as BasePlatformNGBase).Disposing += new EventHandler<EventArgs>(connectEvents_PlatformDisposing);

                IRTPEvents rtpEvents = iPlatformObject as IRTPEvents;
                if (rtpEvents != null) {
                    rtpEvents.RealTimeApplicationLoaded += new EventHandler<RTPEventArgs>(rtpEvents_RealTimeApplicationLoaded);
                    rtpEvents.RealTimeApplicationStarted += new EventHandler<RTPEventArgs>(rtpEvents_RealTimeApplicationStarted);
                    rtpEvents.RealTimeApplicationStopped += new EventHandler<RTPEventArgs>(rtpEvents_RealTimeApplicationStopped);
                    rtpEvents.RealTimeApplicationUnloaded += new EventHandler<RTPEventArgs>(rtpEvents_RealTimeApplicationUnloaded);
                    rtpEvents.RealTimeApplicationTerminated += new EventHandler<RTPEventArgs>(rtpEvents_RealTimeApplicationTerminated);
                    rtpEvents.RealTimeApplicationUnloadAttemptUpcoming += new EventHandler<RTPEventArgs>(rtpEvents_RealTimeApplicationUnloadAttemptUpcoming);
                }

                // Platforms with several connections report plug changes per member through
                // PlugStatesChanged rather than through the single plug and unplug events.
                IMultipleConnectionEvents multipleConnectionEvents = iPlatformObject as IMultipleConnectionEvents;
                if (multipleConnectionEvents != null) {
                    multipleConnectionEvents.PlugStatesChanged += new EventHandler<MultipleConnectionEventArgs>(multipleConnectionEvents_PlugStatesChanged);
                }
            }
        }

        /// <summary>
        /// Acts only for MicroAutoBoxII, SCALEXIO and MicroAutoBox, the same three types that the
        /// single-connection plug and unplug handlers skip. Any unplugged member wins: with one
        /// unplugged and two plugged members ReconnectConcept.Unplugged runs, and Plugged runs only
        /// when no member is unplugged and at least one is plugged. When both lists are empty
        /// nothing is called.
        /// </summary>
        private void multipleConnectionEvents_PlugStatesChanged(object sender, MultipleConnectionEventArgs e) {
            if ((PlatformType == PfmPlatformType.PlatformTypeMicroAutoBoxII) || (PlatformType == PfmPlatformType.PlatformTypeSCALEXIO) || (PlatformType == PfmPlatformType.PlatformTypeMicroAutoBox)) {
                if (e.UnpluggedMembers.Count() != 0) {
                    ReconnectConcept.Unplugged();
                }
                else if ((e.UnpluggedMembers.Count() == 0) && (e.PluggedMembers.Count() != 0)) {
                    // The reboot flag is passed as true here, whereas the single-connection path
                    // takes it from ConnectionEventArgs.
                    ReconnectConcept.Plugged(true);
                }
            }
        }

        /// <summary>
        /// Mirrors RegisterPlatformNGEvents. Removing with a freshly created delegate works because
        /// delegates compare equal when they wrap the same method on the same target; each removal
        /// drops one matching subscription, and removing one that was never added has no effect.
        /// </summary>
        protected virtual void UnregisterPlatformNGEvents(IPlatformObject iPlatformObject) {
            if (iPlatformObject != null) {
                IConnectionEvents2 connectEvents = iPlatformObject as IConnectionEvents2;
                if (connectEvents != null) {
                    connectEvents.PlatformUnplugged -= new EventHandler<EventArgs>(this.connectEvents_PlatformUnplugged);
                    connectEvents.PlatformPlugged -= new EventHandler<EventArgs>(this.connectEvents_PlatformPlugged);
                    connectEvents.PlatformRebooted -= new EventHandler<EventArgs>(this.connectEvents_PlatformRebooted);
                }

                (iPlatformObject as BasePlatformNGBase).Disposing -= new EventHandler<EventArgs>(connectEvents_PlatformDisposing);

                IRTPEvents rtpEvents = iPlatformObject as IRTPEvents;
                if (rtpEvents != null) {
                    rtpEvents.RealTimeApplicationLoaded -= new EventHandler<RTPEventArgs>(rtpEvents_RealTimeApplicationLoaded);
                    rtpEvents.RealTimeApplicationStarted -= new EventHandler<RTPEventArgs>(rtpEvents_RealTimeApplicationStarted);
                    rtpEvents.RealTimeApplicationStopped -= new EventHandler<RTPEventArgs>(rtpEvents_RealTimeApplicationStopped);
                    rtpEvents.RealTimeApplicationUnloaded -= new EventHandler<RTPEventArgs>(rtpEvents_RealTimeApplicationUnloaded);
                    rtpEvents.RealTimeApplicationTerminated -= new EventHandler<RTPEventArgs>(rtpEvents_RealTimeApplicationTerminated);
                    rtpEvents.RealTimeApplicationUnloadAttemptUpcoming -= new EventHandler<RTPEventArgs>(rtpEvents_RealTimeApplicationUnloadAttemptUpcoming);
                }

                IMultipleConnectionEvents multipleConnectionEvents = iPlatformObject as IMultipleConnectionEvents;
                if (multipleConnectionEvents != null) {
                    multipleConnectionEvents.PlugStatesChanged -= new EventHandler<MultipleConnectionEventArgs>(multipleConnectionEvents_PlugStatesChanged);
                }
            }
        }

        /// <summary>
        /// A disposing platform object is treated as an unplug followed by unassignment: the unplug
        /// handling runs first, then the assigned platform is cleared.
        /// </summary>
        private void connectEvents_PlatformDisposing(object sender, EventArgs e) {
            OnPlatformUnplugged();
            SetAssignedPlatform(null);
        }

        #region BasePlatform event implementation

        /// <summary>
        /// Handles the unplug notice only for types outside the MicroAutoBoxII, SCALEXIO and
        /// MicroAutoBox group, which go through multipleConnectionEvents_PlugStatesChanged instead;
        /// adding a type to one of these conditions without the matching change in the other would
        /// let both handlers, or neither, act for it.
        /// </summary>
        protected virtual void connectEvents_PlatformUnplugged(object sender, EventArgs e) {
            if ((PlatformType != PfmPlatformType.PlatformTypeMicroAutoBoxII) && (PlatformType != PfmPlatformType.PlatformTypeSCALEXIO) && (PlatformType != PfmPlatformType.PlatformTypeMicroAutoBox)) {
                ReconnectConcept.Unplugged();
            }
        }

        protected virtual void connectEvents_PlatformPlugged(object sender, EventArgs e) {
            if ((PlatformType != PfmPlatformType.PlatformTypeMicroAutoBoxII) && (PlatformType != PfmPlatformType.PlatformTypeSCALEXIO) && (PlatformType != PfmPlatformType.PlatformTypeMicroAutoBox)) {
                // Only ConnectionEventArgs carries RebootDetected; for plain EventArgs the as-cast
                // yields null and Plugged receives false.
                var eventArgs = e as ConnectionEventArgs;
                ReconnectConcept.Plugged(eventArgs != null && eventArgs.RebootDetected);
            }
        }

        /// <summary>
        /// Reboot notices are forwarded for every platform type, with no PlatformType filter.
        /// </summary>
        private void connectEvents_PlatformRebooted(object sender, EventArgs e) {
            ReconnectConcept.Rebooted();
        }

        #endregion

        #region IExtensionInformation Members

        public event EventHandler<EventArgs> AssignmentChanged;

        #endregion

        #region ICalibrationProperties Members

        /// <summary>
        /// Gate read by StartCalibration and PredefinedOnlineTransition: when false,
        /// StartCalibration reports a failed start and resets StatePlatform to 0, and
        /// PredefinedOnlineTransition sends no command. Browsable(false) hides it from property
        /// grids.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsStartOnlineCalibrationAllowed { get; set; }

        #endregion

        #region IPlatformCalibration Members

        /// <summary>
        /// Adds a new image of the given type and takes origImage as source image (if not -1) or to remain at memory (when origImage is -1). Use values
        /// from MemoryImageType enumeration to specify the type and values of GetMemoryImageId method to specify imageID.
        /// </summary>
        /// <param name="imageType">image type </param>
        /// <param name="sourceImage">especified images ID</param>
        /// <param name="imageId">created images ID</param>
        public bool AddMemoryImage(Int32 imageType, Int32 sourceImage, out int imageId) {
            // result becomes true if at least one targeted device returns error code 0. In the
            // member loop imageId is overwritten by each call, so the caller receives the ID from
            // the last qualifying member: with members returning IDs 3 and 5, the method reports
            // 5.
            bool result = false;
            imageId = -1;
            if (IsSingleSystem) {
                // The single-system path needs SubstituteSingle to implement IDeviceCalibration2
                // and to have a LegacyVariableDescription; otherwise no device is called and the
                // method returns false with imageId -1.
                IDeviceCalibration2 member = this.SubstituteSingle as IDeviceCalibration2;
                if ((member != null) && (this.SubstituteSingle != null) && (SubstituteSingle.LegacyVariableDescription != null)) {
                    int error = member.AddMemoryImage((MemoryImageType)imageType, sourceImage, out imageId);
                    if (error == 0) {
                        result = true;
                    }
                    // HandleStack receives every error code from each device call, including 0.
                    this.HandleStack(error);
                }
            }
            else {
                for (int i = 0; i < MemberCollection.Count; i++) {
                    IDeviceCalibration2 member = MemberCollection[i] as IDeviceCalibration2;
                    _Device device = MemberCollection[i] as _Device;
                    // Members are skipped unless they implement IDeviceCalibration2, are _Device
                    // objects and have a VariableDescription; most loops below use the same filter
                    // with the interface their operation needs.
                    if ((member != null) && (device != null) && (device.VariableDescription != null)) {
                        int error = member.AddMemoryImage((MemoryImageType)imageType, sourceImage, out imageId);
                        if (error == 0) {
                            result = true;
                        }
                        this.HandleStack(error);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Downloads all online calibration memories to the RTP platform.
        /// </summary>
        public void Download() {
            // Download returns nothing, so a failing device is reported only through HandleStack,
            // and the loop keeps downloading to the remaining members after a failure.
            if (this.IsSingleSystem) {
                IDeviceCalibration4 member = this.SubstituteSingle as IDeviceCalibration4;
                if ((member != null) && (this.SubstituteSingle != null) && (SubstituteSingle.LegacyVariableDescription != null)) {
                    int error = member.Download();
                    this.HandleStack(error);
                }
            }
            else {
                for (int i = 0; i < MemberCollection.Count; i++) {
                    IDeviceCalibration4 member = MemberCollection[i] as IDeviceCalibration4;
                    _Device device = MemberCollection[i] as _Device;
                    if ((member != null) && (device != null) && (device.VariableDescription != null)) {
                        int error = member.Download();
                        this.HandleStack(error);
                    }
                }
            }
        }

        /// <summary>
        /// Calls platform's current online calibration command with the specified parameters.
        /// </summary>
        /// <param name="cmdID">platform command ID</param>
        /// <param name="pageType">specifies TrcPage type</param>
        public void ExecuteCalibrationMemoryCmd(Int32 cmdID, Int32 pageType) {
            // cmd and pagetype box the arguments once and are passed by ref to each device in
            // turn, so if a device assigns a new value to one of them, the next member receives
            // that value instead of the caller's argument. setReinitialization and pageID start as
            // null.
            object cmd = null;
            object pagetype = null;
            object setReinitialization = null;
            object pageID = null;
            cmd = cmdID;
            pagetype = pageType;

            if (this.IsSingleSystem) {


                _Device member = this.SubstituteSingle;
                if ((member != null) && (this.SubstituteSingle != null) && (SubstituteSingle.LegacyVariableDescription != null) && (member != null)) {

                    int error = member.ExecuteCommand(144, ref cmd, ref pagetype, ref setReinitialization, ref pageID);
                    this.HandleStack(error);
                }
            }
            else {
                for (int i = 0; i < MemberCollection.Count; i++) {
                    _Device member = MemberCollection[i] as _Device;
                    if ((member != null) && (member.VariableDescription != null) && (member != null)) {
                        int error = member.ExecuteCommand(144, ref cmd, ref pagetype, ref setReinitialization, ref pageID);
                        this.HandleStack(error);
                    }
                }
            }
        }

        /// <summary>
        /// Exports calibration memory to host file.
        /// </summary>
        /// <param name="lImageId">calibration memory ID</param>
        /// <param name="bstrPathName">export file specification with path</param>
        /// <param name="hefifoFileFormat">HEX file format</param>
        public void ExportMemoryImage(Int32 lImageId, string bstrPathName, HexFileFormats hefifoFileFormat) {
            // Each qualifying member is given the same path and file format.
            if (this.IsSingleSystem) {
                IDeviceCalibration member = this.SubstituteSingle;
                if ((member != null) && (this.SubstituteSingle != null) && (SubstituteSingle.LegacyVariableDescription != null)) {
                    int error = member.ExportMemoryImage(lImageId, bstrPathName, hefifoFileFormat);
                    this.HandleStack(error);
                }
            }
            else {
                for (int i = 0; i < MemberCollection.Count; i++) {
                    IDeviceCalibration member = MemberCollection[i] as IDeviceCalibration;
                    _Device device = MemberCollection[i] as _Device;
                    if ((member != null) && (device != null) && (device.VariableDescription != null)) {
                        int error = member.ExportMemoryImage(lImageId, bstrPathName, hefifoFileFormat);
                        this.HandleStack(error);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the ID of active calibration memory on a platform or host.
        /// </summary>
        /// <remarks>In case of calibration memory is not active the returned value for imageID is -1.
        ///
        /// <para>Returns an ID value for calibration memory</para></remarks>
        public int GetActiveMemoryImage() {
            // Starts at -1, which is returned unchanged when no device qualifies; with several
            // members the ID written by the last qualifying member is returned.
            int imageId = -1;
            if (IsSingleSystem) {
                IDeviceCalibration member = this.SubstituteSingle;
                if ((member != null) && (this.SubstituteSingle != null) && (SubstituteSingle.LegacyVariableDescription != null)) {
                    int error = member.GetActiveMemoryImage(out imageId);
                    this.HandleStack(error);
                }
            }
            else {
                for (int i = 0; i < MemberCollection.Count; i++) {
                    IDeviceCalibration member = MemberCollection[i] as IDeviceCalibration;
                    _Device device = MemberCollection[i] as _Device;
                    if ((member != null) && (device != null) && (device.VariableDescription != null)) {
                        int error = member.GetActiveMemoryImage(out imageId);
                        this.HandleStack(error);
                    }
                }
            }
            return imageId;
        }

        /// <summary>
        /// Gets requested attribute for calibration memory.
        /// </summary>
        /// <param name="lImageId">calibration memory ID</param>
        /// <param name="lAttribute">attribute</param>
        public object GetMemoryImageAttribute(Int32 lImageId, Int32 lAttribute) {
            // Stays null when no device qualifies; otherwise holds the attribute value written by
            // the last qualifying member.
            object format = null;
            if (IsSingleSystem) {
                IDeviceCalibration2 member = this.SubstituteSingle;
                if ((member != null) && (this.SubstituteSingle != null) && (SubstituteSingle.LegacyVariableDescription != null)) {
                    Int32 error = member.GetMemoryImageAttribute(lImageId, lAttribute, out format);
                    this.HandleStack(error);
                }
            }
            else {
                for (int i = 0; i < MemberCollection.Count; i++) {
                    IDeviceCalibration2 member = MemberCollection[i] as IDeviceCalibration2;
                    _Device device = MemberCollection[i] as _Device;
                    if ((member != null) && (device != null) && (device.VariableDescription != null)) {
                        Int32 error = member.GetMemoryImageAttribute(lImageId, lAttribute, out format);
                        this.HandleStack(error);
                    }
                }
            }
            return format;
        }

        /// <summary>
        /// Returns the ID of a calibration memory for a particular type.
        /// </summary>
        /// <remarks>If the specified image type does not exist, a new image is created and added automatically to the platform memory list. If this method
        /// is called with MIT_NONE as imageType, currently active image will be returned</remarks>
        /// <param name="lImageType"> Calibration memory type. Use one of the following values from MemoryImageType enumeration:<br />
        /// MIT_NONE = 0, <br />
        /// MIT_ORIG = 1, <br />
        /// MIT_TMP = 2, <br />
        /// MIT_LOAD = 4, <br />
        /// MIT_CHANGED = 8, <br />
        /// MIT_ROMRUN = 16, <br />
        /// MIT_RAMRUN = 32, <br />
        /// MIT_RUN = 48, <br />
        /// MIT_NEW = 64,<br />
        /// MIT_MRUM = 128, <br />
        /// MIT_MANUAL = 256, <br />
        /// MIT_MRU = 640, <br />
        /// MIT_MRUE = 768, <br />
        /// MIT_ALL = 1023 <br />
        /// </param>
        /// <returns>Id of calibration memory</returns>
        public int GetMemoryImageId(Int32 lImageType) {
            // Same aggregation as GetActiveMemoryImage: -1 when no device qualifies, otherwise the
            // ID from the last qualifying member, even if an earlier member reported a different
            // ID for the same image type.
            int imageId = -1;
            if (IsSingleSystem) {
                IDeviceCalibration member = this.SubstituteSingle;
                if ((member != null) && (this.SubstituteSingle != null) && (SubstituteSingle.LegacyVariableDescription != null)) {
                    int error = member.GetMemoryImageId(lImageType, out imageId);
                    this.HandleStack(error);
                }
            }
            else {
                for (int i = 0; i < MemberCollection.Count; i++) {
                    IDeviceCalibration member = MemberCollection[i] as IDeviceCalibration;
                    _Device device = MemberCollection[i] as _Device;
                    if ((member != null) && (device != null) && (device.VariableDescription != null)) {
                        int error = member.GetMemoryImageId(lImageType, out imageId);
                        this.HandleStack(error);
                    }
                }
            }
            return imageId;
        }

        /// <summary>
        /// Loads a calibration memory from host file with specific format. If a memory image with given id does not exist a new one is created and added to the
        /// memory list of the platform.
        /// </summary>
        /// <param name="lImageId">assign a value from GetMemoryImageId method</param>
        /// <param name="bstrPathName">string calibration file specification with path</param>
        /// <param name="hefifoFormat">file format. Use values from HexFileFormats enumeration</param>
        /// <returns>true if succeeded; otherwise false.</returns>
        public bool LoadMemoryImage(Int32 lImageId, string bstrPathName, HexFileFormats hefifoFormat) {
            // True when at least one device loads the file with error code 0; with two members
            // where the first fails and the second succeeds the result is still true, and the
            // first failure is still passed to HandleStack.
            bool result = false;
            if (this.IsSingleSystem) {
                IDeviceCalibration2 member = this.SubstituteSingle;
                if ((member != null) && (this.SubstituteSingle != null) && (SubstituteSingle.LegacyVariableDescription != null)) {
                    int error = member.LoadMemoryImage(lImageId, bstrPathName, hefifoFormat);
                    if (error == 0) {
                        result = true;
                    }
                    this.HandleStack(error);
                }
            }
            else {
                for (int i = 0; i < MemberCollection.Count; i++) {
                    IDeviceCalibration2 member = MemberCollection[i] as IDeviceCalibration2;
                    _Device device = MemberCollection[i] as _Device;
                    if ((member != null) && (device != null) && (device.VariableDescription != null)) {
                        int error = member.LoadMemoryImage(lImageId, bstrPathName, hefifoFormat);
                        if (error == 0) {
                            result = true;
                        }
                        this.HandleStack(error);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Triggers the Predefined Online Transition for this platform.
        /// </summary>
        public void PredefinedOnlineTransition() {
            // With an application that has no variable description, the method returns before any
            // progress scope is opened or any command sent.
            if(HasApplicationWithoutVariableDescription()) {
                return;
            }
            // The using block keeps the UpdateCalMemory progress activity open for the whole
            // transition and disposes the helper even when a device call throws.
            using (new ScopedProgressHelper(ProgressedSubActivities.UpdateCalMemory, this.ProgressHelper)) {
                if (IsStartOnlineCalibrationAllowed) {
                    object cmd = null;
                    object boi = null;
                    object boolReinit = null;
                    object gpin = null;

                    if (IsSingleSystem) {
                        if ((SubstituteSingle != null) && (SubstituteSingle.LegacyVariableDescription != null)) {
                            // Command 384 is sent with all four ref arguments null; unlike the
                            // calibration-memory methods, HandleStack is called only for non-zero
                            // errors.
                            int error = SubstituteSingle.ExecuteCommand(384, ref cmd, ref boi, ref boolReinit, ref gpin);
                            if (error != 0) {
                                this.HandleStack(error);
                            }
                        }
                    }
                    else {
                        // The four ref objects are shared across devices, so a value that one
                        // device writes back is what the next device's call receives.
                        foreach (_Device member in MemberCollection) {
                            if ((member != null) && (member.VariableDescription != null)) {
                                int error = member.ExecuteCommand(384, ref cmd, ref boi, ref boolReinit, ref gpin);
                                object state = null;
                                ((IDeviceState2)member).GetState((Int32)DeviceCalibrationStateID.DSDEVICE_STATE_CALIBRATION, out state);
                                // A member that reports READY sets the facade's calibration state
                                // to READY; its error is still handled, and the remaining members
                                // still receive command 384.
                                if ((int)state == (int)DeviceCalibrationStateValues.DSSTATE_DEVICE_CALIBRATION_READY) {
                                    ExperimentFacadeInternal.SetState((Int32)DeviceCalibrationStateID.DSDEVICE_STATE_CALIBRATION, DeviceCalibrationStateValues.DSSTATE_DEVICE_CALIBRATION_READY);
                                }
                                if (error != 0) {
                                    this.HandleStack(error);
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Removes a calibration memory with specific id from the memory list of a platform.
        /// </summary>
        /// <param name="lImageId">id of existing calibration image</param>
        public bool RemoveMemoryImage(Int32 lImageId) {
            // True if any qualifying device removes the image with error code 0; the same image ID
            // is removed from each qualifying member.
            bool result = false;
            if (this.IsSingleSystem) {
                IDeviceCalibration member = this.SubstituteSingle;
                if ((member != null) && (this.SubstituteSingle != null) && (SubstituteSingle.LegacyVariableDescription != null)) {
                    int error = member.RemoveMemoryImage(lImageId);
                    if (error == 0) {
                        result = true;
                    }
                    this.HandleStack(error);
                }
            }
            else {
                for (int i = 0; i < MemberCollection.Count; i++) {
                    IDeviceCalibration member = MemberCollection[i] as IDeviceCalibration;
                    _Device device = MemberCollection[i] as _Device;
                    if ((member != null) && (device != null) && (device.VariableDescription != null)) {
                        int error = member.RemoveMemoryImage(lImageId);
                        if (error == 0) {
                            result = true;
                        }
                        this.HandleStack(error);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Set calibration state on a platform or host. It can be used after Download, SetActiveMemoryImage or AddMemoryImage
        /// </summary>
        /// <param name="calibrationState">this should be either DSSTATE_DEVICE_CALIBRATION_READY or DSSTATE_DEVICE_CALIBRATION_UNLOCKED</param>
        public void SetCalibrationState(PlatformCalibrationState calibrationState) {
            // Without a variable description no device is called; the requested state is kept in
            // CalibrationStateFaker instead.
            if(HasApplicationWithoutVariableDescription()) {
                CalibrationStateFaker = calibrationState;
                return;
            }
            if (IsSingleSystem) {
                IDeviceState2 member = this.SubstituteSingle;
                if ((member != null) && (this.SubstituteSingle != null) && (SubstituteSingle.LegacyVariableDescription != null)) {
                    int error = 0;
                    // Locked maps to the LOCKED device state, and every other
                    // PlatformCalibrationState value maps to READY.
                    if(calibrationState == PlatformCalibrationState.Locked) {
                        error = member.SetState((Int32)DeviceCalibrationStateID.DSDEVICE_STATE_CALIBRATION, DeviceCalibrationStateValues.DSSTATE_DEVICE_CALIBRATION_LOCKED);
                    } else {
                        error = member.SetState((Int32)DeviceCalibrationStateID.DSDEVICE_STATE_CALIBRATION, DeviceCalibrationStateValues.DSSTATE_DEVICE_CALIBRATION_READY);
                    }
                    this.HandleStack(error);
                }
            }
            else {
                for (int i = 0; i < MemberCollection.Count; i++) {
                    IDeviceState2 member = MemberCollection[i] as IDeviceState2;
                    _Device device = MemberCollection[i] as _Device;
                    if ((member != null) && (device != null) && (device.VariableDescription != null)) {
                        int error = 0;
                        if(calibrationState == PlatformCalibrationState.Locked) {
                            error = member.SetState((Int32)DeviceCalibrationStateID.DSDEVICE_STATE_CALIBRATION, DeviceCalibrationStateValues.DSSTATE_DEVICE_CALIBRATION_LOCKED);
                        } else {
                            error = member.SetState((Int32)DeviceCalibrationStateID.DSDEVICE_STATE_CALIBRATION, DeviceCalibrationStateValues.DSSTATE_DEVICE_CALIBRATION_READY);
                        }
                        this.HandleStack(error);
                    }
                }
            }
        }

        #endregion

        #region IOnlineCalibrationProvider Members



        /// <summary>
        /// This method is called from OnlineCalibration object to request starting Online Calibration
        /// </summary>
        public virtual void StartCalibration() {
            // Both IsStartOnlineCalibrationAllowed and PlatformAllowed() must be true; otherwise
            // the else branch reports a failed start and resets the platform state to 0.
            // OnPlatformOnlineCalibrationStarting is called before any device is contacted.
            if (this.IsStartOnlineCalibrationAllowed && PlatformAllowed()) {
                this.OnPlatformOnlineCalibrationStarting();
                // Decides whether StatePlatform moves to 6; it stays 0 when no device is
                // activated, so the state still moves to 6 in that case.
                int resultCalibrationConcept = 0;
                if (IsSingleSystem) {
                    IDeviceCalibration4 member = this.SubstituteSingle as IDeviceCalibration4;
                    if ((member != null) && (this.SubstituteSingle != null) && (member != null) && (SubstituteSingle.LegacyVariableDescription != null)) {
                        // The resynchronisation setting is written to the device before
                        // ActivateCalibrationConcept is called.
                        this.SubstituteSingle.SetProperty("DeviceEnableResynchonisation", GeneralSettingsInternal.EnableResynchronizePlatformInternal);

                        int error = member.ActivateCalibrationConcept();
                        resultCalibrationConcept = error;
                        this.HandleStack(error);
                        // Only negative codes count as a failed start and trigger StopCalibration;
                        // a positive code goes to HandleStack without stopping, yet still keeps
                        // the state from moving to 6.
                        if (error < 0) {
                            this.OnPlatformOnlineCalibrationStartingFailed();
                            this.StopCalibration();
                        }
                    }
                }
                else {
                    // When a DAQ system is present it is configured and started before the
                    // members' calibration concepts are activated; the facade's SynchronisationTyp
                    // value is read and written back unchanged.
                    if (DaqSystem != null) {
                        object sync;
                        ExperimentFacadeInternal.GetProperty("SynchronisationTyp", out sync);
                        ExperimentFacadeInternal.SetProperty("SynchronisationTyp", sync);

                        DaqSystem.EnableDeviceResynchronization(GeneralSettingsInternal.EnableResynchronizePlatformInternal);
                        DaqSystem.StartCalibration();
                    }

                    for (int i = 0; i < MemberCollection.Count; i++) {
                        PlatformBaseSubstitute substitute = MemberCollection[i] as PlatformBaseSubstitute;
                        IDeviceCalibration4 member = MemberCollection[i] as IDeviceCalibration4;
                        _Device device = MemberCollection[i] as _Device;
                        // Besides the usual filter, a member must also be a PlatformBaseSubstitute
                        // whose IsVarDescActive is true.
                        if ((member != null) && (device != null) && (device.VariableDescription != null) && (substitute != null) && (substitute.IsVarDescActive)) {
                            int error = member.ActivateCalibrationConcept();
                            // Keeps the latest non-zero code, so a later success does not clear an
                            // earlier failure: codes -2, 0, 3 leave 3, and codes -2, 0 leave -2.
                            // StopCalibration runs for each negative code, but the loop continues
                            // with the remaining members.
                            resultCalibrationConcept = (error != 0) ? error : resultCalibrationConcept;
                            this.HandleStack(error);
                            if (error < 0) {
                                this.OnPlatformOnlineCalibrationStartingFailed();
                                this.StopCalibration();
                            }
                        }
                    }
                }
                // Only a zero result sets StatePlatform to 6 and refreshes the tree and root node;
                // any non-zero result leaves StatePlatform untouched here.
                if (resultCalibrationConcept == 0) {
                    StatePlatform = 6;
                    UpdatePlatformTree();
                    rootNode.Refresh();
                }
            }
            else {
                // Refusal path: the failure notice is sent, StatePlatform is set to 0 and the tree
                // and root node are refreshed.
                this.OnPlatformOnlineCalibrationStartingFailed();
                StatePlatform = 0;
                UpdatePlatformTree();
                rootNode.Refresh();
                // not allowed
            }
        }

        /// <summary>
        /// Updates the root node/child nodes in the tree view
        /// </summary>
        protected void UpdatePlatformTree() {
            // Does nothing when no platform is assigned; otherwise the assigned platform is cast
            // to BasePlatformNGBase, which throws if it is another type, and rebuilds its node
            // with a null argument.
            if (AssignedPlatformInternal != null) {
                ((BasePlatformNGBase)AssignedPlatformInternal).UpdatePlatformNode(null);
            }

        }
        #endregion
    }
}
