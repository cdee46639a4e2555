using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using torneTec.Common.FeatureManager;
using torneTec.Common.ServiceProviderInterfaces;
using torneTec.ExceptionLogger;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.CoreRuntime;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterObjects.Properties;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.Common.Types.Utilities;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Helper class for sharing code.
    /// </summary>
    internal static class ApplicationImageHelper
    {
        /// <summary>
        /// Type name of an application image node.
        /// </summary>
        public const string ApplicationImageType = "LoadableApplication";

        /// <summary>
        /// File date property.
        /// </summary>
        public const string FileDate = "FileDate";

        /// <summary>
        /// File path property.
        /// </summary>
        public const string FilePath = "FilePath";

        /// <summary>
        /// Appends an info text to already existing. The info text is saved like a property
        /// </summary>
        /// <param name="experimentNode">Experiment node.</param>
        /// <param name="newInfoText">New info text to be append.</param>
        public static void AppendInfoText(IExperimentNode experimentNode, string newInfoText)
        {
            // A null node is ignored. The text is only appended when the node already has an
            // "InfoText" property whose value is not null, so a missing property is never created
            // here.
            if (null != experimentNode)
            {
                string infoText = null;
                IExperimentNodeProperty prop = experimentNode.GetProperty("InfoText");
                if (null != prop)
                {
                    infoText = (string)prop.Value;
                }

                if (null != infoText)
                {
                    // Plain concatenation with no separator, so callers must supply any spacing or
                    // line break themselves.
                    infoText += newInfoText;
                    experimentNode.SetProperty("InfoText", infoText);
                }
            }
        }

        /// <summary>
        /// Gets the display name of the experiment node.
        /// </summary>
        /// <param name="experimentNode">Experiment node.</param>
        /// <returns>Display name of the experiment node.</returns>
        public static string GetDisplayName(IExperimentNode experimentNode)
        {
            string retVal = string.Empty;

            if (null != experimentNode)
            {
                IExperimentNodeProperty prop = experimentNode.GetProperty("NodeDisplayText");
                if (null != prop)
                {
                    retVal = Convert.ToString(prop.Value);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the file date.
        /// </summary>
        /// <param name="experimentNode">Experiment node with a <see cref="FileDate"/> property.</param>
        /// <returns>File date in UTC format. If no file date can be determined the return value is DateTime.MinValue.</returns>
        public static DateTime GetFileDate(IExperimentNode experimentNode)
        {
            DateTime retVal = DateTime.MinValue;

            if (null != experimentNode)
            {
                IExperimentNodeProperty prop = experimentNode.GetProperty(FileDate);
                if (null != prop)
                {
                    // A FileDate of DateTime.MinValue is the marker for "not yet determined".
                    // Nodes built by CreateApplicationNode start with this value.
                    retVal = Convert.ToDateTime(prop.Value);
                    if (retVal.Equals(DateTime.MinValue))
                    {
                        // probably no listener was registered for OnNodePasted() so get the date.
                        retVal = UpdateFileDateProperty(experimentNode);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Updates the file date property: value set to last write time (UTC format) of the application file.
        /// </summary>
        /// <param name="experimentNode">Experiment node with a <see cref="FileDate"/> property.</param>
        /// <returns>Date of the application file in UTC format.</returns>
        public static DateTime UpdateFileDateProperty(IExperimentNode experimentNode)
        {
            // Stays DateTime.MinValue if the path is empty or FileInfo throws. That value is still
            // written to the property, so the next GetFileDate call tries again.
            DateTime retVal = DateTime.MinValue;

            string filePath = GetExperimentFilePath(experimentNode);

            try
            {
                // For a file that does not exist, LastWriteTimeUtc returns the 1601-01-01 UTC
                // placeholder rather than throwing, so that date can end up stored.
                FileInfo fi = new FileInfo(filePath);
                retVal = fi.LastWriteTimeUtc;
            }
            catch (Exception exc)
            {
                UnexpectedExceptionLogFactory.CreateLogger(MethodBase.GetCurrentMethod().DeclaringType?.Name).Error(exc);
            }

            // This runs after the try block, so the property is overwritten even when reading the
            // file date failed.
            experimentNode.SetProperty(FileDate, retVal);

            return retVal;
        }

        /// <summary>
        /// Determines whether the application file needs to be reloaded or not.
        /// </summary>
        /// <param name="experimentNode">Experiment node.</param>
        /// <returns><c>true</c> if application needs to be reloaded, otherwise <c>false</c>.</returns>
        internal static bool ApplicationNeedsToBeReloaded(IExperimentNode experimentNode)
        {
            bool retVal = false;
            // The external path is the FilePath property and the experiment path is StoragePath
            // combined with Name. Reload is reported only when both files exist and their contents
            // differ, so a missing file, or no node at all, counts as "no reload".
            if (null == experimentNode)
            {
                return retVal;
            }

            FileInfo fInfoExt = new FileInfo(GetExternalFilePath(experimentNode));
            FileInfo fInfoExp = new FileInfo(GetExperimentFilePath(experimentNode));
            if (fInfoExt.Exists && fInfoExp.Exists)
            {
                retVal = !FilesAreEqual(fInfoExt, fInfoExp);
            }

            return retVal;
        }

        /// <summary>
        /// Allowed unless the feature manager is reachable and reports the feature as off. With no
        /// service provider or no feature manager, the answer is true. The cast assumes the feature
        /// value is a boolean.
        /// </summary>
        internal static bool ConfigureApplicationAllowedByLicense()
        {
            bool allowed = true;
            ISpServiceProvider provider = TypeFactories.Factory.CreateObjectQualified<ISpServiceProvider>(ObjectFactoryTypeNames.ServiceProvider, false);
            if (null != provider)
            {
                IDSFeatureManager featureManager = provider.GetService(typeof(IDSFeatureManager).GUID) as IDSFeatureManager;
                if (null != featureManager)
                {
                    allowed = (bool)featureManager.GetFeatureValue("PlatformManagement.ConfigurePlatforms");
                }
            }

            return allowed;
        }

        /// <summary>
        /// Copies the application to experiment folder.
        /// </summary>
        /// <param name="sourceFilePath">Source file path.</param>
        /// <param name="experimentNode">Experiment node.</param>
        /// <returns><c>true</c> if operation succeeded, otherwise <c>false</c>.</returns>
        internal static bool CopyApplicationToExperiment(string sourceFilePath, IExperimentNode experimentNode)
        {
            string filePath = GetExperimentFilePath(experimentNode);
            bool retVal = false;

            // The experiment file path is expected to be project/experiment/snapshot/file. The
            // three GetDirectoryName calls climb one level each. For example, C:\P\E\S\app.x gives
            // S = C:\P\E\S, E = C:\P\E and P = C:\P.
            string experimentDirSnapshot = Path.GetDirectoryName(filePath) ?? string.Empty;
            string experimentDir = Path.GetDirectoryName(experimentDirSnapshot) ?? string.Empty;
            string projectDir = Path.GetDirectoryName(experimentDir) ?? string.Empty;
            // Only the project directory has to exist already. The experiment and snapshot folders
            // are created on demand, in parent-before-child order.
            if ((projectDir != null) && Directory.Exists(projectDir))
            {
                if (CreateDirectoryIfNeeded(experimentDir))
                {
                    if (CreateDirectoryIfNeeded(experimentDirSnapshot))
                    {
                        retVal = CopyFileToExperiment(sourceFilePath, filePath);
                        if (retVal)
                        {
                            // The FileDate is refreshed only after a successful copy, so it tracks
                            // the file inside the experiment folder.
                            UpdateFileDateProperty(experimentNode);
                        }
                    }
                    else
                    {
                        Trace.WriteLine("CopyApplicationToExperiment: CreateDirectory failed!");
                    }
                }
                else
                {
                    Trace.WriteLine("CopyApplicationToExperiment: CreateDirectory failed!");
                }
            }
            else
            {
                Trace.WriteLine("CopyApplicationToExperiment: experimentDirectory does not exist");
            }

            return retVal;
        }

        /// <summary>
        /// Copies file to experiment.
        /// </summary>
        /// <param name="sourceFilePath">Source file path.</param>
        /// <param name="destinationFilePath">Destination file path.</param>
        /// <returns><c>true</c> if file was copied successfully, otherwise <c>false</c>.</returns>
        internal static bool CopyFileToExperiment(string sourceFilePath, string destinationFilePath)
        {
            bool retVal = false;
            try
            {
                // Copying a file onto itself is skipped, and the method then returns false even
                // though the file is in place. The comparison ignores case, as Windows paths do.
                if (string.Compare(sourceFilePath, destinationFilePath, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    // remove readOnly flag
                    RemoveReadOnlyFlag(destinationFilePath);

                    File.Copy(sourceFilePath, destinationFilePath, true);

                    // Remove read-only flag
                    RemoveReadOnlyFlag(destinationFilePath);

                    if (File.Exists(destinationFilePath))
                    {
                        retVal = true;
                    }
                }
            }
            catch (Exception exc)
            {
                UnexpectedExceptionLogFactory.CreateLogger(MethodBase.GetCurrentMethod().DeclaringType?.Name).Error(exc);
            }

            return retVal;
        }

        /// <summary>
        /// Builds a detached node with every property the helpers read. FileDate starts at MinValue
        /// so that GetFileDate fills it in lazily. The parent's owner extension is shared and the
        /// context menu is built on demand.
        /// </summary>
        internal static ExperimentNode CreateApplicationNode(ExperimentNode parent, string filePath)
        {
            ExperimentNode retVal = new ExperimentNode();
            retVal.AddProperty(new ExperimentNodeProperty(FileDate, DateTime.MinValue, System.TypeCode.DateTime, a => true));
            retVal.AddProperty(new ExperimentNodeProperty(FilePath, filePath, System.TypeCode.String, a => true));
            retVal.AddProperty(new ExperimentNodeProperty("Active", false, System.TypeCode.Boolean, a => true));
            retVal.AddProperty(new ExperimentNodeProperty("InfoText", string.Empty, System.TypeCode.String, a => true));
            retVal.AddProperty(new ExperimentNodeProperty("Name", string.Empty, System.TypeCode.String, a => true));
            retVal.AddProperty(new ExperimentNodeProperty("StoragePath", string.Empty, System.TypeCode.String, a => true));
            // The default value false is declared with an Int32 type code.
            retVal.AddProperty(new ExperimentNodeProperty("TextMode", false, System.TypeCode.Int32, a => true));
            retVal.AddProperty(new ExperimentNodeProperty("NodeDisplayText", string.Empty, System.TypeCode.String, a => true));
            retVal.OwnerExtension = parent.OwnerExtension;
            retVal.Parent = parent;
            retVal.NodeType = ApplicationImageType;
            retVal.ContextMenuGetterFunctor = CreateContextMenu;

            return retVal;
        }

        /// <summary>
        /// Files of different length are unequal without being read. Otherwise both are compared in
        /// 8-byte blocks; the block count is rounded up, so a length of 20 gives 3 reads.
        /// </summary>
        internal static bool FilesAreEqual(FileInfo first, FileInfo second)
        {
            if (first.Length != second.Length)
            {
                return false;
            }

            int iterations = (int)Math.Ceiling((double)first.Length / 8);
            using (FileStream fs1 = first.OpenRead())
            using (FileStream fs2 = second.OpenRead())
            {
                // The buffers are reused. On a short final read the bytes left over from the
                // previous block stay in place in both buffers, and they are the same in both
                // because the earlier blocks matched.
                byte[] one = new byte[8];
                byte[] two = new byte[8];

                for (int i = 0; i < iterations; i++)
                {
                    fs1.Read(one, 0, 8);
                    fs2.Read(two, 0, 8);

                    if (BitConverter.ToInt64(one, 0) != BitConverter.ToInt64(two, 0))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the full absolute path of the asigned file to the experiment node in the experiment folder.
        /// </summary>
        /// <param name="experimentNode">Experiment node.</param>
        /// <returns>Full path of the asigned file to the experiment node in the experiment folder.</returns>
        internal static string GetExperimentFilePath(IExperimentNode experimentNode)
        {
            string retVal = string.Empty;
            string storagePath = GetStoragePath(experimentNode);
            // An empty storage path or name gives an empty result, which callers then pass to
            // FileInfo or Path.
            if (!string.Empty.Equals(storagePath))
            {
                string name = GetName(experimentNode);
                if (!string.Empty.Equals(name))
                {
                    retVal = Path.Combine(storagePath, name);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the externally absolute file path of the application.
        /// </summary>
        /// <param name="experimentNode">Experiment ndoe.</param>
        /// <returns>Absolute path of the application file.</returns>
        internal static string GetExternalFilePath(IExperimentNode experimentNode)
        {
            string retVal = string.Empty;

            if (null != experimentNode)
            {
                IExperimentNodeProperty prop = experimentNode.GetProperty(FilePath);
                if (null != prop)
                {
                    retVal = Convert.ToString(prop.Value);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the storage path of the experiment node.
        /// </summary>
        /// <param name="experimentNode">Experiment node.</param>
        /// <returns>Storage path of the experiment node.</returns>
        internal static string GetStoragePath(IExperimentNode experimentNode)
        {
            string retVal = string.Empty;

            if (null != experimentNode)
            {
                IExperimentNodeProperty prop = experimentNode.GetProperty("StoragePath");
                if (null != prop)
                {
                    retVal = Convert.ToString(prop.Value);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Determines whether passed experiment node is active.
        /// </summary>
        /// <param name="experimentNode">Experiment node.</param>
        /// <returns><c>true</c> if experiment node is active, otherwise <c>false</c>.</returns>
        internal static bool IsActiveApplication(IExperimentNode experimentNode)
        {
            bool retVal = false;

            if (null != experimentNode)
            {
                IExperimentNodeProperty prop = experimentNode.GetProperty("Active");
                if (null != prop)
                {
                    retVal = Convert.ToBoolean(prop.Value);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Determines whether owner extension of passed experiment node is system member.
        /// </summary>
        /// <param name="appNode">Experiment node.</param>
        /// <returns><c>true</c> if owner extension is system member, otherwise <c>false</c>.</returns>
        internal static bool OwnerExtensionIsSystemMember(IExperimentNode appNode)
        {
            bool retVal = false;
            // This assumes appNode is not null.
            IPlatformObject owner = appNode.OwnerExtension;
            if (null != owner)
            {
                IPlatformSystemProvider spHelp = ServiceAccess.GetService<IPlatformSystemProvider>();
                if (null != spHelp)
                {
                    if (spHelp.IsSystemMember(owner))
                    {
                        retVal = true;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Reloads the system.
        /// </summary>
        /// <param name="appNode">Experiment node.</param>
        /// <returns><c>true</c> if system is reloaded, otherwise <c>false</c>.</returns>
        internal static bool ReloadSystem(IExperimentNode appNode)
        {
            IPlatformObject owner = appNode.OwnerExtension;
            if (null != owner)
            {
                IPlatformSystemProvider spHelp = ServiceAccess.GetService<IPlatformSystemProvider>();
                if (null != spHelp)
                {
                    // Reload is asked for only when the provider reports it is needed. The method
                    // returns true either way, so callers cannot tell whether a reload happened.
                    if (spHelp.IsSystemReloadNeeded(owner))
                    {
                        spHelp.Reload(spHelp.GetAccordingSystem(owner));
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Removes read-only flag from the specified file. 
        /// </summary>
        /// <param name="filePath">Absolute file path.</param>
        internal static void RemoveReadOnlyFlag(string filePath)
        {
            if (File.Exists(filePath))
            {
                FileAttributes attr = File.GetAttributes(filePath);
                // Only the ReadOnly bit is cleared. All other attributes are kept.
                if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    // remove readOnly flag
                    attr = attr & ~FileAttributes.ReadOnly;
                    File.SetAttributes(filePath, attr);
                }
            }
        }

        /// <summary>
        /// Sets the storage path property of the experiment node.
        /// </summary>
        /// <param name="experimentNode">Experiment node.</param>
        /// <param name="storagePath">Storage path to be set.</param>
        /// <returns><c>true</c> if storage path was successfully set, otherwise <c>false</c>.</returns>
        internal static bool SetStoragePath(IExperimentNode experimentNode, string storagePath)
        {
            bool retVal = false;
            if (null != experimentNode)
            {
                retVal = experimentNode.SetProperty("StoragePath", storagePath);
            }

            return retVal;
        }

        /// <summary>
        /// Opens a file dialog to the external storage and returns the abosulue file path of the 
        /// file to be opened. If the user cancels the operation <see cref="String.Empty"/> will be returned.
        /// </summary>
        /// <param name="parentHandle">IntPtr handle of the parent window.</param>
        /// <param name="platformType">Platform type.</param>
        /// <param name="featureManager">Feature manager.</param>
        /// <returns>Absolute path of the selected file or <see cref="String.Empty"/> if the user cancels the operation.</returns>
        internal static string ShowApplicationImageOpenFileDialog(IntPtr parentHandle, PfmPlatformType platformType, IFeatureManager featureManager)
        {
            string retVal = string.Empty;

            if (null != featureManager)
            {
                object feature = featureManager.GetFeature(PlatformManagementConstants.PlatformSpecificFileDialogWrapperProvider);
                IPlatformSpecificFileDialogWrapper pSpecFileDialog = feature as IPlatformSpecificFileDialogWrapper;
                if (null != pSpecFileDialog)
                {
                    PfmPlatformType[] platformTypes = new PfmPlatformType[] { platformType };
                    PlatformSpecificFileDialogResult pfmSpecFileDialogRes = pSpecFileDialog.ShowDialog(platformTypes, PlatformSpecificFileType.Application, parentHandle, false, null, null);
                    // On confirmation only the first selected file is used. Multi-select is off
                    // here.
                    if (pfmSpecFileDialogRes.DialogResult == PlatformSpecificFileDialogResultType.Confirmed)
                    {
                        retVal = pfmSpecFileDialogRes.SelectedFiles[0];
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Creates a context menu for the application node.
        /// </summary>
        /// <param name="appNode">Reference to the node.</param>
        /// <returns>Context menu for the node.</returns>
        private static ExperimentNodeContextMenu CreateContextMenu(IExperimentNode appNode)
        {
            ExperimentNodeContextMenu retVal = new ExperimentNodeContextMenu();

            // If the owner is not an ExtensionNGBase, an empty menu is returned.
            ExtensionNGBase owningExtension = appNode.OwnerExtension as ExtensionNGBase;
            if (null != owningExtension)
            {
                // Activate and Remove are enabled only for an inactive application. Reload and
                // Replace are enabled only for the active one. The enabled state is evaluated each
                // time, so it follows the current "Active" value.
                retVal.AddMenuItem(new ExperimentNodeContextMenuItem(41084, null)
                {
                    DisplayTextGetterFunctor = new Func<string>(() => Resources.IDS_CONTEXT_MENU_ACTIVATE_APPLICATION),
                    EnabledGetterFunctor = new Func<bool>(() => !IsActiveApplication(appNode)),
                    VisibleGetterFunctor = new Func<bool>(() => true),
                    InvokeHandler = new Func<int, object?>(commandId =>
                    {
                        owningExtension.ActivateApplication(appNode);
                        return true;
                    }),
                });

                retVal.AddMenuItem(new ExperimentNodeContextMenuItem(41083, null)
                {
                    DisplayTextGetterFunctor = new Func<string>(() => Resources.IDS_CONTEXT_MENU_RELOAD_APPLICATION),
                    EnabledGetterFunctor = new Func<bool>(() => IsActiveApplication(appNode)),
                    VisibleGetterFunctor = new Func<bool>(() => true),
                    InvokeHandler = new Func<int, object?>(commandId =>
                    {
                        owningExtension.ReloadApplication(appNode);
                        return true;
                    }),
                });

                retVal.AddMenuItem(new ExperimentNodeContextMenuItem(41094, null)
                {
                    DisplayTextGetterFunctor = new Func<string>(() => Resources.IDS_CONTEXT_MENU_RELOAD_SYSTEM),
                    EnabledGetterFunctor = new Func<bool>(() => IsActiveApplication(appNode) && OwnerExtensionIsSystemMember(appNode)),
                    VisibleGetterFunctor = new Func<bool>(() => true),
                    InvokeHandler = new Func<int, object?>(commandId =>
                    {
                        ReloadSystem(appNode);
                        return true;
                    }),
                });

                retVal.AddMenuItem(new ExperimentNodeContextMenuItem(41093, null)
                {
                    DisplayTextGetterFunctor = new Func<string>(() => Resources.IDS_CONTEXT_MENU_REPLACE_APPLICATION),
                    EnabledGetterFunctor = new Func<bool>(() => IsActiveApplication(appNode)),
                    VisibleGetterFunctor = new Func<bool>(() => true),
                    InvokeHandler = new Func<int, object?>(commandId =>
                        {
                            // An empty path is passed to ReplaceApplication.
                            owningExtension.ReplaceApplication(appNode, string.Empty);
                            return true;
                        }),
                });

                retVal.AddMenuItem(new ExperimentNodeContextMenuItem(41085, null)
                {
                    DisplayTextGetterFunctor = new Func<string>(() => Resources.IDS_CONTEXT_MENU_REMOVE_APPLICATION),
                    EnabledGetterFunctor = new Func<bool>(() => !IsActiveApplication(appNode)),
                    VisibleGetterFunctor = new Func<bool>(() => true),
                    InvokeHandler = new Func<int, object?>(commandId =>
                    {
                        owningExtension.RemoveApplication(appNode);
                        return true;
                    }),
                });

                retVal.AddMenuItem(new ExperimentNodeContextMenuItem(41095, null)
                {
                    DisplayTextGetterFunctor = new Func<string>(() => Resources.IDS_CONTEXT_MENU_PROPERTIES_APPLICATION),
                    EnabledGetterFunctor = new Func<bool>(() => true),
                    VisibleGetterFunctor = new Func<bool>(() => true),
                    InvokeHandler = new Func<int, object?>(commandId =>
                    {
                        owningExtension.ShowProperties(appNode);
                        return true;
                    }),
                });
            }

            return retVal;
        }

        /// <summary>
        /// Creates a directory at specified path if needed.
        /// </summary>
        /// <param name="directoryPath">Absolute directory path.</param>
        private static bool CreateDirectoryIfNeeded(string directoryPath)
        {
            bool retVal = false;
            // A directory that already exists, or a null path, counts as success. Creation
            // failures are logged and reported as false instead of being thrown.
            if (null != directoryPath && !Directory.Exists(directoryPath))
            {
                try
                {
                    retVal = Directory.CreateDirectory(directoryPath).Exists;
                }
                catch (Exception exc)
                {
                    UnexpectedExceptionLogFactory.CreateLogger(MethodBase.GetCurrentMethod().DeclaringType?.Name).Error(exc);
                }
            }
            else
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Gets the name of the experiment node. 
        /// </summary>
        /// <param name="experimentNode">Experiment node.</param>
        /// <returns>Name of the experiment node.</returns>
        private static string GetName(IExperimentNode experimentNode)
        {
            string retVal = string.Empty;

            if (null != experimentNode)
            {
                IExperimentNodeProperty prop = experimentNode.GetProperty("Name");
                if (null != prop)
                {
                    retVal = Convert.ToString(prop.Value);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns an empty string when there is no project manager or the active project is not an
        /// IDSProject5.
        /// </summary>
        private static string GetProjectRootPath()
        {
            string retVal = string.Empty;

            IDSProjectManager prjMgr = ServiceAccess.GetService<IDSProjectManager>();
            if (prjMgr != null)
            {
                IDSProject5 prj = prjMgr.GetActiveProject() as IDSProject5;
                if (prj != null)
                {
                    retVal = prj.ProjectRoot;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Makes a relative path an absolute path, if it is not absolute already.
        /// </summary>
        /// <param name="relativePathFile">A path to a file, potentially relative to the experiment folder.</param>
        /// <returns>An absolute path.</returns>
        [SuppressMessage("Design", "CA1062:Überprüfen Sie Argumente für öffentliche Methoden.")]
        internal static string MakeAbsolutePath(string relativePathFile)
        {
            string absolutePathFile = relativePathFile;
            // Rooted paths are returned unchanged. A relative path stays relative if no project
            // root directory exists. Relative paths are resolved against the project root, despite
            // the doc wording about the experiment folder.
            if (!Path.IsPathRooted(absolutePathFile))
            {
                string prjRootPath = GetProjectRootPath();
                if (Directory.Exists(prjRootPath))
                {
                    absolutePathFile = Path.Combine(prjRootPath, relativePathFile);
                    absolutePathFile = Path.GetFullPath(absolutePathFile);
                }
            }

            return absolutePathFile;
        }

        [SuppressMessage("Design", "CA1062:Überprüfen Sie Argumente für öffentliche Methoden.")]
        internal static string TryMakeRelativePath(string filePath)
        {
            string prjRootPath = string.Empty;
            IDSProjectManager prjMgr = ServiceAccess.GetService<IDSProjectManager>();
            if (prjMgr != null)
            {
                IDSProject5 prj = prjMgr.GetActiveProject() as IDSProject5;
                if (prj != null)
                {
                    prjRootPath = prj.ProjectRoot;
                }
            }

            if (Directory.Exists(prjRootPath))
            {
                // The trailing separator makes Uri treat the root as a directory. Without it,
                // MakeRelativeUri would resolve against the parent and lose the last folder name.
                if (!prjRootPath.EndsWith(Path.DirectorySeparatorChar.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                {
                    prjRootPath += Path.DirectorySeparatorChar.ToString();
                }

                if (Path.IsPathRooted(filePath))
                {
                    if (!prjRootPath.EndsWith(Path.DirectorySeparatorChar.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                    {
                        prjRootPath += Path.DirectorySeparatorChar.ToString();
                    }

                    var uriProject = new Uri(Path.GetFullPath(prjRootPath));
                    var uriFile = new Uri(Path.GetFullPath(filePath));

                    // Uri escapes characters such as spaces as %20, so the result is unescaped. A
                    // file on another drive stays absolute, returned as a file URI string.
                    filePath = Uri.UnescapeDataString(uriProject.MakeRelativeUri(uriFile).OriginalString);
                    // MakeRelativeUri uses '/' separators, and these are converted back to Windows
                    // separators.
                    filePath = filePath.Replace(Path.AltDirectorySeparatorChar.ToString(System.Globalization.CultureInfo.InvariantCulture), Path.DirectorySeparatorChar.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }

            return filePath;
        }
    }
}
