/*
 * Coordinates data-logger checking, setup, activation, start, stop and deactivation for a platform
 * that is represented either by one delegate (SubstituteSingle) or by a collection of members
 * (MemberCollection). Each public data-logging method first forwards the whole call to
 * SubstituteSingle when it is set. Otherwise it walks MemberCollection and acts only on members
 * that are PlatformBaseSubstitute instances. The check, prepare, trigger, apply, finalize and
 * download methods treat any other member type as a failure, while the queries, start/stop,
 * cleanup and deactivation skip such members. Activation is split into PrepareToActivateDataLogger
 * and FinalizeDataLoggerActivation; the latter marks master hardware triggers, distributes remote
 * trigger information, finalizes each member and then deletes the local configuration files. The
 * rest of the partial class exposes the EnablePlatform setting and its events, the experiment
 * tree, and the state values shown as tree overlays.
 */
using torneTec.ControlDesk.DataLogging;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformAdapterObjects.Messages;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;

using torneTec.Common.MessageHandler;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.PlatformManagement.Automation;

using torneTec.Common.MessageHandler.MessageWrapper;
using System.Xml.Serialization;
using System.Reflection;
using System.Linq.Expressions;

namespace torneTec.PlatformAdapterObjects
{
    partial class ExtensionNGBase : IDataLoggingConfiguration
    {
        /// <summary>
        /// If at least on platform member provides data
        /// logger template configurations true will be returned.
        /// </summary>
        /// <param name="systemTypeSupportsDataLogging">
        /// Set on true if all platform member provide data
        /// logger template configurations.
        /// </param>
        /// <param name="systemIsReady">
        /// Set on true if all platform member are ready
        /// to be configurated.
        /// </param>
        /// <param name="systemSupportsDataLogging">
        /// Set on true if all platform member are ready
        /// to be configurated and themselves have the
        /// same values for systemTypeSupportsDataLogging
        /// and SystemIsReady.
        /// </param>
        /// <returns></returns>
        public bool CheckIfDataLoggingIsSupported(out bool systemTypeSupportsDataLogging,
                                                  out bool systemIsReady,
                                                  out bool systemSupportsDataLogging)
        {
            // Every result starts false, so a null or empty MemberCollection reports no support
            // for any of the four values.
            bool returnValue = false;
            systemTypeSupportsDataLogging = false;
            systemIsReady = false;
            systemSupportsDataLogging = false;

            if (SubstituteSingle != null)
            {
                // With a single delegate, its four answers are passed through unchanged.
                returnValue = SubstituteSingle.CheckIfDataLoggingIsSupported(out systemTypeSupportsDataLogging, out systemIsReady, out systemSupportsDataLogging);
                goto Return;
            }
            if (MemberCollection == null)
                goto Return;

            if (MemberCollection.Count() > 0)
            {
                // All four flags start true and are narrowed with &= below, so one member
                // answering false for a flag turns that flag false for the whole platform.
                // Example: member A returns true with (true, true, true) and member B returns true
                // with (true, false, false); the result is true, systemTypeSupportsDataLogging
                // true, systemIsReady false and systemSupportsDataLogging false.
                returnValue = true;
                systemTypeSupportsDataLogging = true;
                systemIsReady = true;
                systemSupportsDataLogging = true;
                foreach (IPlatformObject subSubstitute in MemberCollection)
                {
                    if (subSubstitute is PlatformBaseSubstitute substitute)
                    {
                        bool typeSupports;
                        bool ready;
                        bool supports;
                        returnValue &= substitute.CheckIfDataLoggingIsSupported(out typeSupports, out ready, out supports);
                        systemTypeSupportsDataLogging &= typeSupports;
                        systemIsReady &= ready;
                        systemSupportsDataLogging &= supports;
                        continue;
                    }
                    // A member that is not a PlatformBaseSubstitute cannot be asked, so everything
                    // is reported false and the remaining members are not examined, even if
                    // earlier members answered true.
                    returnValue = false;
                    systemTypeSupportsDataLogging = false;
                    systemIsReady = false;
                    systemSupportsDataLogging = false;
                    break;
                }
            }

        Return:
            return returnValue;
        }

        /// <summary>
        /// Starts the process to configure the data logger.
        /// </summary>
        /// <param name="dataLogger"></param>
        /// <returns></returns>
        public IDataLoggerTemplateConfiguration ConfigureDataLogger(IDataLogger dataLogger)
        {
            IDataLoggerTemplateConfiguration returnValue = null;
            // Only a single delegate can configure a data logger; with a member collection the
            // method returns null.
            if (SubstituteSingle != null)
            {
                return SubstituteSingle?.ConfigureDataLogger(dataLogger);
            }
            return returnValue;
        }

