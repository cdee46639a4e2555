using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.ToolAutomation.ControlDeskNG.Internal;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Base class for XaLoadableApplications classes.
    /// Implements the MA_2_Applications_Sub_Behavior subsystem.
    /// </summary>
    public class XaLoadableApplicationBase : IXaLoadableApplicationBaseInternal
    {
        /// <summary>
        /// Get the file system date and time of the application. Same as the value of the <see cref="XaLoadableApplication.FileDateTime"/>.
        /// </summary>
        /// <remarks>
        /// <seealso cref="XaLoadableApplication.FileDateTime"/>.
        /// </remarks>
        public DateTime FileDateTime
        {
            // All properties read through the current ExperimentNode at call time, so values
            // follow the node rather than being cached when the object is created.
            get { return ApplicationImageHelper.GetFileDate(ExperimentNode); }
        }

        /// <summary>
        /// Get the file name of the application including the path. It is the same as the <see cref="XaLoadableApplication.Name"/>.
        /// </summary>
        /// <remarks>
        /// <seealso cref="XaLoadableApplication.Name"/>
        /// </remarks>
        public string FullName
        {
            get { return ApplicationImageHelper.GetExperimentFilePath(ExperimentNode); }
        }

        /// <summary>
        /// Get the file name of the application without the path. It is equivalent to the portion of the <see cref="XaLoadableApplication.FullName"/> without the path. 
        /// </summary>
        public string Name
        {
            get { return ApplicationImageHelper.GetDisplayName(ExperimentNode); }
        }

        /// <summary>
        /// Get the full source file path of the application. This property might return a path with differences of the original source file of the application due to absolute path information changes.
        /// The path is hidden when it contains personal information. <see cref="IXaLoadableApplication.SourceFullName"/> returns an empty string in such a case.
        /// The path name and the absolute path information might change, for example, if the project contents are exported or moved. 
        /// It is platform dependent whether it returns the path of the input or the output file.
        /// You can use this property to get the source file path of the application.
        /// If you need to access the original application file, ensure that the file is accessible. If not, you need to implement a solution based on the UseCase: Provide application images.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The property value can be empty in the following scenarios. This does not mean that the experiment does not contain an application.
        /// Use the <see cref="IXaLoadableApplication.FullName"/> property for this use case.
        /// - StorageOnly mode: This application is not loaded.
        /// - The platform does not provide this information: Implementation is platform specific.
        /// - The returned value is the one at the input ose file. The application in the ose model was changed but the input ose file was not updated using the `csmodelmgt -ose_export` command.
        /// </para> 
        /// <para>
        /// LIMITATIONS:
        /// If this experiment contains an application loaded in StorageOnly mode, there is no information about the source file because the application is not loaded.
        /// If an application file within a project is removed, there is no information about the source file.
        /// </para>
        /// </remarks>
        public string SourceFullName
        {
            // The value can be an empty string, for example when the path is hidden or the
            // application is loaded in StorageOnly mode, so callers cannot use it to test whether
            // an application exists.
            get { return ApplicationImageHelper.GetExternalFilePath(ExperimentNode); }
        }

        /// <summary>
        /// Facility for accessing platform application images.
        /// </summary>
        protected IPlatformApplicationImageAccess ApplicationImageAccess { get; set; }

        /// <summary>
        /// Experiment node representing the application.
        /// </summary>
        protected IExperimentNode ExperimentNode { get; set; }
    }


    /// <summary>
    /// Default enumerator for iterating on the available applications loaded in ControlDesk.
    /// <para>
    /// This class implements the MA_2_Applications_Enumerator_Sub_Behavior subsystem.
    /// </para>
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class XaLoadableApplicationsEnumerator : IEnumerator
    {
        private readonly IPlatformApplicationImageAccess applicationImageAccess;
        /// <summary>
        /// Each enumerator owns its own invoker; every public member checks it first so that the
        /// experiment nodes are only touched on the STA thread.
        /// </summary>
        private readonly STAInvoker staInvoker = new STAInvoker();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="applicationExperimentNodes">An enumerable of application experiment nodes.</param>
        /// <param name="applicationImageAccess">The image access for access to the applications.</param>
        public XaLoadableApplicationsEnumerator(IEnumerable<object> applicationExperimentNodes, IPlatformApplicationImageAccess applicationImageAccess)
        {
            this.applicationImageAccess = applicationImageAccess;
            // The enumerator is taken once here, so the node sequence is read lazily as the client
            // advances, and a null sequence throws at construction.
            CollectionEnumerator = applicationExperimentNodes.GetEnumerator();
        }

        private IEnumerator CollectionEnumerator { get; set; }

        /// <summary>
        /// Returns the current xLoadable.
        /// </summary>
        /// <remarks>
        /// <para>
        /// <seealso cref="IEnumerator.Current"/>
        /// </para>
        /// </remarks>
        public object Current
        {
            get
            {
                if (staInvoker.InvokeRequired)
                {
                    // When called off the STA thread, the getter re-enters itself through the
                    // invoker, so the second call takes the direct path below and the facade is
                    // built on the STA thread.
                    STAInvoker.STACallWrapper<object> del = () => Current;
                    return staInvoker.Call(del);
                }

                // The automation flag is held for the whole access to the underlying enumerator
                // and the facade construction, and is released by Dispose even when an exception
                // is thrown.
                using (new AutomationFlag(true))
                {
                    if (CollectionEnumerator == null)
                        throw new InvalidOperationException();
                    // A new facade object is created on every read of Current, so two reads for
                    // the same position return distinct objects wrapping the same experiment node.
                    return GetFacade(CollectionEnumerator.Current);
                }      
            }
        }

        /// <summary>
        /// <seealso cref="IEnumerator.MoveNext"/>
        /// </summary>
        /// <returns>If there is another element</returns>
        public bool MoveNext()
        {
            if (staInvoker.InvokeRequired)
            {
                // The method group delegate makes the STA thread run this same method, where
                // InvokeRequired is false, so the marshalled call does not loop.
                STAInvoker.STACallWrapper<bool> del = MoveNext;
                return staInvoker.Call(del);
            }

            using (new AutomationFlag(true))
            {
                bool ret = false;
                // With no underlying enumerator, MoveNext reports the end of the sequence instead
                // of throwing, so clients see an empty collection.
                if (CollectionEnumerator != null)
                {
                    ret = CollectionEnumerator.MoveNext();
                }
                return ret;
            }
        }

        /// <summary>
        /// <seealso cref="IEnumerator.Reset"/>
        /// </summary>
        public void Reset()
        {
            if (staInvoker.InvokeRequired)
            {
                // The void wrapper lets Reset be marshalled like the other members; there is no
                // result to return, so the method exits after the call.
                STAInvoker.STACallWrapperVoid del = Reset;
                staInvoker.Call(del);
                return;
            }

            using (new AutomationFlag(true))
            {
                // Reset is forwarded unchanged, so it throws if the underlying enumerator does not
                // support resetting.
                if (CollectionEnumerator != null)
                {
                    CollectionEnumerator.Reset();
                }
            }
        }

        private object GetFacade(object current)
        {
            // The as-cast yields null for an element that is not an IExperimentNode, and the
            // facade is then constructed with a null node instead of this method throwing.
            IExperimentNode applicationExperimentNode = current as IExperimentNode;
            return new XaLoadableApplication(applicationImageAccess, applicationExperimentNode);
        }
    }
}
