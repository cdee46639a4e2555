/*
 * Exposes one loadable application to COM callers by pairing each explicit IXaLoadableApplication
 * member with a plain public member. Every explicit member first asks the per-instance STAInvoker
 * whether the call must be moved to another thread. If so, it wraps a call back into the same
 * explicit member and hands it to the invoker, so the same check runs again on the thread the
 * invoker calls it on. Otherwise it runs the plain member inside a using block holding
 * AutomationFlag(true), which ends the flag's scope even when the call throws. The plain members
 * pass the stored experiment node to the application image access or to ApplicationImageHelper.
 */
using System;
using System.Runtime.InteropServices;

using torneTec.Common.Automation;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.ToolAutomation.ControlDeskNG;
using torneTec.ToolAutomation.ControlDeskNG.Internal;

namespace torneTec.PlatformAdapterObjects
{
	/// <summary>
	/// This interface represents and offers properties and methods for a loadable application.
	/// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IXaLoadableApplication))]
    public class XaLoadableApplication : XaLoadableApplicationBase, IXaLoadableApplication, IXaLoadableApplicationInternal
	{
        /// <summary>
        /// Each instance owns its own invoker, which decides for every explicit member call whether
        /// it runs here or is marshalled.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="applicationImageAccess">Application image</param>
		/// <param name="experimentNode">Node from the platform manager experiment tree corresponding to the application</param>
		public XaLoadableApplication(IPlatformApplicationImageAccess applicationImageAccess, object experimentNode)
		{
			this.ApplicationImageAccess = applicationImageAccess;
			// The as cast leaves ExperimentNode null when the passed object is not an
			// IExperimentNode, and that null is then what every later call receives.
			this.ExperimentNode = experimentNode as IExperimentNode;
		}

		#endregion Constructors

		#region IXaLoadableApplication

		/// <summary>
		/// Checks if the loadable application is the last activated application.
		/// </summary>
		bool IXaLoadableApplication.Active
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The lambda casts back to the interface so the marshalled call re-enters this
                    // explicit property rather than the plain one, repeating the InvokeRequired
                    // check on the target thread.
                    STAInvoker.STACallWrapper<bool> sta_method = new STAInvoker.STACallWrapper<bool>(() => ((IXaLoadableApplication)this).Active);
                    return m_STAInvoker.Call(sta_method);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        // The simple name binds to the public Active property below, not to this
                        // explicit implementation, so there is no recursion.
                        return Active;
                    }
                }
            }
        }

		/// <summary>
		/// Returns the last modification date of the file used to create the loadable application object.
		/// </summary>
		DateTime IXaLoadableApplication.FileDateTime
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<DateTime> sta_method = new STAInvoker.STACallWrapper<DateTime>(() => ((IXaLoadableApplication)this).FileDateTime);
                    return m_STAInvoker.Call(sta_method);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        // Explicit interface members cannot be reached by simple name, so this
                        // reads the inherited FileDateTime instead of calling this getter again.
                        return FileDateTime;
                    }
                }
            }
        }

		/// <summary>
		/// Returns the full path to the associated file.
		/// </summary>
        string IXaLoadableApplication.FullName
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> sta_method = new STAInvoker.STACallWrapper<string>(() => ((IXaLoadableApplication)this).FullName);
                    return m_STAInvoker.Call(sta_method);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return FullName;
                    }
                }
            }
        }

		/// <summary>
		/// Returns the name of the collection item.
		/// </summary>
        string IXaLoadableApplication.Name
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> sta_method = new STAInvoker.STACallWrapper<string>(() => ((IXaLoadableApplication)this).Name);
                    return m_STAInvoker.Call(sta_method);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        // As with the other properties, Name here is the inherited member
                        // reachable without the interface cast.
                        return Name;
                    }
                }
            }
        }

		/// <summary>
		/// Returns the full path to the source file of the loadable application.
		/// </summary>
        string IXaLoadableApplication.SourceFullName
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> sta_method = new STAInvoker.STACallWrapper<string>(() => ((IXaLoadableApplication)this).SourceFullName);
                    return m_STAInvoker.Call(sta_method);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return SourceFullName;
                    }
                }
            }
        }

        /// <summary>
        /// Activates the loadable application for use.
        /// </summary>
        IXaActiveLoadableApplication IXaLoadableApplication.Activate()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // A method group fits the wrapper directly because Activate takes no arguments, so
                // no lambda is needed.
                STAInvoker.STACallWrapper<IXaActiveLoadableApplication> sta_method = new STAInvoker.STACallWrapper<IXaActiveLoadableApplication>(((IXaLoadableApplication)this).Activate);
                return m_STAInvoker.Call(sta_method);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    return Activate();
                }
            }
        }

        /// <summary>
        /// The inactive loadable application is removed from memory.
        /// </summary>
        void IXaLoadableApplication.Remove()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // The void wrapper type is used because Remove returns nothing, and the invoker's
                // call result is discarded.
                STAInvoker.STACallWrapperVoid sta_method = new STAInvoker.STACallWrapperVoid(((IXaLoadableApplication)this).Remove);
                m_STAInvoker.Call(sta_method);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    Remove();
                }
            }
        }

		#endregion IXaLoadableApplication
		
		#region internal implementation

		public bool Active
		{
			get
			{
				// Activity is decided by the helper from the experiment node alone, so nothing is
				// stored on this object.
				return ApplicationImageHelper.IsActiveApplication(this.ExperimentNode);
			}
		}

		public IXaActiveLoadableApplication Activate()
		{
			// The application is activated before the wrapper is built, so the returned object
			// refers to an already activated node.
			this.ApplicationImageAccess.ActivateApplication(this.ExperimentNode);
			// A new wrapper is created on every call, sharing this object's image access and
			// experiment node.
			return new XaActiveLoadableApplication(this.ApplicationImageAccess, this.ExperimentNode);
		}

		public void Remove()
		{
			// Removal is passed straight to the image access for this node, and this object keeps
			// its references afterwards.
			this.ApplicationImageAccess.RemoveApplication(this.ExperimentNode);
		}

		#endregion internal implementation
	}
}
