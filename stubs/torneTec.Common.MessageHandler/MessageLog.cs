// Stand-in for the host's message handling (torneTec.Common.MessageHandler): every submitted message is recorded
// and printed with its code and parameters; questions are answered from a setting.
using System;
using System.Collections.Generic;
using System.IO;

namespace torneTec.Common.MessageHandler
{
    /// <summary>Where submitted messages go, and how the stand-in host answers questions.</summary>
    public static class MessageLog
    {
        private static readonly List<BaseMessage> messages = new List<BaseMessage>();

        /// <summary>The answer to every message with a dialog; the host's user would choose it.</summary>
        public static DialogResultCode Answer { get; set; } = DialogResultCode.OK;

        /// <summary>Where each message is printed; null prints nothing.</summary>
        public static TextWriter Output { get; set; } = Console.Out;

        public static IReadOnlyList<BaseMessage> Messages => messages;

        public static DialogResultCode Submit(BaseMessage message)
        {
            messages.Add(message);
            Output?.WriteLine("[message] " + (string.IsNullOrEmpty(message.ModuleName) ? string.Empty : message.ModuleName + ": ") + message.GetMessageText());
            return message.DialogFormat == DialogFormat.NoDialog ? DialogResultCode.None : Answer;
        }

        public static void Clear()
        {
            messages.Clear();
        }
    }

    public interface IMessageHandler
    {
        /// <summary>Submits a message and hands it back.</summary>
        BaseMessage SubmitMessage(BaseMessage message);
    }

    public static class MessageHandlerFactory
    {
        public static IMessageHandler CreateMessageHandler(int mainModuleNumber, int subModuleNumber, string moduleName)
        {
            return new MessageHandler();
        }

        private sealed class MessageHandler : IMessageHandler
        {
            public BaseMessage SubmitMessage(BaseMessage message)
            {
                MessageLog.Submit(message);
                return message;
            }
        }
    }
}

namespace torneTec.Common.MessageHandler.MessageWrapper
{
    using torneTec.Common.DSERRORMODULEWRAPPERLib3;

    /// <summary>Collects the error messages submitted while it lives.</summary>
    public sealed class MessageContext : IDisposable
    {
        [ThreadStatic]
        private static MessageContext current;

        private readonly MessageContext outer;

        internal MessageContext(BaseMessage contextMessage)
        {
            ContextMessage = contextMessage;
            outer = current;
            current = this;
        }

        /// <summary>The message the context was opened with; errors submitted in the context are collected here.</summary>
        public BaseMessage ContextMessage { get; }

        public List<BaseMessage> Errors { get; } = new List<BaseMessage>();

        internal static void Record(BaseMessage message)
        {
            if (current != null && message.Severity == Severity.Error)
            {
                current.Errors.Add(message);
            }
        }

        internal static MessageContext Of(BaseMessage contextMessage)
        {
            for (MessageContext context = current; context != null; context = context.outer)
            {
                if (ReferenceEquals(context.ContextMessage, contextMessage))
                {
                    return context;
                }
            }
            return null;
        }

        public void Dispose()
        {
            current = outer;
        }
    }

    public class MessageWrapperBase
    {
        public MessageWrapperBase(int mainModuleNumber, int subModuleNumber, string moduleName)
        {
            MainModuleNumber = mainModuleNumber;
            SubModuleNumber = subModuleNumber;
            ModuleName = moduleName;
        }

        public int MainModuleNumber { get; }

        public int SubModuleNumber { get; }

        public string ModuleName { get; }

        public DialogResultCode Submit(BaseMessage message)
        {
            MessageContext.Record(message);
            return MessageLog.Submit(message);
        }

        public void SubmitAndForget(BaseMessage message)
        {
            Submit(message);
        }

        /// <summary>Opens a context that collects the errors submitted until it is disposed.</summary>
        public MessageContext CreateContext(BaseMessage contextMessage = null)
        {
            return new MessageContext(contextMessage);
        }
    }

    public static class TLSMessageWrapper
    {
        /// <summary>The texts of the errors collected in the context opened with this message; null when there were none.</summary>
        public static string GetError(BaseMessage contextMessage)
        {
            MessageContext context = MessageContext.Of(contextMessage);
            return context == null || context.Errors.Count == 0 ? null : string.Join(Environment.NewLine, context.Errors.ConvertAll(e => e.GetMessageText()));
        }
    }

    /// <summary>Reports the messages of a device's message stack through a message wrapper.</summary>
    public static class MessageStackHandler
    {
        /// <summary>Submits the stack's messages; throws a COMException with the error texts when it holds errors.</summary>
        public static void HandleStack(int stack, _IDSMessageModule2 module, MessageWrapperBase wrapper)
        {
            List<BaseMessage> errors = new List<BaseMessage>();
            foreach (BaseMessage message in MessageStacks.Take(stack))
            {
                wrapper.Submit(message);
                if (message.Severity == Severity.Error || message.Severity == Severity.Exception)
                {
                    errors.Add(message);
                }
            }
            if (errors.Count > 0)
            {
                throw new System.Runtime.InteropServices.COMException(string.Join(Environment.NewLine, errors.ConvertAll(e => e.GetMessageText())));
            }
        }

        public static void SubmitMessages(int stack, _IDSMessageModule2 module, MessageWrapperBase wrapper)
        {
            foreach (BaseMessage message in MessageStacks.Take(stack))
            {
                wrapper.Submit(message);
            }
        }
    }
}

namespace torneTec.Common.DSERRORMODULEWRAPPERLib3
{
    using System.Linq;
    using torneTec.Common.MessageHandler;

    /// <summary>The message stacks that devices return by number; 0 is the empty stack.</summary>
    public static class MessageStacks
    {
        private static readonly Dictionary<int, List<BaseMessage>> stacks = new Dictionary<int, List<BaseMessage>>();
        private static int next = 1;

        public static int Push(params BaseMessage[] messages)
        {
            int stack = next++;
            stacks[stack] = messages.ToList();
            return stack;
        }

        /// <summary>Removes a stack and hands back its messages.</summary>
        public static IReadOnlyList<BaseMessage> Take(int stack)
        {
            if (stacks.TryGetValue(stack, out List<BaseMessage> messages))
            {
                stacks.Remove(stack);
                return messages;
            }
            return new BaseMessage[0];
        }

        internal static void Merge(ref int into, ref int from)
        {
            if (from == 0 || from == into)
            {
                return;
            }
            if (into == 0 || !stacks.ContainsKey(into))
            {
                into = from;
            }
            else
            {
                stacks[into].AddRange(Take(from));
            }
            from = 0;
        }
    }

    public interface _IDSMessageModule2
    {
        void Initialize(object parent, string moduleName, int mainModuleNumber, uint subModuleNumber);

        /// <summary>Moves the messages of the second stack into the first; the first becomes the second when it is empty.</summary>
        void MergeStacks(ref int result, ref int error);
    }

    public class MessageModuleImplClass : _IDSMessageModule2
    {
        public string ModuleName { get; private set; }

        public void Initialize(object parent, string moduleName, int mainModuleNumber, uint subModuleNumber)
        {
            ModuleName = moduleName;
        }

        public void MergeStacks(ref int result, ref int error)
        {
            MessageStacks.Merge(ref result, ref error);
        }
    }
}