        /// <summary>
        /// Examines the XML template data and configures the
        /// platform members accordingly.
        /// </summary>
        /// <param name="templateFileName"></param>
        /// <returns></returns>
        public bool PrepareToActivateDataLogger(string templateFileName)
        {
            // Returns false for a null or empty collection; with a single delegate, that delegate
            // is prepared through its OnOneCore method with the same template file.
            bool returnValue = false;
            long count = 0;
            if (SubstituteSingle != null)
            {
                return SubstituteSingle?.PrepareToActivateDataLoggerOnOneCore(templateFileName) ?? false;
            }
            if (MemberCollection == null)
                goto Return;

            if (MemberCollection.Count() > 0)
            {
                returnValue = true;
                foreach (IPlatformObject subSubstitute in MemberCollection)
                {
                    if (subSubstitute is PlatformBaseSubstitute substitute)
                    {
                        // Members without an available template configuration are passed over but
                        // still counted and leave returnValue true, so a collection in which no
                        // member has a template still yields true. The loop stops at the first
                        // member whose preparation fails or that is not a PlatformBaseSubstitute.
                        if (substitute.DataLoggerTemplateConfigurationIsAvailable)
                            returnValue = substitute.PrepareToActivateDataLoggerOnOneCore(templateFileName);
                    }
                    else
                    {
                        returnValue = false;
                    }
                    if (returnValue == false)
                        break;
                    
                    count++;
                }
                // The result requires both that no member failed and that at least one member was
                // counted.
                returnValue = returnValue && (count > 0);
            }

        Return:
            return returnValue;
        }

        /// <summary>
        /// Sets the hardware logger triggers.
        /// </summary>
        /// <returns></returns>
        internal bool PrepareHardwareLoggerTriggers()
        {
            bool returnValue = false;
            long count = 0;
            if (MemberCollection == null)
                goto Return;

            if (MemberCollection.Count() > 0)
            {
                // hasStartTrigger and hasStopTrigger record whether any raster was marked as a
                // master at all; only then are the members asked to prepare their hardware
                // triggers.
                bool hasStartTrigger = false;
                bool hasStopTrigger = false;
                bool startTrigger = false;
                bool stopTrigger = false;
                returnValue = true;
                foreach (IPlatformObject subSubstitute in MemberCollection)
                {
                    if (subSubstitute is PlatformBaseSubstitute substitute)
                    {
                        if (substitute.DataLoggerTemplateConfigurationIsAvailable)
                        {
                            // The true argument selects this member's rasters that have a hardware
                            // start trigger; the stop pass below passes false.
                            IDataLoggerRasterConfiguration[] rasterConfigurationsWithHardwareStartTrigger = substitute.GetRasterConfigurationsWithHardwareTriggers(true);
                            if (rasterConfigurationsWithHardwareStartTrigger != null)
                            {
                                foreach (IDataLoggerRasterConfiguration item in rasterConfigurationsWithHardwareStartTrigger)
                                {
                                    // Reset per raster, so a member skipped for lacking a template
                                    // configuration does not carry the previous raster's result.
                                    startTrigger = false;
                                    // Every member, including the one that owns the raster, is
                                    // searched for a remote trigger on a raster of the same name,
                                    // and the search stops at the first member that has one.
                                    // Example: raster A on member 1, and member 2 reports a remote
                                    // trigger for A, so StartTrigger.MasterTrigger of A becomes
                                    // true.
                                    foreach (IPlatformObject subSubstitute2 in MemberCollection)
                                    {
                                        if (subSubstitute2 is PlatformBaseSubstitute substitute2)
                                        {
                                            if (substitute2.DataLoggerTemplateConfigurationIsAvailable)
                                                startTrigger = substitute2.HasRasterRemoteTrigger(item.Raster.Name, true);
                                        }
                                        else
                                        {
                                            // A non-substitute member met during the search ends
                                            // the search and the raster loop, and makes the whole
                                            // method return false.
                                            returnValue = false;
                                        }

                                        if (startTrigger)
                                            break;
                                        if (returnValue == false)
                                            break;
                                    }    
                                    if (returnValue == false)
                                        break;

                                    // Written only after the full search, so MasterTrigger is
                                    // false when no member reported a remote trigger for this
                                    // raster name.
                                    item.StartTrigger.MasterTrigger = startTrigger;
                                    hasStartTrigger |= startTrigger;
                                }
                            }

                            // Same search for rasters with a hardware stop trigger, with the flag
                            // reset before each raster.
                            IDataLoggerRasterConfiguration[] rasterConfigurationsWithHardwareStopTrigger = substitute.GetRasterConfigurationsWithHardwareTriggers(false);
                            if (rasterConfigurationsWithHardwareStopTrigger != null)
                            {
                                foreach (IDataLoggerRasterConfiguration item in rasterConfigurationsWithHardwareStopTrigger)
                                {
                                    stopTrigger = false;
                                    foreach (IPlatformObject subSubstitute2 in MemberCollection)
                                    {
                                        if (subSubstitute2 is PlatformBaseSubstitute substitute2)
                                        {
                                            if (substitute2.DataLoggerTemplateConfigurationIsAvailable)
                                                stopTrigger = substitute2.HasRasterRemoteTrigger(item.Raster.Name, false);
                                        }
                                        else
                                        {
                                            returnValue = false;
                                        }

                                        if (stopTrigger)
                                            break;
                                        if (returnValue == false)
                                            break;
                                    }
                                    if (returnValue == false)
                                        break;

                                    item.StopTrigger.MasterTrigger = stopTrigger;
                                    hasStopTrigger |= stopTrigger;
                                }
                            }

                            // Counts members that have a template configuration; if there are
                            // none, the method returns false.
                            count++;
                        }
                    }
                    else
                    {
                        // A member that is not a PlatformBaseSubstitute ends the whole method with
                        // false.
                        returnValue = false;
                        break;
                    }
                }

                returnValue = returnValue && (count > 0);

                // Per-member preparation runs only after all MasterTrigger flags are set, and only
                // if at least one raster became a master; otherwise the method returns true
                // without calling any member. It stops at the first member whose preparation
                // fails.
                if (returnValue && (hasStartTrigger || hasStopTrigger))
                {
                    foreach (IPlatformObject subSubstitute in MemberCollection)
                    {
                        if (subSubstitute is PlatformBaseSubstitute substitute)
                        {
                            if (substitute.DataLoggerTemplateConfigurationIsAvailable)
                            {
                                returnValue = substitute.PrepareHardwareLoggerTriggersOnOneCore();
                            }
                        }
                        else
                        {
                            returnValue = false;
                        }

                        if (returnValue == false)
                            break;
                    }
                }
            }

        Return:
            return returnValue;
        }

