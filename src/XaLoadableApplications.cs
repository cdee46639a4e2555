using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using torneTec.Common.Automation;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.ToolAutomation.ControlDeskNG;
using torneTec.ToolAutomation.ControlDeskNG.Internal;

namespace torneTec.PlatformAdapterObjects
{
	/// <summary>
	/// This interface represents a collection of loadable applications.
	/// </summary>
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IXaLoadableApplications))]
	public class XaLoadableApplications : IXaLoadableApplications, IXaLoadableApplicationsInternal
    {
        /// <summary>
        /// Every explicit interface member checks InvokeRequired here and, when true, re-enters
        /// itself through this invoker so the work below always runs on the invoker's thread.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

		#region Constructors

		private readonly IPlatformApplicationImageAccess applicationImageAccess;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public XaLoadableApplications(IPlatformApplicationImageAccess applicationImageAccess)
		{
			this.applicationImageAccess = applicationImageAccess;
		}

		#endregion Constructors
		
		#region IXaLoadableApplications

		/// <summary>
		/// Returns a count of the loadable applications.
		/// </summary>
		int IXaLoadableApplications.Count 
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The lambda calls the explicit interface member, not the public Count, so the
                    // marshalled call takes the else branch on the target thread and still sets
                    // the automation flag.
                    STAInvoker.STACallWrapper<int> sta_method = new STAInvoker.STACallWrapper<int>(() => ((IXaLoadableApplications)this).Count);
                    return m_STAInvoker.Call(sta_method);
                }
                else
                {
                    // The flag stays set only for the duration of the inner call and is cleared
                    // when the using block disposes it, also when the call throws.
                    using (new AutomationFlag(true))
                    {
                        return Count;
                    }
                }
            }
        }

		/// <summary>
		/// Adds a new loadable application.
		/// </summary>
		/// <param name="FullName">Full path and name of the data file (for example, a *.sdf file).</param>
		/// <returns>Loadable application object.</returns>
		IXaActiveLoadableApplication IXaLoadableApplications.Add(string FullName)
		{
			if (m_STAInvoker.InvokeRequired)
			{
				// The delegate is bound to the interface method so the marshalled call repeats the
				// thread check and lands in the flagged branch below.
				STAInvoker.STACallWrapper<IXaActiveLoadableApplication, string> sta_method = new STAInvoker.STACallWrapper<IXaActiveLoadableApplication, string>(((IXaLoadableApplications)this).Add);
				return m_STAInvoker.Call(sta_method, FullName);
			}
			using (new AutomationFlag(true))
			{
				return Add(FullName);
			}
		}

		/// <summary>
		/// Checks if a loadable application with the given name is contained in this collection.
		/// </summary>
		/// <param name="Name">Name of the loadable application.</param>
		/// <returns>Has the specified loadable application.</returns>
		bool IXaLoadableApplications.Contains(string Name)
		{
			if (m_STAInvoker.InvokeRequired)
			{
				STAInvoker.STACallWrapper<bool, string> sta_method = new STAInvoker.STACallWrapper<bool, string>(((IXaLoadableApplications)this).Contains);
				return m_STAInvoker.Call(sta_method, Name);
			}
			using (new AutomationFlag(true))
			{
				return Contains(Name);
			}
		}

		/// <summary>
		/// Returns a enumerator object for the loadable applications.
		/// </summary>
		/// <returns>A enumerator object for the loadable applications.</returns>
		IEnumerator IXaLoadableApplications.GetEnumerator()
		{
			if (m_STAInvoker.InvokeRequired)
			{
				STAInvoker.STACallWrapper<IEnumerator> sta_method = new STAInvoker.STACallWrapper<IEnumerator>(((IXaLoadableApplications)this).GetEnumerator);
				return m_STAInvoker.Call(sta_method);
			}
			using (new AutomationFlag(true))
			{
				return GetEnumerator();
			}
		}

		/// <summary>
		/// Returns a loadable application with the specified index or name.
		/// </summary>
        /// <param name="Index">Integer index or string with the name of the loadable application.</param>
		/// <returns>Loadable application object.</returns>
		IXaLoadableApplication IXaLoadableApplications.Item(object Index)
		{
			if (m_STAInvoker.InvokeRequired)
			{
				STAInvoker.STACallWrapper<IXaLoadableApplication, object> sta_method = new STAInvoker.STACallWrapper<IXaLoadableApplication, object>(((IXaLoadableApplications)this).Item);
				return m_STAInvoker.Call(sta_method, Index);
			}
			using (new AutomationFlag(true))
			{
				return Item(Index);
			}
		}

		#endregion IXaLoadableApplications

		#region internal implementation

		public int Count
		{
			get
			{
				// The sequence is enumerated on every read, so the count always reflects the
				// current applications and is never cached.
				return applicationImageAccess.GetAllApplications().Count();
			}
		}

		public IXaActiveLoadableApplication Add(string fullName)
		{
			// Surrounding whitespace is removed from the path before it is passed on; a null
			// fullName throws NullReferenceException here.
			var exp = applicationImageAccess.AddApplication(fullName.Trim(), false);
			// The new application is returned already wrapped as an active application object
			// around the node returned by AddApplication.
			return new XaActiveLoadableApplication(this.applicationImageAccess, exp);
		}

		public bool Contains(string name)
		{
			// Null and empty names are rejected instead of reporting false.
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name");
			}
			return GetApplication(name) != null;
		}

		public IEnumerator GetEnumerator()
		{
			return new XaLoadableApplicationsEnumerator(applicationImageAccess.GetAllApplications(), applicationImageAccess);
		}

		public IXaLoadableApplication Item(object index)
		{
            // Only a boxed int counts as numeric; long, short or double values from scripts fall
            // into the unsupported branch.
            bool indexIsNumeric = (index is int);
            bool indexIsString = (index is string);

            if (!indexIsNumeric && !indexIsString)
			{
				throw new ArgumentException("Index type is not supported. Only string or numeric value is allowed.");
			}
            object app = null;
			
            if (indexIsNumeric)
			{
				// The index is zero-based and is not range checked, so values below zero or past
				// the end throw ArgumentOutOfRangeException instead of returning null.
				app = applicationImageAccess.GetAllApplications().ToList()[(int)index];
			}
			else if (indexIsString)
			{
				app = GetApplication((string)index);
			}
            
            // Only a name lookup with no match reaches this branch; an unknown name returns null
            // rather than throwing.
            if (app == null)
            {
                return null;
            }
            return new XaLoadableApplication(this.applicationImageAccess, app);
		}

		#endregion internal implementation

		#region utility

		private object GetApplication(string displayName)
		{
			// Names are matched against the display name, ignoring case with ordinal rules, and
			// the first match wins when several applications share a display name.
			return applicationImageAccess.GetAllApplications().FirstOrDefault(n => string.Compare(ApplicationImageHelper.GetDisplayName((IExperimentNode)n), displayName, StringComparison.OrdinalIgnoreCase) == 0);
		}

		#endregion utility
	}
}
