/*
 * Exposes one experiment node's loaded application to COM automation. Each explicit interface
 * member checks m_STAInvoker and, when the caller is on another thread, re-runs the same work
 * through the invoker. Otherwise it runs directly. Either way the work runs inside an
 * AutomationFlag scope. The property getters read the class's own FileDateTime, FullName, Name and
 * SourceFullName. Reload and Replace hand the node stored at construction to
 * ApplicationImageAccess.
 */
using torneTec.Common.Automation;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.ToolAutomation.ControlDeskNG;
using torneTec.ToolAutomation.ControlDeskNG.Internal;
using System;
using System.Runtime.InteropServices;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// IXaActiveLoadableApplication COM automation interface
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IXaActiveLoadableApplication))]
    public class XaActiveLoadableApplication : XaLoadableApplicationBase, IXaActiveLoadableApplication, IXaActiveLoadableApplicationInternal
    {
        #region members
        /// <summary>
        /// Each instance owns its invoker, and every explicit interface member below consults it
        /// before doing any work.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();
        #endregion
     

        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="applicationImageAccess"></param>
        /// <param name="experimentNode"></param>
        public XaActiveLoadableApplication(IPlatformApplicationImageAccess applicationImageAccess, object experimentNode)
        {
            ApplicationImageAccess = applicationImageAccess;
            // The `as` cast stores null, without throwing, when experimentNode does not implement
            // IExperimentNode. Reload and Replace then pass that null on.
            this.ExperimentNode = experimentNode as IExperimentNode;
        }

        #endregion

        #region methods

        /// <summary>
        /// Reloads the application of the experiment node.
        /// </summary>
        public void Reload()
        {
            // Acts on the node captured by the constructor, so a facade is bound to one experiment
            // node for its whole life.
            ApplicationImageAccess.ReloadApplication(this.ExperimentNode);
        }

        /// <summary>
        /// Replaces the application of the experiment node by the given file.
        /// </summary>
        /// <param name="fullName"></param>
        public void Replace(string fullName)
        {
            // fullName goes to ApplicationImageAccess unchanged, with no check on the path here.
            ApplicationImageAccess.ReplaceApplication(this.ExperimentNode, fullName);
        }

        #endregion

        #region IXaActiveLoadableApplication Implementation
        /// <inheritdoc/>
        DateTime IXaActiveLoadableApplication.FileDateTime
        {
            get
            {
                // InvokeRequired decides the route: true marshals the getter through the invoker,
                // false reads it on the current thread.
                if (m_STAInvoker.InvokeRequired)
                {
                    // The AutomationFlag is created inside the lambda, so the flag scope opens on
                    // the thread that actually runs the getter, not on the calling thread.
                    return m_STAInvoker.Call<DateTime>(new STAInvoker.STACallWrapper<DateTime>(() => { using (new AutomationFlag(true)) { return this.FileDateTime; } }));
                }
                else
                {
                    // The direct path wraps the same read in the flag, so both routes run the work
                    // inside an AutomationFlag scope.
                    using (new AutomationFlag(true))
                    {
                        return this.FileDateTime;
                    }
                }
            }
        }

        /// <inheritdoc/>
        string IXaActiveLoadableApplication.FullName
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same pattern as FileDateTime: the flag scope lives inside the marshalled
                    // lambda.
                    return m_STAInvoker.Call<string>(new STAInvoker.STACallWrapper<string>(() => { using (new AutomationFlag(true)) { return this.FullName; } }));
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return this.FullName;
                    }
                }
            }
        }

        /// <inheritdoc/>
        string IXaActiveLoadableApplication.Name
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same pattern; the flag scope lives inside the marshalled lambda.
                    return m_STAInvoker.Call<string>(new STAInvoker.STACallWrapper<string>(() => { using (new AutomationFlag(true)) { return this.Name; } }));
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return this.Name;
                    }
                }
            }
        }

        /// <inheritdoc/>
        string IXaActiveLoadableApplication.SourceFullName
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same pattern; the flag scope lives inside the marshalled lambda.
                    return m_STAInvoker.Call<string>(new STAInvoker.STACallWrapper<string>(() => { using (new AutomationFlag(true)) { return this.SourceFullName; } }));
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return this.SourceFullName;
                    }
                }
            }
        }

        /// <inheritdoc/>
        void IXaActiveLoadableApplication.Reload()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // Uses the void wrapper because Reload returns nothing; the call returns once the
                // invoker has run the lambda.
                m_STAInvoker.Call(new STAInvoker.STACallWrapperVoid(() => { using (new AutomationFlag(true)) { this.Reload(); } }));
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    this.Reload();
                }
            }
        }

        /// <inheritdoc/>
        void IXaActiveLoadableApplication.Replace(string FullName)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // FullName is handed to Call as a separate argument and reaches the lambda as x,
                // instead of being captured by the closure.
                m_STAInvoker.Call(new STAInvoker.STACallWrapperVoid<string>(x => { using (new AutomationFlag(true)) { this.Replace(x); } }), FullName);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    // Calls the public Replace, so both routes end in the same
                    // ApplicationImageAccess.ReplaceApplication call.
                    this.Replace(FullName);
                }
            }
        }
        #endregion
    }
}