        /// <summary>
        /// Sets the remote logger triggers.
        /// </summary>
        /// <returns></returns>
        internal bool PrepareRemoteLoggerTriggers()
        {
            bool returnValue = false;
            long count = 0;
            if (MemberCollection == null)
                goto Return;

            if (MemberCollection.Count() > 0)
            {
                // Unlike the hardware pass, this one does not stop at the first match: every
                // configured member receives the remote trigger information for each raster, and
                // the flags record whether any member accepted it.
                bool hasStartTrigger = false;
                bool hasStopTrigger = false;
                returnValue = true;
                foreach (IPlatformObject subSubstitute in MemberCollection)
                {
                    if (subSubstitute is PlatformBaseSubstitute substitute)
                    {
                        if (substitute.DataLoggerTemplateConfigurationIsAvailable)
                        {
                            // Each raster with a hardware start trigger is offered, with its
                            // StartTrigger, to every configured member by raster name.
                            IDataLoggerRasterConfiguration[] rasterConfigurationsWithHardwareStartTrigger = substitute.GetRasterConfigurationsWithHardwareTriggers(true);
                            if (rasterConfigurationsWithHardwareStartTrigger != null)
                            {
                                foreach (IDataLoggerRasterConfiguration item in rasterConfigurationsWithHardwareStartTrigger)
                                {
                                    foreach (IPlatformObject subSubstitute2 in MemberCollection)
                                    {
                                        if (subSubstitute2 is PlatformBaseSubstitute substitute2)
                                        {
                                            if (substitute2.DataLoggerTemplateConfigurationIsAvailable)
                                                hasStartTrigger |= substitute2.SetRemoteTriggerInformationForGivenRaster(item.Raster.Name, true, item.StartTrigger);
                                        }
                                        else
                                        {
                                            // A non-substitute member ends only the inner member
                                            // loop; returnValue stays false, so the method's
                                            // result is false, but the remaining rasters are still
                                            // offered.
                                            returnValue = false;
                                            break;
                                        }
                                    }
                                }                                
                            }

                            // The same variable is reused for the rasters with a hardware stop
                            // trigger, which are offered with false and their StopTrigger.
                            rasterConfigurationsWithHardwareStartTrigger = substitute.GetRasterConfigurationsWithHardwareTriggers(false);
                            if (rasterConfigurationsWithHardwareStartTrigger != null)
                            {
                                foreach (IDataLoggerRasterConfiguration item in rasterConfigurationsWithHardwareStartTrigger)
                                {
                                    foreach (IPlatformObject subSubstitute2 in MemberCollection)
                                    {
                                        if (subSubstitute2 is PlatformBaseSubstitute substitute2)
                                        {
                                            if (substitute2.DataLoggerTemplateConfigurationIsAvailable)
                                                hasStopTrigger |= substitute2.SetRemoteTriggerInformationForGivenRaster(item.Raster.Name, false, item.StopTrigger);
                                        }
                                        else
                                        {
                                            returnValue = false;
                                            break;
                                        }
                                    }
                                }
                            }

                            count++;
                        }
                    }
                    else
                    {
                        returnValue = false;
                        break;
                    }
                }

                // False when no member has a template configuration.
                returnValue = returnValue && (count > 0);
                
                // Members prepare their remote triggers only if at least one
                // SetRemoteTriggerInformationForGivenRaster call returned true.
                if (returnValue && 
                    (hasStartTrigger || hasStopTrigger))
                {
                    foreach (IPlatformObject subSubstitute in MemberCollection)
                    {
                        if (subSubstitute is PlatformBaseSubstitute substitute)
                        {
                            if (substitute.DataLoggerTemplateConfigurationIsAvailable)
                            {
                                returnValue = substitute.PrepareRemoteLoggerTriggersOnOneCore();
                            }
                        }
                        else
                        {
                            returnValue = false;
                        }

                        if (returnValue == false)
                            break;
                    }
                }
            }

        Return:
            return returnValue;
        }


