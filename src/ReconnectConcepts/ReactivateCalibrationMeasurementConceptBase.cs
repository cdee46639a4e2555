/*
 * Reconnect handling shared by the MAPort and Smart concepts, with the device work routed through
 * the extension, whose calls return codes that are passed to HandleStack. Unplugged sets
 * IsUnplugged. Plugged acts only when that flag is set and the reconnect behavior allows it. For
 * an online session it optionally reloads the application and then runs handlePlugged on the STA
 * thread, which restarts the observer, measurement and calibration in a fixed order. When the
 * reconnect behavior is one of the three listed in DisconnectAfterReconnectDisable, Unplugged
 * stops measurement and calibration and disconnects instead.
 */
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.MessageHandler;
using torneTec.ControlDesk.ReentrancyLib.Sequential;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformAdapterObjects.Messages;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PlatformAdapterObjects.ReconnectConcepts
{
    public class ReactivateCalibrationMeasurementConceptBase : AutomaticReconnectConcept
    {
        /// <summary>
        /// When false, Plugged skips the application reload and goes straight to handlePlugged.
        /// </summary>
        private readonly bool handleApplication = true;

        public ReactivateCalibrationMeasurementConceptBase(ExtensionNGBase extension, bool handleApplication)
            : base(extension)
        {
            this.handleApplication = handleApplication;
        }

        #region IReconnectConcept Members

        /// <summary>
        /// Reboots need no separate handling in this concept. Recovery happens only in Plugged.
        /// </summary>
        public override void Rebooted()
        {
        }

        /// <summary>
        /// Fixed order: start online activity, resume the platform, stop the measurement, stop the
        /// observer, reconnect, start the observer, restart the measurement, resume calibration.
        /// The observer is stopped around the reconnect only when online.
        /// </summary>
        private void handlePlugged(bool online, bool measuring)
        {
            if (online)
            {
                // restart online activities
                StartOnlineActivity();
            }

            int nStack = 0;
            // ResumePlatform is reached through IResumeCalibrationMeasurement, and the
            // null-conditional call skips it when the reference is null.
            IResumeCalibrationMeasurement resumable = Extension;
            resumable?.ResumePlatform();

            if (measuring)
            {
                Extension.StopMeasurement();
            }

            // Observer stop and start codes are each checked on their own, so a failed stop does
            // not prevent the reconnect or the later start.
            if (online) {
                nStack = Extension.StopObserver();
                if (nStack != 0)
                    Extension.HandleStack(nStack);
            }

            // this might throw exceptions, but you cannot reset connection in
            // Plugged, because the state is directly set to
            // Operational, because here we come from Operational
            ReconnectPlug();

            if (online) {
                nStack = Extension.StartObserver();
                if (nStack != 0)
                    Extension.HandleStack(nStack);
            }

            if (measuring)
            {
                // The restart message is submitted before StartMeasurement runs.
                Extension.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(
                    new IDS_MEASUREMENT_RESTARTED(Extension.PoDisplayName), Extension.PoDisplayName));

                Extension.StartMeasurement();
            }

            if (online)
            {
                ResumeCalibration();
            }
        }

        /// <summary>
        /// Returns false for three behaviors: reconnect disabled, correct external reconnect, and
        /// latest calibration restored. Every other behavior returns true.
        /// </summary>
        private bool DisconnectAfterReconnectDisable()
        {
            bool disconnect = true;
            if (Extension.GeneralSettings.AutomaticReconnectBehavior is AutomaticReconnectBehavior.dsAutomaticReconnectDisabled or AutomaticReconnectBehavior.dsWithCorrectExternalReconnect or AutomaticReconnectBehavior.dsWithLatestCalibrationRestored)
                disconnect = false;
            return disconnect;
        }

        public override void Plugged(bool reboot)
        {
            // When this returns false, Plugged does nothing. Unplugged has already disconnected in
            // that case.
            if (DisconnectAfterReconnectDisable() && IsUnplugged)
            {
                // Cleared first, so a second Plugged without an intervening Unplugged does
                // nothing.
                IsUnplugged = false;
                using (Extension.MessageWrapper.CreateContext())
                {
                    bool online = (Extension.CalibrationState == PlatformCalibrationState.pcsOnline);
                    var devState = Extension.GetDeviceMeasurementState();
                    // A stopped device measurement counts as measuring just as a running one does.
                    // Example: dsMeasurementStopped makes measuring true, so the measurement is
                    // stopped and started again in handlePlugged.
                    bool measuring = (devState == DeviceMeasurementStateValues.dsMeasurementStopped || devState == DeviceMeasurementStateValues.dsMeasurementRunning);

                    //handle plugged, does a reconnect plugged if online
                    base.Plugged(reboot);

                    bool resetOccured = false;
                    // Offline sessions skip recovery and go to the forced plug and connect below.
                    if (online)
                    {
                        // stop background activity in any case
                        StaInvoker.Call(StopOnlineActivity);
                        // handle application
                        if (handleApplication)
                        {
                            var loadApp = HandleApplication(Extension.ApplicationPath);
                            switch (loadApp)
                            {
                                case DownloadResult.drDownloaded:
                                case DownloadResult.drNoDownloadNecessary:
                                case DownloadResult.drDownloadedAndChecksumsEqual:
                                    {
                                        // Only one of the three successful download results leads
                                        // to handlePlugged.
                                        StaInvoker.Call(handlePlugged, online, measuring);
                                    }
                                    break;
                                default:
                                    {
                                        // Any other result, including drError when no platform is
                                        // assigned, skips handlePlugged and leads to the failure
                                        // messages and cleanup.
                                        resetOccured = true;
                                        break;
                                    }
                            }
                        }
                        else
                            StaInvoker.Call(handlePlugged, online, measuring);


                        // Measuring takes priority over online, so at most one message is sent.
                        // Cleanup follows on failure either way.
                        if (resetOccured)
                        {
                            if (measuring)
                            {
                                Extension.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(
                                    new IDS_RESUME_MEASUREMENT_FAILED(Extension.PoDisplayName), Extension.PoDisplayName));
                            }
                            else if (online)
                            {
                                Extension.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(
                                    new IDS_RESUME_ONLINE_FAILED(Extension.PoDisplayName), Extension.PoDisplayName));
                            }
                            Extension.CleanUpCalibrationMeasurement();

                        }
                        else
                        {
                            if (measuring)
                            {
                                Extension.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(
                                    new IDS_RESUMED_MEASUREMENT(Extension.PoDisplayName), Extension.PoDisplayName));
                            }
                            else if (online)
                            {
                                Extension.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(
                                    new IDS_RESUMED_CALIBRATION(Extension.PoDisplayName), Extension.PoDisplayName));
                            }
                        }
                    }
                    else
                    {
                        // Offline case: the extension is forced to plugged and then connected,
                        // with no download and no observer handling.
                        Extension.ForcePlugged();
                        Extension.ForceConnected();
                    }

                    // Runs after every path inside the guard, online or not, success or failure.
                    Extension.RefreshExperimentTree();

                }
            }
        }

        public override void Unplugged()
        {
            base.Unplugged();

            // Set whatever the reconnect behavior, so it alone does not decide whether Plugged
            // acts.
            IsUnplugged = true;

            // reconnect for ensuring that the commands can be executed smoothly despite the "connected" activities in workflow
            if (DisconnectAfterReconnectDisable())
            {
                // A live session is kept for reconnection through ReconnectUnplugged. Otherwise
                // the extension is only forced to unplugged.
                if ((PlatformCalibrationState.pcsOnline == Extension.CalibrationState)
                    || (MeasurementState.msRunning == Extension.MeasurementState))
                {
                    int nStack = Extension.ReconnectUnplugged();
                    if (nStack != 0)
                        Extension.HandleStack(nStack);
                }
                else
                    Extension.ForceUnplugged();
            }
            else //Do disconnect without fail.
            {
                // Both stops use the null-conditional call through their interfaces, then
                // Disconnect runs, so the next Plugged finds no session to restore.
                IPlatformMeasurement measurement = Extension;
                measurement?.StopMeasurement(string.Empty);
                IPlatformCalibration calibration = Extension;
                calibration?.StopCalibration();
                Extension.Disconnect();
            }

            Extension.RefreshExperimentTree();
        }

        /// <summary>
        /// Returns the raw DownloadResult so Plugged can choose the path. Without an assigned
        /// platform it returns drError.
        /// </summary>
        private DownloadResult HandleApplication(string p)
        {
            DownloadResult dr = DownloadResult.drError;
            if (this.Extension.AssignedPlatformInternal != null)
            {
                IRealTimeApplication rta;
                dr = ((BasePlatformNG)Extension.AssignedPlatformInternal).LoadRealTimeApplication(Extension.ApplicationPathInternal,
                    new AutomaticReconnectDownloadSteerer(Extension), out rta);
            }

            return dr;
        }

        private void ReconnectPlug()
        {
            // this might throw exceptions, but you cannot reset connection in Plugged, because the state is directly set to Operational, because here we come from Operational,
            //   even if the connection is not accomplished yet...
            int nStack = Extension.ReconnectPlugged();
            if (nStack != 0)
                Extension.HandleStack(nStack);
        }

        private void ResumeCalibration()
        {
            object resumeCommand = Extension.GeneralSettings.ResumeOnlineCalibrationBehaviorAsPredefCalCommand;

            // The resume command comes from the general settings, and a nonzero code goes to
            // HandleStack.
            int nStack = Extension.ResumeCalibration(resumeCommand);

            if (nStack != 0)
                Extension.HandleStack(nStack);
        }

        #endregion
    }
}
