/*
 * Manages the loadable application images held as nodes in the experiment tree, and the assignment
 * of a platform object to this extension. The public add, reload, remove and replace entry points
 * each first require the license and an Inactive calibration state, and report refusals through
 * SubmitMessageInternal, which throws COMException for errors and warnings when automated.
 * Application nodes are found by their NodeType, and the active one is marked by its Active
 * property and bit 0x4 of TextMode. Adding copies the file into the experiment, activates the
 * node, then updates the substitute, the device properties and a global-state subscription that
 * can later prompt a reload. Assigning a platform swaps event registrations and back-references,
 * refreshes the tree on the STA thread and raises AssignmentChanged.
 */
using torneTec.Common;
using torneTec.Common.Automation;
using static torneTec.Common.Automation.STAInvoker;
using torneTec.Common.Container.Foundation;
using torneTec.Common.Container.Rta;
using torneTec.Common.MessageHandler;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.Common.ServiceProvider;
using torneTec.Common.ServiceProviderInterfaces;
using torneTec.Common.VariableFramework.RasterService;
using torneTec.Common.Wizard;
using torneTec.ControlDesk.DataLogging;
using torneTec.ControlDesk.Devices.NavigatorItem;
using torneTec.ControlDesk.Devices.Raster;
using torneTec.ControlDesk.Devices.VariableDescription;
using torneTec.ControlDesk.Infrastructure.ApplicationMessaging;
using torneTec.DAQServices;
using torneTec.ExceptionLogger;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.LegacyRasterService;
using torneTec.PlatformAdapterObjects.Interfaces;
using torneTec.PlatformAdapterObjects.Messages;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.ControlDeskPlatform;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace torneTec.PlatformAdapterObjects
{
    public abstract partial class ExtensionNGBase : ControlDeskPlatform, IWizardCaptionStringProvider, INotifyPropertyChanged,
        IVariableDescriptionNavigatorItemProvider, ISupportingVariableDescription, ISupportingSdfVariableDescription,
        IBasePlatform, ICalibrationEvents, IConnectionEvents, IContextMenuCallback, IDataLoggingConfiguration,
        IEnablePlatformProperty, IExperimentTree, IExtensionInformation, IExtensionSubstituteAccess, IMeasurementEvents,
        IMultiprocessorPlatform, ICommonPlatform, IPlatformApplicationImageAccess, IPlatformAssignment, IPlatformAssignment2, IPlatformCalibration,
        IPlatformGroup, IPlatformInformation, IPlatformMeasurement, IPlatformSyncGroupMember,
        IPrepareCalibrationMeasurement, IRasterServiceProvider, IResumeCalibrationMeasurement, IRTPEvents
    {
        /// <summary>
        /// Returns the new application node, or null as soon as one check fails: license,
        /// calibration state, SupportsAddApplication, the confirmation dialog, or file validation.
        /// Each refused check submits its own message before returning, so under automation the
        /// refusal surfaces as a COMException rather than a null.
        /// </summary>
        public object AddApplication(string filePath, bool suppressDialog = false)
        {
            if (!ApplicationImageHelper.ConfigureApplicationAllowedByLicense())
            {
                SubmitMessageInternal(new IDS_E_NOT_ALLOWED_LICENSE());
                return null;
            }

            if (!ConfigureApplicationAllowedByPlatformState())
            {
                SubmitMessageInternal(new IDS_E_APP_ADD_IMPOSSIBLE());
                return null;
            }

            if (!SupportsAddApplication())
            {
                SubmitMessageInternal(new IDS_E_ADD_LOADABLEAPPLICATION_NOT_ALLOWED(filePath, Name));
                return null;
            }

            bool dialogResult = true;
            // The confirmation appears only for interactive calls that did not pass
            // suppressDialog, and only while HasApplicationWithoutVariableDescription returns
            // false. Any answer other than OK leaves dialogResult false, so nothing is added and
            // null is returned without a further message.
            if (!suppressDialog && !AutomationFlag.IsAutomated && !HasApplicationWithoutVariableDescription())
            {
                // First time adding an app
                dialogResult = MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(new IDS_Q_ADD_APPLICATION_FIRST_TIME(), PoDisplayName)) == DialogResultCode.OK;
            }

            IExperimentNode newApplicationNode = null;
            // AssureFileNameIsValid may replace filePath with the file picked in an open dialog,
            // so the node is created from the picked path rather than the one passed in.
            if (dialogResult && AssureFileNameIsValid(ref filePath))
            {
                newApplicationNode = AddApplicationInternal(filePath);
            }

            return newApplicationNode;
        }

        public object GetActiveApplication()
        {
            return GetActiveApplicationInternal();
        }

        public string GetActiveApplicationPath()
        {
            // Resolves the copy inside the experiment for the node found by
            // GetActiveApplicationInternal; when no application is active, the helper receives
            // null.
            return ApplicationImageHelper.GetExperimentFilePath(GetActiveApplicationInternal());
        }

        public string GetActiveApplicationSourcePath()
        {
            // Same lookup as GetActiveApplicationPath, but resolves the external source path
            // stored on the node instead of the experiment copy.
            return ApplicationImageHelper.GetExternalFilePath(GetActiveApplicationInternal());
        }

        public IEnumerable<object> GetAllApplications()
        {
            return GetAllApplicationsInternal();
        }

        /// <summary>
        /// Returns false for anything that is not an IExperimentNode. If the source file has
        /// vanished, an interactive user may pick a replacement; the reload runs only if the final
        /// path exists and has a supported extension. Under automation a missing source simply
        /// yields false, without a message.
        /// </summary>
        public bool ReloadApplication(object item)
        {
            if (!ApplicationImageHelper.ConfigureApplicationAllowedByLicense())
            {
                SubmitMessageInternal(new IDS_E_NOT_ALLOWED_LICENSE());
                return false;
            }

            if (!ConfigureApplicationAllowedByPlatformState())
            {
                SubmitMessageInternal(new IDS_E_APP_RELOAD_IMPOSSIBLE());
                return false;
            }

            bool retVal = false;
            if (item is IExperimentNode experimentNode)
            {
                string externalFilePathAbs = ApplicationImageHelper.MakeAbsolutePath(ApplicationImageHelper.GetExternalFilePath(experimentNode));

                if (!File.Exists(externalFilePathAbs) && !AutomationFlag.IsAutomated)
                {
                    string appName = experimentNode.Name;

                    // Ask user to manually choose file to load
                    if (MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(new IDS_Q_RELOAD_APPLICATION_SOURCE_FILE_NOT_EXIST(appName, externalFilePathAbs), PoDisplayName)) == DialogResultCode.Yes)
                    {
                        // The dialog's result overwrites the stored path and is checked again by
                        // File.Exists and HasSupportedFileExtension below before any reload
                        // happens.
                        externalFilePathAbs = ApplicationImageHelper.ShowApplicationImageOpenFileDialog(GetWindowHandle(), ProvidedPlatformType, FeatureManager);
                    }
                }

                if (File.Exists(externalFilePathAbs) && HasSupportedFileExtension(externalFilePathAbs))
                {
                    retVal = ReloadOrReplaceApplicationInternal(experimentNode, externalFilePathAbs);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Items that are not ExperimentNode instances are ignored without a message. A removal
        /// that rootNode reports as failed throws, instead of returning a status.
        /// </summary>
        public void RemoveApplication(object item)
        {
            if (!ApplicationImageHelper.ConfigureApplicationAllowedByLicense())
            {
                SubmitMessageInternal(new IDS_E_NOT_ALLOWED_LICENSE());
                return;
            }

            if (!ConfigureApplicationAllowedByPlatformState())
            {
                SubmitMessageInternal(new IDS_E_APP_REMOVE_IMPOSSIBLE());
                return;
            }

            if (item is ExperimentNode node && !rootNode.RemoveNode(node))
            {
                throw new Exception("Failed to remove Experiment node for application!");
            }
        }

        /// <summary>
        /// The node must be one of the current application nodes. If it is not, the file name is
        /// never validated, so isFileNameValid stays false and both trace lines are written. The
        /// replacement itself shares ReloadOrReplaceApplicationInternal with ReloadApplication.
        /// </summary>
        public bool ReplaceApplication(object node, string fileName)
        {
            if (!ApplicationImageHelper.ConfigureApplicationAllowedByLicense())
            {
                SubmitMessageInternal(new IDS_E_NOT_ALLOWED_LICENSE());
                return false;
            }

            if (!ConfigureApplicationAllowedByPlatformState())
            {
                SubmitMessageInternal(new IDS_E_APP_REPLACE_IMPOSSIBLE());
                return false;
            }

            bool retVal = false;
            bool isFileNameValid = false;
            IExperimentNode experimentNode = node as IExperimentNode;
            if (IsApplicationNodeValid(experimentNode))
            {
                isFileNameValid = AssureFileNameIsValid(ref fileName);
            }
            else
            {
                Trace.WriteLine("ReplaceApplication: experimentNode is invalid!");
            }

            if (isFileNameValid)
            {
                retVal = ReloadOrReplaceApplicationInternal(experimentNode, fileName);
            }
            else
            {
                Trace.WriteLine("ReplaceApplication: fileName is invalid!");
            }

            return retVal;
        }

        internal void ActivateApplicationInternal(IExperimentNode experimentNodeToActivate)
        {
            // A null argument changes nothing, so the previously active application keeps its
            // marks. Otherwise every application node is cleared first and only then is the target
            // marked, so at most one listed node ends up active.
            if (experimentNodeToActivate != null)
            {
                foreach (IExperimentNode appNode in GetAllApplicationsInternal())
                {
                    appNode.SetProperty("Active", false);

                    // The cast requires TextMode to hold a boxed int. Worked example: a value of
                    // 0x5 becomes 0x1 after clearing bit 0x4, and setting the bit on 0x1 gives 0x5
                    // again.
                    int textModeValue = (int)appNode.GetProperty("TextMode").Value;
                    // Unselect active application
                    textModeValue &= ~0x00000004;
                    appNode.SetProperty("TextMode", textModeValue);
                }

                experimentNodeToActivate.SetProperty("Active", true);
                int value = (int)experimentNodeToActivate.GetProperty("TextMode").Value;

                // Select active application
                value |= 0x00000004;
                experimentNodeToActivate.SetProperty("TextMode", value);
            }
        }

        /// <summary>
        /// Gets the active application from Experiment
        /// </summary>
        internal IExperimentNode GetActiveApplicationInternal()
        {
            // Returns the first node that IsActiveApplication accepts, or null when no application
            // node qualifies, including when there are no application nodes at all.
            return GetAllApplicationsInternal().FirstOrDefault(ApplicationImageHelper.IsActiveApplication);
        }

        internal IEnumerable<IExperimentNode> GetAllApplicationsInternal()
        {
            // Matches NodeType by exact, case-sensitive string comparison, so every node in the
            // tree typed "LoadableApplication" counts as an application.
            return FindNodes(node => node.NodeType.Equals("LoadableApplication"));
        }

        /// <summary>
        /// The substitute is rebuilt only when the experiment-file path differs, ignoring case,
        /// from ApplicationPathInternal. Re-adding the same path skips straight to
        /// SetPlatformPropertiesAfterApplicationWasAdded. The substitute gets its Parent before
        /// SetMpProperty and the COM device handling run.
        /// </summary>
        internal void HandleAddedApplication(IExperimentNode newApplicationNode)
        {
            string applicationPath = ApplicationImageHelper.GetExperimentFilePath(newApplicationNode);
            if (!ApplicationPathInternal.Equals(applicationPath, StringComparison.InvariantCultureIgnoreCase))
            {
                SubstituteSingle = SubstituteFactory.CreatePlatformSubstitute(SubstituteType, this, PoExperimentName, PoDisplayName, false);
                SubstituteSingle.Parent = this;

                SetMpProperty(SubstituteSingle, false);

                ManageCOMDeviceConnection();

                OnPropertyChanged(nameof(ActiveVariableDescriptionInternal));
                OnPropertyChanged("MeasurementService");

                // The stored path is updated before the event fires, so the second invocation
                // below can carry the new path.
                ApplicationPathInternal = applicationPath;

                // Handlers receive the same args object twice: first with a null Application, then
                // with Application set to the new path. A handler that keeps a reference to the
                // args sees it change after the first call.
                if (VaribleDescriptionChanged != null)
                {
                    VaribleDescriptionChangedEventArgs varDescArgs = new VaribleDescriptionChangedEventArgs(null);
                    VaribleDescriptionChanged.Invoke(this, varDescArgs);
                    varDescArgs.Application = ApplicationPathInternal;
                    VaribleDescriptionChanged.Invoke(this, varDescArgs);
                }
            }

            SetPlatformPropertiesAfterApplicationWasAdded();
        }

        /// <summary>
        /// An IsProperty result of 0 means the property is missing and it is added first. It is
        /// then set only when IsProperty reports 1. The method returns true only when SetProperty
        /// returns non-zero. PoInternalInterfaces is expected to implement IDeviceProperties2,
        /// because the `as` cast is used without a null check.
        /// </summary>
        internal bool SetDeviceProperty(string name, object value)
        {
            bool modified = false;
            var internalInterfaces = PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceProperties2;
            if (internalInterfaces.IsProperty(name) == 0)
            {
                internalInterfaces.AddProperty(name, value);
            }

            if (1 == internalInterfaces.IsProperty(name))
            {
                modified = internalInterfaces.SetProperty(name, value) != 0;
            }

            return modified;
        }

        /// <summary>
        /// Called after each added application. The connectedToGlobalStateManager flag prevents
        /// subscribing gsm_GlobalNotification twice. If the global state feature is not available,
        /// the flag stays false and the next call tries again.
        /// </summary>
        internal void SetPlatformPropertiesAfterApplicationWasAdded()
        {
            SetDeviceProperty("ProhibitAddVariableDescription", true);
            SetDeviceProperty("EnableRemoveActiveVarDesc", false);
            SetDeviceProperty("HasApplicationWithoutVariableDescription", true);

            if (!connectedToGlobalStateManager)
            {
                if (FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderGlobaleStateManager) is IGlobalStateProvider gsm)
                {
                    gsm.GlobalNotification += gsm_GlobalNotification;
                    connectedToGlobalStateManager = true;
                }
            }
        }

        internal void ShowProperties(IExperimentNode experimentNod)
        {
            // The node argument is not used. The method only brings the XGridProvider feature to
            // the front, when that feature exists.
            if (FeatureManager.GetFeature("XGridProvider") is IXGridProvider xGridProvider)
            {
                xGridProvider.BringToFront();
            }
        }

        /// <summary>
        /// True only when there is no LegacyVariableDescription, the platform is not in a project
        /// (or project support is unavailable), and the extension information
        /// SupportsAddApplication exists and is true. For example, a platform inside a project
        /// always gets false, whatever the extension information says.
        /// </summary>
        internal bool SupportsAddApplication()
        {
            bool result = false;

            if (LegacyVariableDescription == null) // only in the case of non VD based OA
            {
                bool supportsAddApp = false;
                if (FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderProjectExperimentSupport) is IProjectExperimentHelper projectExpSupport)
                {
                    supportsAddApp = projectExpSupport.IsPlatformInProject(this);
                }
                if (supportsAddApp == false && HasInformation(ExtensionInformation.SupportsAddApplication))
                {
                    result = (bool)GetInformation(ExtensionInformation.SupportsAddApplication);
                }
            }

            return result;
        }

        private IExperimentNode AddApplicationInternal(string externalFilePath)
        {
            IExperimentNode retVal = null;

            // The node stores the relative form when TryMakeRelativePath can produce one, so the
            // experiment does not depend on the absolute location.
            string realtivePath = ApplicationImageHelper.TryMakeRelativePath(externalFilePath);
            ExperimentNode newApplicationNode = ApplicationImageHelper.CreateApplicationNode(rootNode, realtivePath);

            rootNode.AddNode(newApplicationNode);

            // A UniqueID that is not positive after AddNode makes the method return null without
            // submitting a message.
            if (newApplicationNode.UniqueID > 0)
            {
                if (ApplicationImageHelper.CopyApplicationToExperiment(externalFilePath, newApplicationNode))
                {
                    string experimentFilePath = ApplicationImageHelper.GetExperimentFilePath(newApplicationNode);

                    BaseMessage information = BasePlatformNG.NewMessageWithModuleName(new IDS_T_COPIEDFILE(externalFilePath, experimentFilePath), PoDisplayName);
                    MessageWrapper.Submit(information);

                    // Update file Write time and activate application
                    ApplicationImageHelper.GetFileDate(newApplicationNode);
                    ActivateApplicationInternal(newApplicationNode);
                    hasApplicationWithoutVariableDescription = true;

                    HandleAddedApplication(newApplicationNode);

                    retVal = newApplicationNode;
                }
                else
                {
                    IDS_E_COULDNOTCOPY message = new IDS_E_COULDNOTCOPY(externalFilePath, ApplicationImageHelper.GetExperimentFilePath(newApplicationNode));
                    SubmitMessageInternal(message);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns true only for an existing file with a supported extension; fileName may be
        /// replaced through an open dialog. An unsupported extension is always reported. A missing
        /// file is reported only under automation, or when the dialog returned something other than
        /// string.Empty. When the dialog returns string.Empty, false is returned silently.
        /// </summary>
        private bool AssureFileNameIsValid(ref string fileName)
        {
            bool result = false;
            bool fileSelected = false;
            if (!AutomationFlag.IsAutomated && !File.Exists(fileName))
            {
                // if file not exists, user is asked to select a file
                fileName = ApplicationImageHelper.ShowApplicationImageOpenFileDialog(GetWindowHandle(), ProvidedPlatformType, FeatureManager);
                fileSelected = !string.Empty.Equals(fileName);
            }

            if (File.Exists(fileName))
            {
                if (HasSupportedFileExtension(fileName))
                {
                    result = true;
                }
                else
                {
                    IDS_E_UNSUPPORTED_FILE_TYPE message = new IDS_E_UNSUPPORTED_FILE_TYPE(Path.GetExtension(fileName), PoDisplayName);
                    SubmitMessageInternal(message);
                }
            }
            else if (AutomationFlag.IsAutomated | fileSelected)
            {
                IDS_E_FILE_NOT_EXISTS message = new IDS_E_FILE_NOT_EXISTS(fileName);
                SubmitMessageInternal(message);
            }

            return result;
        }

        private bool ConfigureApplicationAllowedByPlatformState()
        {
            // Add, reload, remove and replace all call this, so any calibration state other than
            // Inactive blocks them.
            return (PlatformCalibrationState)GetPlatformState(PlatformStates.PlatformCalibration) == PlatformCalibrationState.Inactive;
        }

        private IntPtr GetWindowHandle()
        {
            // Returns IntPtr.Zero as the dialog owner handle when no IComponentServices is
            // available from the service provider.
            IComponentServices compServices = this.GetFromServiceProvider<IComponentServices>();
            if (compServices != null)
            {
                return compServices.ApplicationWindow;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Case-insensitive substring test of the file's extension against the dialog filter
        /// string. Example: with the filter "Files (*.abc)|*.abc", the file "x.ABC" gives ".abc",
        /// which is found, so the result is true. A file without an extension, or an extension
        /// without filter information, gives false.
        /// </summary>
        private bool HasSupportedFileExtension(string fileName)
        {
            bool result = false;
            string fileExtension = Path.GetExtension(fileName);
            if (!string.IsNullOrEmpty(fileExtension))
            {
                string supportedfileExtensionString = null;
                if (HasInformation(ExtensionInformation.ApplicationFileDialogFilter))
                {
                    supportedfileExtensionString = (string)GetInformation(ExtensionInformation.ApplicationFileDialogFilter);
                }
                if (!string.IsNullOrEmpty(supportedfileExtensionString))
                {
                    result = supportedfileExtensionString.ToLowerInvariant().Contains(fileExtension.ToLowerInvariant());
                }
            }
            return result;
        }

        private bool IsApplicationNodeValid(IExperimentNode experimentNode)
        {
            bool result = false;
            // Membership uses the default equality of the nodes, so only a node that is currently
            // listed as an application is accepted.
            if (experimentNode != null && GetAllApplicationsInternal().Contains(experimentNode))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Points the node's FilePath at the new source first, because the target path is then
        /// derived from the node. Any existing copy and its directory are deleted, the node is
        /// renamed to the new file name if it differs, and then the file is copied. Returns true
        /// only if the copy succeeds.
        /// </summary>
        private bool ReloadOrReplaceApplicationInternal(IExperimentNode experimentNode, string externalFilePath)
        {
            bool result = false;

            string realtivePath = ApplicationImageHelper.TryMakeRelativePath(externalFilePath);
            experimentNode.SetProperty("FilePath", realtivePath);
            string targetPath = ApplicationImageHelper.GetExperimentFilePath(experimentNode);

            string diretory = Path.GetDirectoryName(targetPath);
            try
            {
                if (File.Exists(targetPath))
                {
                    ApplicationImageHelper.RemoveReadOnlyFlag(targetPath);
                    File.Delete(targetPath);
                    if (diretory != null)
                    {
                        // Directory.Delete without the recursive flag throws if the directory
                        // still holds other files. That exception, like any error from the
                        // deletion, is logged by the catch below, and the copy is still attempted.
                        Directory.Delete(diretory);
                    }
                }
            }
            catch (Exception e)
            {
                UnexpectedExceptionLogFactory.CreateLogger(MethodBase.GetCurrentMethod().DeclaringType?.Name).Error(e);
            }
            
            var tempAppName = Path.GetFileName(externalFilePath);
            var appName = experimentNode.GetProperty("Name").Value as string;
            if (appName is not null)
            {
                // The comparison is ordinal and case-sensitive, so a name that differs only in
                // case is also rewritten. A Name that is not a string is left untouched.
                if (!appName.Equals(tempAppName))
                {
                    experimentNode.SetProperty("Name", Path.GetFileName(externalFilePath));
                }
            }

            if (ApplicationImageHelper.CopyApplicationToExperiment(externalFilePath, experimentNode))
            {
                string experimentFilePath = ApplicationImageHelper.GetExperimentFilePath(experimentNode);

                MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(new IDS_T_COPIEDFILE(externalFilePath, experimentFilePath), PoDisplayName));

                result = true;
            }
            else
            {
                IDS_E_COULDNOTCOPY message = new IDS_E_COULDNOTCOPY(externalFilePath, ApplicationImageHelper.GetExperimentFilePath(experimentNode));
                SubmitMessageInternal(message);
            }

            return result;
        }

        private void SubmitMessageInternal(BaseMessage baseMessage)
        {
            // The module name is added to the message before either path below uses it.
            BaseMessage message = BasePlatformNG.NewMessageWithModuleName(baseMessage, PoDisplayName);

            // Under automation, Error, Warning and Exception messages throw a COMException
            // carrying the text returned by MsgHandler, so MessageWrapper.Submit is not reached.
            // Other severities, and all interactive calls, go through MessageWrapper.
            if (AutomationFlag.IsAutomated)
            {
                if (baseMessage.Severity == Severity.Error || baseMessage.Severity == Severity.Warning || baseMessage.Severity == Severity.Exception)
                {
                    throw new COMException(MsgHandler.SubmitMessage(message).GetMessageText());
                }
            }

            MessageWrapper.Submit(message);
        }

        /// <summary>
        /// Acts only for interactive sessions and a StateInfo of 32768, and only when the active
        /// application needs reloading. Yes proceeds to reload with the same missing-source
        /// handling as ReloadApplication; any other answer except Cancel returns quietly. The
        /// result of the reload is ignored.
        /// </summary>
        private void gsm_GlobalNotification(object sender, GlobalStateEventArgs e)
        {
            if (!AutomationFlag.IsAutomated && e != null && e.StateInfo == 32768)
            {
                IExperimentNode activeApp = GetActiveApplicationInternal();

                if (ApplicationImageHelper.ApplicationNeedsToBeReloaded(activeApp))
                {
                    string appName = activeApp.Name;

                    // Ask user if he want to reload application
                    DialogResultCode rslt = MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(new IDS_Q_APPLICATION_CHANGED_YES_NO_CANCEL(appName), PoDisplayName));
                    switch (rslt)
                    {
                        case DialogResultCode.Cancel:
                            // Cancel is turned into a message-less Exception thrown back into
                            // whatever raised GlobalNotification.
                            throw new Exception();
                        case DialogResultCode.Yes:
                            break;
                        default:
                            return;
                    }

                    string externalFilePathAbs = ApplicationImageHelper.MakeAbsolutePath(ApplicationImageHelper.GetExternalFilePath(activeApp));

                    if (!File.Exists(externalFilePathAbs) && !AutomationFlag.IsAutomated)
                    {
                        // Ask user to manually choose file to load
                        rslt = MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(new IDS_Q_RELOAD_APPLICATION_SOURCE_FILE_NOT_EXIST(appName, externalFilePathAbs), PoDisplayName));

                        if (rslt == DialogResultCode.Yes)
                        {
                            externalFilePathAbs = ApplicationImageHelper.ShowApplicationImageOpenFileDialog(GetWindowHandle(), ProvidedPlatformType, FeatureManager);
                        }
                    }

                    if (File.Exists(externalFilePathAbs) && HasSupportedFileExtension(externalFilePathAbs))
                    {
                        ReloadOrReplaceApplicationInternal(activeApp, externalFilePathAbs);
                    }
                }
            }
        }

        #region IPlatformAssignment
        /// <summary>
        /// Each read builds a new facade from the assigned platform, which must be a
        /// BasePlatformNGBase for the `as` cast to succeed. While unassigned, automation gets a
        /// COMException and interactive callers get null.
        /// </summary>
        [Browsable(false)]
        public object AssignedAutomationFacade
        {
            get
            {
                if (assignedPlatform != null)
                {
                    return (assignedPlatform as torneTec.PlatformManagement.PlatformObjects.BasePlatformNGBase).NewFacade(null);
                }
                else if (AutomationFlag.IsAutomated)
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED);
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion

        #region IAssignmentNG

        private void CreateAssignmentFacade()
        {
            // Creates the facade by reflection. The constructor of AssignmentFacadeType must
            // accept a disconnected delegate, an automated delegate and this extension, in that
            // order.
            var assemblyParent = Assembly.GetAssembly(AssignmentFacadeType);

            // The disconnected delegate reads AssignedPlatformInternal each time it is invoked, so
            // it follows later assignments. The automated delegate always reports false.
            assignmentFacade = (IAssignmentInfoFacade)Activator.CreateInstance(AssignmentFacadeType, new object[] { new IsDisconnectedDelegate(() => { if (AssignedPlatformInternal == null) return true; else return false; }), new IsAutomatedDelegate(() => { return false; }), this });
        }

        private void OnAssignmentChanged()
        {
            // The null check avoids invoking the event when there are no subscribers. Handlers
            // receive a fresh EventArgs on each call.
            if (AssignmentChanged != null)
            {
                AssignmentChanged(this, new EventArgs());
            }
        }

        public void AssignFromRegisterInfo(PfmAssignmentMode mode, IPlatformRegisterInfo registerInfo)
        {
            // Goes through AssignmentFacade, so the first call here can trigger creation of the
            // facade.
            this.AssignmentFacade.AssignFromRegisterInfo(mode, registerInfo);
        }

        [Browsable(false)]
        public torneTec.InterfaceDefinitions.PlatformManagement.Assignment.IAssignmentInfo AssignmentInfo
        {
            // Both accessors forward to the facade, which is created on first access.
            get { return this.AssignmentFacade.AssignmentInfo; }
            set { this.AssignmentFacade.AssignmentInfo = value; }
        }

        [Browsable(false)]
        protected IAssignmentInfoFacade AssignmentFacade
        {
            get
            {
                // The facade is created lazily on first use and then reused for every later call.
                if (assignmentFacade == null)
                {
                    CreateAssignmentFacade();
                }
                return assignmentFacade;
            }
        }
        #endregion


        #region IPlatformAssignment2

        /// <summary>
        /// Gets the assigned platform of this Platform.
        /// If a null value is returned the platform is not assigned.
        /// </summary>
        [Browsable(false)]
        public IPlatformObject AssignedPlatformInternal
        {
            // Returns the backing field that SetAssignedPlatform writes and that the disconnected
            // delegate in CreateAssignmentFacade reads.
            get { return assignedPlatform; }
        }

        /// <summary>
        /// Gets the assigned platform of this Platform.
        /// If a null value is returned the platform is not assigned.
        /// </summary>
        [Browsable(false)]
        IPlatformObject IPlatformAssignment2.AssignedPlatform
        {
            get { return assignedPlatform; }
        }

        /// <summary>
        /// IAssignmentInfoFacade is used.
        /// </summary>
        [Browsable(false)]
        public bool AssignmentNG
        {
            get { return true; }
        }

        /// <summary>
        /// Configures a platform to this Platform.
        /// </summary>
        /// <param name="platform">The platform which should be assigned.</param>
        public virtual void SetAssignedPlatform(IPlatformObject platform)
        {
            // Reassigning the same platform only refreshes the tree. Otherwise the old platform is
            // detached before the field changes, and the new one is attached under a wait cursor.
            // Then follow calibration cleanup, tree refresh, AssignmentChanged, COM handling,
            // Verify, and the connect or disconnect notification. Both platforms must be
            // BasePlatformNGBase because of the casts.
            if (platform != AssignedPlatformInternal)
            {
                if (assignedPlatform != null)
                {
                    // The old platform's events are unregistered and its back-reference cleared
                    // while AssignedPlatformInternal still returns it, that is, before
                    // assignedPlatform is overwritten.
                    UnregisterPlatformNGEvents(AssignedPlatformInternal);
                    ((BasePlatformNGBase)AssignedPlatformInternal).AssociatedExtension = null;

                    // Platform removed
                    RemoveConnectionProperties();
                }

                assignedPlatform = platform;

                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    if (assignedPlatform != null)
                    {
                        // A PM_PLATFORM gets the plain message. Other types also report
                        // AssignmentInfo.Mode, which goes through the facade and can create it on
                        // first use.
                        if (assignedPlatform.ProvidedPlatformType == PfmPlatformType.PM_PLATFORM)
                        {
                            MessageWrapper.Submit(new AssignPMPlatformToExpPlatform(assignedPlatform.PoName, this.PoDisplayName));
                        }
                        else
                        {
                            MessageWrapper.Submit(new AssignPMPlatformToExpPlatform2(assignedPlatform.PoName, this.PoDisplayName, this.AssignmentInfo.Mode.ToString()));
                        }

                        // Registers events and sets the back-reference before DeviceIsPlugged and
                        // AddConnectionProperties run.
                        RegisterPlatformNGEvents(AssignedPlatformInternal);
                        ((BasePlatformNGBase)AssignedPlatformInternal).AssociatedExtension = this;

                        // The new platform is assigned.
                        this.ExperimentFacadeInternal.DeviceIsPlugged(true);

                        AddConnectionProperties();
                    }

                    // For example, clearing the assignment while StatePlatform is 1 runs
                    // CleanUpCalibrationMeasurement; a StatePlatform of 0 skips it.
                    if (assignedPlatform == null && StatePlatform > 0)
                    {
                        CleanUpCalibrationMeasurement();
                    }

                    // The tree refresh is marshalled through m_STAInvokerBase rather than calling
                    // Root.Refresh directly on the current thread.
                    m_STAInvokerBase.Call(new STACallWrapperVoid(() =>
                    {
                        Root.Refresh();
                    }));

                    OnAssignmentChanged();

                    ManageCOMDeviceConnection();

                    this.ExperimentFacadeInternal.Verify();

                    // Needs new platform
                    if (assignedPlatform != null)
                    {
                        // Runs last, after Verify, so connection handlers see the finished
                        // assignment. Clearing the assignment also calls ResetLicenseKeyCheck.
                        OnPlatformConnected();
                    }
                    else
                    {
                        OnPlatformDisconnected();
                        ResetLicenseKeyCheck();
                    }
                }
                finally
                {
                    // The finally restores the default cursor even if any step above throws.
                    Cursor.Current = Cursors.Default;
                }
            }
            else
            {
                m_STAInvokerBase.Call(new STACallWrapperVoid(() =>
                {
                    Root.Refresh();
                }));
            }
        }

        /// <summary>
        /// Does nothing here. SetAssignedPlatform calls it only when the assignment is cleared, so
        /// derived classes can override it to react to that.
        /// </summary>
        public virtual void ResetLicenseKeyCheck() { }

        #endregion
    }
}