        /// <summary>
        /// Applies the raster management.
        /// </summary>
        /// <returns></returns>
        internal bool ApplyDataLoggerConfiguration()
        {
            bool returnValue = false;
            long count = 0;
            if (MemberCollection == null)
                goto Return;

            if (MemberCollection.Count() > 0)
            {
                // Unlike PrepareToActivateDataLogger, only members that applied successfully are
                // counted. The result is therefore true only if no member failed and at least one
                // member had a template configuration and applied it; members without one are
                // skipped.
                returnValue = true;
                foreach (IPlatformObject subSubstitute in MemberCollection)
                {
                    if (subSubstitute is PlatformBaseSubstitute substitute)
                    {
                        if (substitute.DataLoggerTemplateConfigurationIsAvailable)
                        {
                            returnValue = substitute.ApplyDataLoggerConfigurationOnOneCore();
                            if (returnValue)
                                count++;
                        }
                    }
                    else
                    {
                        // A non-substitute member makes the result false and stops the loop.
                        returnValue = false;
                    }

                    if (returnValue == false)
                        break;
                }
                returnValue = returnValue && (count > 0);
            }

        Return:
            return returnValue;
        }

        /// <summary>
        /// Actually starts the data logger
        /// </summary>
        /// <param name="configurationID"></param>
        /// <returns></returns>
        public bool FinalizeDataLoggerActivation(string configurationID, bool onPlatform = true)
        {
            bool returnValue = false;
            // actionComplete tracks the multi-member steps; returnValue takes its value only if
            // every step succeeded.
            bool actionComplete = false;

            try
            {
                if (SubstituteSingle != null)
                {
                    // The single delegate's result is returned directly, but the jump to Return
                    // still removes the local files.
                    returnValue = SubstituteSingle.FinalizeDataLoggerActivation(configurationID, onPlatform);
                    goto Return;
                }

                if (MemberCollection == null)
                    goto Return;

                if (MemberCollection.Count() > 0)
                {
                    // The steps run in this order, each only if the previous one succeeded: mark
                    // master hardware triggers, distribute remote trigger information, then
                    // finalize each configured member. An empty collection leaves actionComplete
                    // false.
                    actionComplete = PrepareHardwareLoggerTriggers();

                    if (actionComplete)
                        actionComplete = PrepareRemoteLoggerTriggers();

                    if (actionComplete)
                    {
                        foreach (IPlatformObject subSubstitute in MemberCollection)
                        {
                            if (subSubstitute is PlatformBaseSubstitute substitute)
                            {
                                if (substitute.DataLoggerTemplateConfigurationIsAvailable)
                                {
                                    // Members without a template configuration are skipped and
                                    // leave actionComplete unchanged; the first failing or
                                    // non-substitute member stops the loop.
                                    actionComplete = substitute.FinalizeDataLoggerActivation(configurationID, onPlatform);
                                }
                            }
                            else
                            {
                                actionComplete = false;
                            }

                            if (actionComplete == false)
                                break;
                        }
                    }
                }
            }
            catch (IOException e)
            {
                // File-access failures are reported under the file name of ApplicationPath and
                // turn the result false instead of propagating; other exception types are not
                // caught here.
                SubmitMessage(new Messages.IDS_FILE_ACCESS(
                                System.IO.Path.GetFileName(ApplicationPath),
                                e.Message));
                actionComplete = false;
            }
            catch (UnauthorizedAccessException e)
            {
                SubmitMessage(new Messages.IDS_FILE_ACCESS(
                                System.IO.Path.GetFileName(ApplicationPath),
                                e.Message));
                actionComplete = false;
            }

            // leave early
            if (actionComplete == false)
                goto Return;

            returnValue = actionComplete;

        // Local configuration files are removed on every path that reaches this label, whether
        // activation succeeded, failed or was delegated.
        Return:
            RemoveLocalFiles();
            return returnValue;
        }

