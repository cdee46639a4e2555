/*
 * Presents the base class's AutomatedObject as an IPmSubstitutePlatform over COM. It reads the
 * object's names, type, state, capabilities and variable descriptions, and forwards Connect and
 * Disconnect. Every explicit interface member follows one pattern. If m_STAInvoker reports
 * InvokeRequired, the member wraps a call to itself through the interface and returns what
 * m_STAInvoker.Call gives back. Otherwise it opens an AutomationFlag scope and calls the public
 * member of the same name. The public members dereference AutomatedObject with no null check and
 * add no logic of their own.
 */
using torneTec.Common.Automation;
using torneTec.PlatformManagement.Automation;
using System.ComponentModel;
using System.Runtime.InteropServices;
using static torneTec.Common.Automation.STAInvoker;

namespace torneTec.PlatformAdapterObjects
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmSubstitutePlatform))]
    public class SubstituteAutomationFacade_IPmSubstitutePlatform : SubstituteAutomationFacade, IPmSubstitutePlatform, IPmBasePlatform
    {
        /// <summary>
        /// Each facade instance owns its own invoker, which every explicit member below shares.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        object IPmSubstitutePlatform.ActiveVariableDescription
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The lambda reads the property through the interface cast, so the redirected
                    // call lands back in this explicit getter and not in the public one.
                    STACallWrapper<object> delegateAutomationObject = new STACallWrapper<object>(() => ((IPmSubstitutePlatform)this).ActiveVariableDescription);
                    return m_STAInvoker.Call(delegateAutomationObject);
                }
                using (new AutomationFlag(true))
                {
                    // This resolves to the public ActiveVariableDescription, since explicit
                    // members cannot be reached by simple name, so there is no recursion. Every
                    // getter below relies on the same binding.
                    return ActiveVariableDescription;
                }
            }
        }

        Capabilities IPmSubstitutePlatform.Capabilities
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STACallWrapper<Capabilities> delegateAutomationObject = new STACallWrapper<Capabilities>(() => ((IPmSubstitutePlatform)this).Capabilities);
                    return m_STAInvoker.Call(delegateAutomationObject);
                }
                using (new AutomationFlag(true))
                {
                    return Capabilities;
                }
            }
        }

        ConnectionState IPmSubstitutePlatform.ConnectionState
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STACallWrapper<ConnectionState> delegateAutomationObject = new STACallWrapper<ConnectionState>(() => ((IPmSubstitutePlatform)this).ConnectionState);
                    return m_STAInvoker.Call(delegateAutomationObject);
                }
                using (new AutomationFlag(true))
                {
                    return ConnectionState;
                }
            }
        }

        string IPmSubstitutePlatform.DisplayName
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STACallWrapper<string> delegateAutomationObject = new STACallWrapper<string>(() => ((IPmSubstitutePlatform)this).DisplayName);
                    return m_STAInvoker.Call(delegateAutomationObject);
                }
                using (new AutomationFlag(true))
                {
                    return DisplayName;
                }
            }
        }

        bool IPmSubstitutePlatform.IsAssignable
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STACallWrapper<bool> delegateAutomationObject = new STACallWrapper<bool>(() => ((IPmSubstitutePlatform)this).IsAssignable);
                    return m_STAInvoker.Call(delegateAutomationObject);
                }
                using (new AutomationFlag(true))
                {
                    return IsAssignable;
                }
            }
        }

        string IPmSubstitutePlatform.Name
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STACallWrapper<string> delegateAutomationObject = new STACallWrapper<string>(() => ((IPmSubstitutePlatform)this).Name);
                    return m_STAInvoker.Call(delegateAutomationObject);
                }
                using (new AutomationFlag(true))
                {
                    return Name;
                }
            }
        }

        PlatformType IPmSubstitutePlatform.Type
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STACallWrapper<PlatformType> delegateAutomationObject = new STACallWrapper<PlatformType>(() => ((IPmSubstitutePlatform)this).Type);
                    return m_STAInvoker.Call(delegateAutomationObject);
                }
                using (new AutomationFlag(true))
                {
                    return Type;
                }
            }
        }

        string IPmSubstitutePlatform.UniqueName
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STACallWrapper<string> delegateAutomationObject = new STACallWrapper<string>(() => ((IPmSubstitutePlatform)this).UniqueName);
                    return m_STAInvoker.Call(delegateAutomationObject);
                }
                using (new AutomationFlag(true))
                {
                    return UniqueName;
                }
            }
        }

        object IPmSubstitutePlatform.VariableDescriptions
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STACallWrapper<object> delegateAutomationObject = new STACallWrapper<object>(() => ((IPmSubstitutePlatform)this).VariableDescriptions);
                    return m_STAInvoker.Call(delegateAutomationObject);
                }
                using (new AutomationFlag(true))
                {
                    return VariableDescriptions;
                }
            }
        }

        void IPmSubstitutePlatform.Connect()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // A void member uses STACallWrapperVoid, because the wrappers above each carry a
                // result type.
                STACallWrapperVoid delegateAutomationObject = new STACallWrapperVoid(((IPmSubstitutePlatform)this).Connect);
                m_STAInvoker.Call(delegateAutomationObject);
                // Returning here keeps Connect from also running on the current thread after the
                // redirected call has already done it.
                return;
            }
            using (new AutomationFlag(true))
            {
                Connect();
            }
        }

        void IPmSubstitutePlatform.Disconnect()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STACallWrapperVoid delegateAutomationObject = new STACallWrapperVoid(((IPmSubstitutePlatform)this).Disconnect);
                m_STAInvoker.Call(delegateAutomationObject);
                // As in Connect, the early return prevents a second Disconnect on the current
                // thread.
                return;
            }
            using (new AutomationFlag(true))
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Browsable(false) hides these public members from property browsers. Each one only
        /// forwards to AutomatedObject.
        /// </summary>
        [Browsable(false)]
        public object ActiveVariableDescription
        {
            get { return AutomatedObject.ActiveVariableDescription; }
        }

        [Browsable(false)]
        public string DisplayName
        {
            get { return AutomatedObject.DisplayName; }
        }

        [Browsable(false)]
        public string Name
        {
            // Name is read from PoDisplayName and not from DisplayName, so the two interface
            // properties come from separate members of AutomatedObject.
            get { return AutomatedObject.PoDisplayName; }
        }

        [Browsable(false)]
        public PlatformType Type
        {
            // An explicit enum cast does no range check, so any underlying value passes through
            // unchanged, even one that matches no named PlatformType member.
            get { return (PlatformType)AutomatedObject.PlatformType; }
        }

        [Browsable(false)]
        public object VariableDescriptions
        {
            get { return AutomatedObject.VariableDescriptions; }
        }

        [Browsable(false)]
        public Capabilities Capabilities
        {
            get { return AutomatedObject.Capabilities; }
        }

        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get { return AutomatedObject.ConnectionState; }
        }

        [Browsable(false)]
        public bool IsAssignable
        {
            get { return AutomatedObject.IsAssignable; }
        }

        [Browsable(false)]
        public string UniqueName
        {
            get { return AutomatedObject.UniqueName; }
        }

        /// <summary>
        /// Any exception from AutomatedObject.Connect reaches the caller unchanged, because nothing
        /// here catches it.
        /// </summary>
        public void Connect()
        {
            AutomatedObject.Connect();
        }

        /// <summary>
        /// Disconnect forwards in the same way, with no state check before the call.
        /// </summary>
        public void Disconnect()
        {
            AutomatedObject.Disconnect();
        }
    }

}
