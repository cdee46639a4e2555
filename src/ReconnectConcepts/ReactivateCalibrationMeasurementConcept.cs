/*
 * Brings a calibration and measurement session back after the device reboots or is plugged in
 * again, and shuts it down cleanly when the device is unplugged. Rebooted and Plugged follow the
 * same path. They read the online and measuring state, stop online activity, and reload the
 * real-time application through HandleApplication. Only if that load succeeds do they restart the
 * variable observer, reconnect the device and restart or resume the measurement and calibration.
 * Otherwise they report failure and call CleanUpCalibrationMeasurement. Unplugged marks the device
 * unplugged before the base handling, so that any later Plugged call starts from that state.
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
    /// <summary>
    /// Reconnect concept that always tries to restore both online calibration and a running
    /// measurement, talking to the device directly through its IDeviceReconnect interface.
    /// </summary>
    public class ReactivateCalibrationMeasurementConcept : AutomaticReconnectConcept
    {
        public ReactivateCalibrationMeasurementConcept(ExtensionNGBase extension)
            : base(extension)
        {
        }

        #region IReconnectConcept Members

        /// <summary>
        /// Recovery only runs when the platform was online at entry. If it was not, nothing is
        /// stopped or reloaded, and only the final status message is sent. For example, measuring
        /// but not online gives IDS_RESUMED_MEASUREMENT.
        /// </summary>
        public override void Rebooted()
        {
            using (Extension.MessageWrapper.CreateContext(
                       new IDS_ASSIGNED_REBOOT(Extension.PoDisplayName)))
            {
                // Set to true only when the application reload fails. It selects between the
                // failure messages with cleanup and the success messages below.
                bool bMeasurementCorrupted = false;
                bool bMeasuring;
                bool bOnline;

                // Both states are read before StopOnlineActivity or the reload can change them.
                bOnline = (Extension.CalibrationState == PlatformCalibrationState.pcsOnline);
                bMeasuring = (Extension.MeasurementState == MeasurementState.msRunning);
                if (bOnline)
                {
                    // stop background activity
                    StopOnlineActivity();

                    // reconnect for ensuring that the "connected" flags in the workflow do not delay the download
                    // this might throw exceptions, but we cannot handle them here, they must be handled further up
                    ((IDeviceReconnect)Extension.SubstituteSingle.ComDevice).ReconnectUnplugged();

                    // handle application
                    if (HandleApplication(Extension.ApplicationPath))
                    {
                        // The lambda reassigns the captured bMeasuring, and the result messages
                        // below also read that variable.
                        StaInvoker.Call(() =>
                        {
                            StartOnlineActivity();

                            // Re-read after the download, so the decision to stop and restart the
                            // measurement uses the current state rather than the state at entry.
                            bMeasuring = (Extension.MeasurementState == MeasurementState.msRunning);
                            if (bMeasuring)
                                Extension.SubstituteSingle.ComDevice.StopMeasurement(string.Empty);

                            // The observer is started again only when stopping it returned code 0.
                            // Any other code leaves it stopped.
                            int nStack = Extension.SubstituteSingle.StopVariableObserver();
                            if (nStack == 0)
                                Extension.SubstituteSingle.StartVariableObserver();

                            //4. Absichern der Beschreibung- eventl. Reräumen 
                            ((IDeviceReconnect)Extension.SubstituteSingle.ComDevice).ReconnectPlugged();

                            //5. Wiederherstellung der einzelnen Aktivtäten wie Messung,...
                            if (bMeasuring)
                            {
                                // The restart message is submitted before RestartMeasurement, so
                                // it appears even if the start sequence then returns an error
                                // code.
                                Extension.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(
                                    new IDS_MEASUREMENT_RESTARTED(Extension.PoDisplayName), Extension.PoDisplayName));
                                RestartMeasurement();
                            }

                            //6. Wiederholung des Kalibrierungsprozesses
                            if (bOnline)
                                ResumeCalibration();
                        });
                    }
                    else
                        bMeasurementCorrupted = true; 
                }

                // Measuring takes priority over online when choosing the message, so only one
                // failure message is sent. Cleanup runs whichever message was chosen.
                if (bMeasurementCorrupted)
                {
                    if (bMeasuring)
                        Extension.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(
                            new IDS_RESUME_MEASUREMENT_FAILED(Extension.PoDisplayName), Extension.PoDisplayName));
                    else if (bOnline)
                        Extension.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(
                            new IDS_RESUME_ONLINE_FAILED(Extension.PoDisplayName), Extension.PoDisplayName));
                    Extension.CleanUpCalibrationMeasurement();
                }
                else
                {
                    // No cleanup on this path. If neither flag is set, no message is sent at all.
                    if (bMeasuring)
                        Extension.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(
                            new IDS_RESUMED_MEASUREMENT(Extension.PoDisplayName), Extension.PoDisplayName));
                    else if (bOnline)
                        Extension.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(
                            new IDS_RESUMED_CALIBRATION(Extension.PoDisplayName), Extension.PoDisplayName));
                }
            }
        }

        /// <summary>
        /// Loads Extension.ApplicationPathInternal through the assigned platform, using an
        /// AutomaticReconnectDownloadSteerer. With no assigned platform the result stays drError,
        /// which counts as failure.
        /// </summary>
        private bool HandleApplication(string p)
        {
            DownloadResult dr = DownloadResult.drError;
            if (Extension.AssignedPlatformInternal != null) {
                IRealTimeApplication rta;
                dr = ((BasePlatformNG)Extension.AssignedPlatformInternal).LoadRealTimeApplication(Extension.ApplicationPathInternal, new AutomaticReconnectDownloadSteerer(Extension), out rta);
            }

            // Three results count as success: downloaded, no download needed, and downloaded with
            // equal checksums. Every other DownloadResult makes the caller treat the session as
            // corrupted.
            switch (dr)
            {
                case DownloadResult.drDownloaded:
                case DownloadResult.drNoDownloadNecessary:
                case DownloadResult.drDownloadedAndChecksumsEqual:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The whole handler runs through StaInvoker. Automation calls are blocked through
        /// SequentialFunctionCaller for its duration, so they cannot interleave with the recovery.
        /// </summary>
        public override void Plugged(bool bReboot)
        {
            // must be executed in a STA thread
            StaInvoker.Call(() =>
            {
                using (SequentialFunctionCaller.Instance.BlockAutomationCall())
                using (Extension.MessageWrapper.CreateContext())
                {
                    // Captured before RefreshExperimentTree and base.Plugged, so these flags
                    // describe the session as it was before the reconnect handling.
                    bool bOnline = (Extension.CalibrationState == PlatformCalibrationState.pcsOnline);
                    bool bMeasuring = (Extension.MeasurementState == MeasurementState.msRunning);

                    // in CAPL/VBA automation from ControlDesk the platform folder is not refreshed if the device is rebooted
                    Extension.RefreshExperimentTree();
                    // Runs after the tree refresh and before any recovery step, so the base plug
                    // handling is done before the application is reloaded.
                    base.Plugged(bReboot);
                    
                    bool bMeasurementCorrupted = false;
                    if (bOnline)
                    {
                        // stop background activity
                        StopOnlineActivity();

                        // handle application
                        if (HandleApplication(Extension.ApplicationPath))
                        {
                            // restart background activity
                            StartOnlineActivity();
                            // True exactly when bReboot is false. Without a reboot the running
                            // measurement is kept and resumed; after a reboot it is stopped and
                            // restarted.
                            bool downloaded = !bReboot;

                            bMeasuring = (Extension.MeasurementState == MeasurementState.msRunning);
                            if ((bMeasuring) && (!downloaded))
                                Extension.SubstituteSingle.ComDevice.StopMeasurement(string.Empty);

                            // bOnline is always true here, so this reduces to: reboot, or not
                            // measuring. Example: bReboot false and bMeasuring true gives false ||
                            // false || false, so the observer keeps running. bReboot true restarts
                            // it regardless of the measurement.
                            if (bReboot || (bMeasuring && !downloaded) || (bOnline && !bMeasuring))
                            {
                                int nStack = Extension.SubstituteSingle.StopVariableObserver();
                                if (nStack == 0)
                                    Extension.SubstituteSingle.StartVariableObserver();
                            }
            
                            // Reconnects the plugged device after the observer handling and before
                            // the measurement is resumed or restarted.
                            ReconnectPlug();

                            if (bMeasuring)
                            {
                                // Without a reboot the device-side measurement was never stopped,
                                // so it is resumed. After a reboot it was stopped above and goes
                                // through the full start sequence.
                                if (downloaded)
                                    ResumeMeasurement();
                                else
                                {
                                    Extension.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(
                                        new IDS_MEASUREMENT_RESTARTED(Extension.PoDisplayName), Extension.PoDisplayName));
                                    RestartMeasurement();
                                }
                            }

                            if (bOnline)
                                ResumeCalibration();
                        }
                        else
                            bMeasurementCorrupted = true;

                        if (bMeasurementCorrupted)
                        {
                            if (bMeasuring)
                                Extension.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(
                                    new IDS_RESUME_MEASUREMENT_FAILED(Extension.PoDisplayName), Extension.PoDisplayName));
                            else if (bOnline)
                                Extension.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(
                                    new IDS_RESUME_ONLINE_FAILED(Extension.PoDisplayName), Extension.PoDisplayName));
                            Extension.CleanUpCalibrationMeasurement();
                        }
                        else
                        {
                            if (bMeasuring)
                                Extension.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(
                                    new IDS_RESUMED_MEASUREMENT(Extension.PoDisplayName), Extension.PoDisplayName));
                            else if (bOnline)
                                Extension.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(
                                    new IDS_RESUMED_CALIBRATION(Extension.PoDisplayName), Extension.PoDisplayName));
                        }
                    }
                    else
                    {
                        // When the platform was not online, no recovery is attempted. The device
                        // connection state is only set to plugged.
                        Extension.SubstituteSingle.ComDevice.SetState(
                            (int) DeviceState.dsConnectionState,
                            DevicePluggedStateValues.dsPlugged);
                    }
                }
            });
        }

        /// <summary>
        /// Unlike the base-class variant, this calls the device directly and does not inspect or
        /// forward any return code.
        /// </summary>
        private void ReconnectPlug()
        {
            // this might throw exceptions, but we cannot handle them here,
            // they must be handled further up
            ((IDeviceReconnect)Extension.SubstituteSingle.ComDevice).ReconnectPlugged();
        }

        /// <summary>
        /// The predefined calibration command taken from the general settings decides how the
        /// device resumes online calibration.
        /// </summary>
        private void ResumeCalibration()
        {
            object resumeCommand = Extension.GeneralSettings.ResumeOnlineCalibrationBehaviorAsPredefCalCommand;
            ((IDeviceReconnect)Extension.SubstituteSingle.ComDevice).ResumeCalibration(resumeCommand);
        }

        private void ResumeMeasurement()
        {
            ((IDeviceReconnect)Extension.SubstituteSingle.ComDevice).ResumeMeasurement();
        }

        /// <summary>
        /// Runs PreStart, Start and PostStart with an empty parameter set file and null start
        /// parameters.
        /// </summary>
        private void RestartMeasurement()
        {
            int nStack = 0;
            string parameterSetFile = string.Empty;
            object startParameters = null;

            // load parameters
            nStack = Extension.SubstituteSingle.ComDevice.PreStartMeasurement(parameterSetFile);
            // Each later step runs only when the previous one returned a non-negative code.
            // Example: PreStart returns -3, so Start and PostStart are skipped and HandleStack
            // receives -3.
            if (nStack >= 0)
            {
                nStack =
                    Extension.SubstituteSingle.ComDevice.StartMeasurement(parameterSetFile);
                if (nStack >= 0)
                {
                    nStack =
                        Extension.SubstituteSingle.ComDevice.PostStartMeasurement(startParameters,
                            parameterSetFile);
                }
            }

            // Only the last code reached is checked, and any nonzero value, positive or negative,
            // is passed to HandleStack.
            if (nStack != 0)
                this.Extension.HandleStack(nStack);
        }

        /// <summary>
        /// The device state is set to unplugged first. The base handling and the tree refresh
        /// follow, so the experiment tree shows the unplugged device.
        /// </summary>
        public override void Unplugged()
        {
            // it is important to inform COMDeviceConnected that the platform does not like to be up
            Extension.SubstituteSingle.ComDevice.SetState(
                (int) DeviceState.dsConnectionState,
                DevicePluggedStateValues.dsUnplugged);
            // Runs after the state change, so the base handling sees the device already marked
            // unplugged.
            base.Unplugged();

            Extension.RefreshExperimentTree();

            // reconnect for ensuring that the commands can be executed smoothly despite the "connected" activities in workflow
            // this might throw exceptions, but we cannot handle them here,
            // they must be handled further up
            if ((Extension.CalibrationState == PlatformCalibrationState.pcsOnline) ||
                (Extension.MeasurementState == MeasurementState.msRunning))
                ((IDeviceReconnect)Extension.SubstituteSingle.ComDevice).ReconnectUnplugged();
        }

        #endregion
    }
}
