// Stand-in for the host's automation helpers (torneTec.Common.Automation): the STA invoker runs each call inline,
// and the automation flag marks a call as coming from automation while it lives.
using System;

namespace torneTec.Common.Automation
{
    public class STAInvoker
    {
        public delegate TResult STACallWrapper<TResult>();

        public delegate TResult STACallWrapper<TResult, T1>(T1 argument1);

        public delegate TResult STACallWrapper<TResult, T1, T2>(T1 argument1, T2 argument2);

        public delegate void STACallWrapperVoid();

        public delegate void STACallWrapperVoid<T1>(T1 argument1);

        public delegate void STACallWrapperVoid<T1, T2>(T1 argument1, T2 argument2);

        /// <summary>The stand-in host has one thread, so no call needs to be handed over.</summary>
        public bool InvokeRequired => false;

        public TResult Call<TResult>(STACallWrapper<TResult> method) => method();

        public TResult Call<TResult, T1>(STACallWrapper<TResult, T1> method, T1 argument1) => method(argument1);

        public TResult Call<TResult, T1, T2>(STACallWrapper<TResult, T1, T2> method, T1 argument1, T2 argument2) => method(argument1, argument2);

        public void Call(STACallWrapperVoid method) => method();

        public void Call<T1>(STACallWrapperVoid<T1> method, T1 argument1) => method(argument1);

        public void Call<T1, T2>(STACallWrapperVoid<T1, T2> method, T1 argument1, T2 argument2) => method(argument1, argument2);
    }

    /// <summary>Marks the calls made while it lives as automation calls; nests.</summary>
    public sealed class AutomationFlag : IDisposable
    {
        [ThreadStatic]
        private static int depth;

        private readonly bool set;

        public AutomationFlag(bool isAutomated)
        {
            set = isAutomated;
            if (set)
            {
                depth++;
            }
        }

        public static bool IsAutomated => depth > 0;

        public void Dispose()
        {
            if (set)
            {
                depth--;
            }
        }
    }
}