        /// <summary>
        /// Removes the local data logger configuration file
        /// after the data logger was started on the platform. 
        /// </summary>
        private void RemoveLocalFiles()
        {
            // Follows the same routing as the other methods: the single delegate, or else each
            // member with a template configuration; other members are skipped.
            if (SubstituteSingle != null)
            {
                SubstituteSingle.RemoveLocalFiles();
                return;
            }

            if (MemberCollection == null)
                return;

            foreach (IPlatformObject item in MemberCollection)
            {
                if (item is PlatformBaseSubstitute substitute)
                {
                    if (substitute.DataLoggerTemplateConfigurationIsAvailable == false)
                        continue;
                    substitute.RemoveLocalFiles();
                }
            }
        }

        /// <summary>
        /// Tries to download the data logger configuration from the RTA
        /// of the connected processing unit.
        /// </summary>
        /// <param name="configurationID"></param>
        /// <returns></returns>
        public bool DownloadDataLoggerConfigurationFromRta(string configurationID)
        {
            bool returnValue = false;
            if (SubstituteSingle != null)
            {
                // In the single-delegate case the local files are removed right after the
                // download, whatever its result.
                returnValue = SubstituteSingle.DownloadDataLoggerConfigurationFromRta(configurationID);
                SubstituteSingle.RemoveLocalFiles();
                return returnValue;
            }
            
            if (MemberCollection == null)
                goto Return;

            // An empty collection yields false.
            if (MemberCollection.Count() > 0)
            {
                returnValue = true;
                foreach (IPlatformObject subSubstitute in MemberCollection)
                {
                    if (subSubstitute is PlatformBaseSubstitute substitute)
                    {
                        // Here the gate is IsConfigurationAvailable rather than
                        // DataLoggerTemplateConfigurationIsAvailable. Members without it leave the
                        // result true, and the first failing or non-substitute member stops the
                        // loop with false. Local files are not removed on this path.
                        if (substitute.IsConfigurationAvailable())
                            returnValue = substitute.DownloadDataLoggerConfigurationFromRta(configurationID);
                    }
                    else
                    {
                        returnValue = false;
                    }
                    if (returnValue == false)
                        break;
                }
            }

        Return:
            return returnValue;
        }

        /// <summary>
        /// Returns the first member answer whose result is true. If there is none, the last
        /// substitute's answer is returned (false, with whatever ID it gave), or false with an
        /// empty ID when there is no substitute member. Non-substitute members are skipped.
        /// </summary>
        public (bool result, string configurationID) GetConfigurationIDinRTA()
        {
            bool returnValue = false;
            string configurationID = string.Empty;

            if (SubstituteSingle != null)
            {
                (bool result, string configurationID) answer = SubstituteSingle.GetConfigurationIDinRTA();
                returnValue = answer.result;
                configurationID = answer.configurationID;
            }
            else
            {
                if (MemberCollection != null && (MemberCollection.Count() > 0))
                {
                    foreach (IPlatformObject subSubstitute in MemberCollection)
                    {
                        if (subSubstitute is PlatformBaseSubstitute substitute)
                        {
                            (bool result, string configurationID) answer = substitute.GetConfigurationIDinRTA();
                            returnValue = answer.result;
                            configurationID = answer.configurationID;
                            if (returnValue)
                                break;
                        }
                    }
                }
            }   

            return (returnValue, configurationID);
        }

        /// <summary>
        /// Same search as GetConfigurationIDinRTA, but asks each member for the ID on the platform.
        /// </summary>
        public (bool result, string configurationID) GetConfigurationIDonPlatform()
        {
            bool returnValue = false;
            string configurationID = string.Empty;

            if (SubstituteSingle != null)
            {
                (bool result, string configurationID) answer = SubstituteSingle.GetConfigurationIDonPlatform();
                returnValue = answer.result;
                configurationID = answer.configurationID;
            }
            else
            {
                if (MemberCollection != null && (MemberCollection.Count() > 0))
                {
                    foreach (IPlatformObject subSubstitute in MemberCollection)
                    {
                        if (subSubstitute is PlatformBaseSubstitute substitute)
                        {
                            (bool result, string configurationID) answer = substitute.GetConfigurationIDonPlatform();
                            returnValue = answer.result;
                            configurationID = answer.configurationID;
                            if (returnValue)
                                break;
                        }
                    }
                }
            }

            return (returnValue, configurationID);
        }

