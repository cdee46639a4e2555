/*
 * Exposes a wrapped IPmIOPlatforms collection over COM and forwards count, lookup, enumeration and
 * indexing to Source. Each explicit interface member first asks m_STAInvoker whether the call must
 * be redirected. If so, it wraps itself in a delegate for m_STAInvoker.Call. Otherwise it runs the
 * public member of the same name inside an AutomationFlag scope. The public members handle a null
 * Source: the collection then looks empty, and indexing throws.
 */
using torneTec.Common.Automation;
using torneTec.PlatformManagement.Automation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using static torneTec.Common.Automation.STAInvoker;

namespace torneTec.PlatformAdapterObjects
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmIOPlatforms))]
    public class IOPlatformsFacade : IPmIOPlatforms
    {
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// The source is stored without a null check, and each public member copes with a null
        /// source.
        /// </summary>
        public IOPlatformsFacade(IPmIOPlatforms source)
        {
            Source = source;
        }

        int IPmIOPlatforms.Count
        {
            get
            {
                // When redirection is needed, the lambda reads this same explicit property again
                // through m_STAInvoker.Call, and that result is returned instead of running the
                // body here.
                if (m_STAInvoker.InvokeRequired)
                {
                    STACallWrapper<int> delegateAutomationObject = new STACallWrapper<int>(() => ((IPmIOPlatforms)this).Count);
                    return m_STAInvoker.Call(delegateAutomationObject);
                }
                // The using block disposes the flag as soon as the forwarded call returns or
                // throws.
                using (new AutomationFlag(true))
                {
                    // The unqualified name binds to the public Count, not to this explicit
                    // implementation, so this does not recurse.
                    return Count;
                }
            }
        }

        bool IPmIOPlatforms.Contains(string IOPlatformName)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STACallWrapper<bool, string> delegateAutomationObject = new STACallWrapper<bool, string>(((IPmIOPlatforms)this).Contains);
                return m_STAInvoker.Call(delegateAutomationObject, IOPlatformName);
            }
            using (new AutomationFlag(true))
            {
                return Contains(IOPlatformName);
            }
        }

        IEnumerator IPmIOPlatforms.GetEnumerator()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STACallWrapper<IEnumerator> delegateAutomationObject = new STACallWrapper<IEnumerator>(((IPmIOPlatforms)this).GetEnumerator);
                return m_STAInvoker.Call(delegateAutomationObject);
            }
            using (new AutomationFlag(true))
            {
                return GetEnumerator();
            }
        }

        object IPmIOPlatforms.Item(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STACallWrapper<object, object> delegateAutomationObject = new STACallWrapper<object, object>(((IPmIOPlatforms)this).Item);
                return m_STAInvoker.Call(delegateAutomationObject, Index);
            }
            using (new AutomationFlag(true))
            {
                return Item(Index);
            }
        }

        public bool Contains(string ioPlatformName)
        {
            // The null-conditional call yields a nullable bool, and comparing it with true turns a
            // missing Source into false.
            return Source?.Contains(ioPlatformName) == true;
        }

        [Browsable(false)]
        public int Count
        {
            get
            {
                return Source?.Count ?? 0;
            }
        }

        public IEnumerator GetEnumerator()
        {
            // A null Source enumerates nothing.
            return Source?.GetEnumerator() ?? ((IEnumerable<object>)new List<object>()).GetEnumerator();
        }

        public object Item(object index)
        {
            if (Source != null)
            {
                return Source.Item(index);
            }
            // With no Source, every index fails, and the exception names the Index parameter.
            throw new ArgumentOutOfRangeException("Index");
        }

        /// <summary>
        /// The protected setter lets derived classes replace the wrapped collection after
        /// construction.
        /// </summary>
        [Browsable(false)]
        protected IPmIOPlatforms Source { get; set; }

    }

}