        /// <summary>
        /// Starts the data loggers of the platform member.
        /// </summary>
        /// <returns></returns>
        public bool StartAllDataLoggers()
        {
            bool returnValue = false;
            if (SubstituteSingle != null)
            {
                return SubstituteSingle.StartAllDataLoggers();
            }

            if (MemberCollection == null)
                goto Return;

            if (MemberCollection.Count() > 0)
            {
                // Two passes: members without a master start trigger are started first, then those
                // with one. The result is true if any member reported a start, not only if all
                // did; an empty collection gives false.
                foreach (IPlatformObject subSubstitute in MemberCollection)
                {
                    if (subSubstitute is PlatformBaseSubstitute substitute)
                    {
                        if (substitute.HasMasterStartTrigger() == false)
                            returnValue |= substitute.StartAllDataLoggers();
                    }
                }

                // Second pass: only members that have a master start trigger.
                foreach (IPlatformObject subSubstitute in MemberCollection)
                {
                    if (subSubstitute is PlatformBaseSubstitute substitute)
                    {
                        if (substitute.HasMasterStartTrigger())
                            returnValue |= substitute.StartAllDataLoggers();
                    }
                }
            }

        Return:
            return returnValue;
        }

        /// <summary>
        /// Stops the data loggers of the platform member.
        /// </summary>
        /// <returns></returns>
        public bool StopAllDataLoggers()
        {
            bool returnValue = false;
            if (SubstituteSingle != null)
            {
                return SubstituteSingle.StopAllDataLoggers();
            }

            if (MemberCollection == null)
                goto Return;

            if (MemberCollection.Count() > 0)
            {
                foreach (IPlatformObject subSubstitute in MemberCollection)
                {
                    if (subSubstitute is PlatformBaseSubstitute substitute)
                    {
                        // Every substitute member is stopped regardless of earlier results; the
                        // result is true if any stop succeeded.
                        returnValue |= substitute.StopAllDataLoggers();
                    }
                }
            }

        Return:
            return returnValue;
        }






        /// <summary>
        /// Without a message handler the message is dropped silently; otherwise it is tagged with
        /// this object's PoName before submission.
        /// </summary>
        private void SubmitMessage(BaseMessage message)
        {
            if (MsgHandler != null)
            {
                message.ModuleName = PoName;
                MessageWrapper.Submit(message);
            }
        }

        /// <summary>
        /// Reads and writes GeneralSettingsInternal.EnablePlatform directly; setting it does not
        /// raise EnablePlatformChanged here.
        /// </summary>
        [Browsable(false)]
        public bool EnablePlatform
        {
            get
            {
                return GeneralSettingsInternal.EnablePlatform;
            }
            set
            {
                GeneralSettingsInternal.EnablePlatform = value;
            }
        }

        /// <summary>
        /// The device calibration state must equal exactly the combined DS_INACTIVE and
        /// DS_IDENTIFICATION flags. Because the check is an integer equality, any additional flag
        /// set in the device state makes the platform not editable.
        /// </summary>
        [Browsable(false)]
        public virtual bool EnablePlatformEditable
        {
            get
            {
                DeviceCalibrationStateValues deviceCalibrationState = GetDeviceCalibrationState();

                // Need something that is true only in the normal, not active states of the calibration:
                return GetCalibrationState() == PlatformCalibrationState.Inactive &&
                    (int)deviceCalibrationState == (int)(DS_ENUM_DEVICE_CALIBRATION_STATE.DS_INACTIVE | DS_ENUM_DEVICE_CALIBRATION_STATE.DS_IDENTIFICATION) &&
                    GetMeasurementState() == MeasurementState.Inactive;
            }
        }

        /// <summary>
        /// Both events carry EnablePlatformEventArgs built from this instance and are raised
        /// through the internal On methods below.
        /// </summary>
        public event EventHandler<EnablePlatformEventArgs> EnablePlatformChanged;
        public event EventHandler<EnablePlatformEventArgs> EnablePlatformEditableChanged;

        /// <summary>
        /// Nothing is raised when no handler is attached.
        /// </summary>
        internal void OnEnablePlatformChanged()
        {
            if (EnablePlatformChanged != null)
            {
                EnablePlatformChanged(this, new EnablePlatformEventArgs(this));
            }
        }
        internal void OnEnablePlatformEditableChanged()
        {
            if (EnablePlatformEditableChanged != null)
            {
                EnablePlatformEditableChanged(this, new EnablePlatformEventArgs(this));
            }
        }

        //
        // Summary:
        //     Deactivate the Data Logger for this platform
        public bool DeactivateDataLogger(bool inRTA = true, bool onPlatform = true)
        {
            // Starts true, so a null or empty MemberCollection reports success without doing
            // anything.
            bool actionComplete = true;

            if (SubstituteSingle != null)
            {
                if (inRTA)
                {
                    try
                    {
                        // The JSON configuration is removed first. The delegate is deactivated
                        // only if the removal did not throw, and the delegate's own result is not
                        // used; the method returns whether the removal succeeded.
                        SubstituteSingle.RemoveJSONConfiguration();
                    }
                    catch (IOException e)
                    {
                        SubmitMessage(new Messages.IDS_FILE_ACCESS(
                                        System.IO.Path.GetFileName(ApplicationPath),
                                        e.Message));
                        actionComplete = false;
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        SubmitMessage(new Messages.IDS_FILE_ACCESS(
                                        System.IO.Path.GetFileName(ApplicationPath),
                                        e.Message));
                        actionComplete = false;
                    }
                }
                if (actionComplete)
                    SubstituteSingle.DeactivateDataLogger(inRTA, onPlatform);

                return actionComplete;
            }

            if (MemberCollection == null)
                goto Return;

            if (MemberCollection.Count() > 0)
            {
                // Only the first member is asked to remove the JSON configuration; if it is not a
                // PlatformBaseSubstitute, nothing is removed and no error is reported.
                if (inRTA)
                {
                    try
                    {
                        (MemberCollection.First() as PlatformBaseSubstitute)?.RemoveJSONConfiguration();
                    }
                    catch (IOException e)
                    {
                        SubmitMessage(new Messages.IDS_FILE_ACCESS(
                                        System.IO.Path.GetFileName(ApplicationPath),
                                        e.Message));
                        actionComplete = false;
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        SubmitMessage(new Messages.IDS_FILE_ACCESS(
                                        System.IO.Path.GetFileName(ApplicationPath),
                                        e.Message));
                        actionComplete = false;
                    }
                }
                if (actionComplete)
                {
                    foreach (IPlatformObject subSubstitute in MemberCollection)
                    {
                        if (subSubstitute is PlatformBaseSubstitute substitute)
                        {                                
                            // actionComplete is overwritten by each member, so the result reflects
                            // the last substitute member only; earlier results do not stop the
                            // loop.
                            actionComplete = substitute.DeactivateDataLogger(inRTA, onPlatform);
                        }
                    }
                }
            }

        Return:
            return actionComplete;
        }

        /// <summary>
        /// Refreshes the experiment tree starting at its root node
        /// </summary>
        public void RefreshExperimentTree()
        {
            // The refresh of Root is not called directly but passed to m_STAInvokerBase.Call as a
            // wrapped delegate.
            m_STAInvokerBase.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid(() =>
            {
                Root.Refresh();
            }));
        }

        /// <summary>
        /// Gets the root node of the experiment tree
        /// </summary>
        [Browsable(false)]
        public IExperimentNode Root { get { return rootNode; } }

        /// <summary>
        /// Finds the experiment tree nodes by a particular criteria (if the criteria is null, all nodes will be returned)
        /// </summary>
        /// <param name="nodeMatcher"></param>
        /// <returns></returns>
        public IEnumerable<IExperimentNode> FindNodes(Predicate<IExperimentNode> nodeMatcher)
        {
            // All nodes are collected depth-first, with the root first. A null matcher returns all
            // nodes.
            List<IExperimentNode> returnValue = new List<IExperimentNode>();
            // foundNodes is filled in preorder. Example: root R with children A (which has child
            // B) and C gives R, A, B, C.
            List<IExperimentNode> foundNodes = new List<IExperimentNode>();
            
            // The root is added here because GetNodes adds only descendants.
            foundNodes.Add(rootNode);
            GetNodes(ref foundNodes, rootNode);
            if (nodeMatcher != null)
            {
                foreach (IExperimentNode item in foundNodes)
                {
                    if (nodeMatcher(item))
                        returnValue.Add(item);
                }
            }
            // With a matcher, a filtered list in the same order is returned; without one, the full
            // list is returned.
            return nodeMatcher == null ? foundNodes : returnValue;
        }
        /// <summary>
        /// Recursive preorder walk in which each child is appended before its own descendants; the
        /// recursion depth equals the tree depth.
        /// </summary>
        private void GetNodes(ref List<IExperimentNode> foundNodes, IExperimentNode node)
        {
            foreach (IExperimentNode childNode in node.Children)
            {
                foundNodes.Add(childNode);
                GetNodes(ref foundNodes, childNode);
            }
        }

        /// <summary>
        /// Gets a value that indicates if a particular information is supported
        /// </summary>
        /// <param name="information"></param>
        /// <returns></returns>
        public virtual bool HasInformation(ExtensionInformation information)
        {
            // Exactly nine ExtensionInformation values are reported as supported, matching the
            // cases GetInformation answers with a value; any other value gives false. Both methods
            // are virtual, so derived classes can extend them.
            bool returnValue = false;
            switch (information)
            {
                case ExtensionInformation.PlatformState:
                case ExtensionInformation.MeasurementState:
                    returnValue = true;
                    break;
                case ExtensionInformation.ActiveApplicationIsLoaded:
                case ExtensionInformation.ActiveVarDescGUIDs:
                case ExtensionInformation.AssignedPlatformApplications:
                case ExtensionInformation.AssignedPlatformActiveApplication:
                    returnValue = true;
                    break;
                case ExtensionInformation.IsDiscontinued:
                case ExtensionInformation.NodeIcon:
                case ExtensionInformation.StateIcon:
                    returnValue = true;
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Numeric platform state that GetInformation reads for MeasurementState, where the known
        /// values are listed.
        /// </summary>
        [Browsable(false)]
        public int StatePlatform { get; set; }

        /// <summary>
        /// Gets a particular information
        /// </summary>
        /// <param name="information"></param>
        /// <returns></returns>
        public virtual object GetInformation(ExtensionInformation information)
        {
            object returnValue;
            switch (information)
            {
                case ExtensionInformation.PlatformState:
                    // With an assigned platform, the overlay depends on readiness: a general state
                    // equal to Readiness gives DS_READY, and anything else, including a null
                    // state, gives DS_IDENTIFIED. The value is boxed as an int.
                    if (AssignedPlatformInternal != null)
                    {
                        object generalState = GetPlatformState(PlatformStates.General);
                        if ((generalState != null) && ((int)generalState == (int)PlatformStates.Readiness))
                            returnValue = (int)DS_ENUM_TREE_OVERLAY.DS_READY; // Ready
                        else
                            returnValue = (int)DS_ENUM_TREE_OVERLAY.DS_IDENTIFIED; // Identified
                    }
                    else
                    {
                        // Without an assigned platform, the EnablePlatform device property decides
                        // between DS_NONE and DS_DISABLED. When PoInternalInterfaces does not
                        // offer IDeviceProperties2, the default of true gives DS_NONE.
                        IDeviceProperties2 preProperties = PoInternalInterfaces as IDeviceProperties2;

                        object enableInformation = true;
                        if (preProperties != null)
                        {
                            preProperties.GetProperty("EnablePlatform", out enableInformation);
                        }

                        if ((bool)enableInformation)
                            returnValue = (int)DS_ENUM_TREE_OVERLAY.DS_NONE;
                        else
                            returnValue = (int)DS_ENUM_TREE_OVERLAY.DS_DISABLED;
                    }
                    break;
                // Unlike PlatformState, this case returns the enum value itself, not an int. Any
                // StatePlatform other than 0 and 6 falls through to DS_MEASURING; for example, 3
                // also yields DS_MEASURING.
                case ExtensionInformation.MeasurementState:
                    // 0 - None
                    // 6 - Calibration
                    // 8 - Measurement
                    if (StatePlatform == 0)
                        returnValue = DS_ENUM_TREE_OVERLAY.DS_EMPTY;
                    else if (StatePlatform == 6)
                        returnValue = DS_ENUM_TREE_OVERLAY.DS_CALIBRATION;
                    else
                        returnValue = DS_ENUM_TREE_OVERLAY.DS_MEASURING;
                    break;
                case ExtensionInformation.ActiveApplicationIsLoaded:
                    // These cases pass on the results of the corresponding Get methods unchanged.
                    returnValue = GetActiveApplicationIsLoaded();
                    break;
                case ExtensionInformation.ActiveVarDescGUIDs:
                    returnValue = GetActiveVarDescGUIDs();
                    break;
                case ExtensionInformation.AssignedPlatformApplications:
                    returnValue = GetAssignedPlatformApplications();
                    break;
                case ExtensionInformation.AssignedPlatformActiveApplication:
                    returnValue = GetAssignedPlatformActiveApplication();
                    break;
                case ExtensionInformation.IsDiscontinued:
                    returnValue = IsDiscontinued;
                    break;
                case ExtensionInformation.NodeIcon:
                    // The icon of the platform's type; a platform with an icon of its own answers it in an override.
                    returnValue = 0;
                    break;
                case ExtensionInformation.StateIcon:
                    // StateIcon reuses the PlatformState answer through a virtual call, so both
                    // report the same int overlay, including when an override changes
                    // PlatformState.
                    returnValue = GetInformation(ExtensionInformation.PlatformState);
                    break;
                default:
                    // Unsupported values return null, consistent with HasInformation returning
                    // false for them.
                    returnValue = null;
                    break;
            }
            return returnValue;
        }
    }
}
