// Stand-in for the host's exception logger (torneTec.ExceptionLogger): unexpected exceptions are printed.
using System;

namespace torneTec.ExceptionLogger
{
    public interface IExceptionLogger
    {
        void Error(Exception exception);
    }

    public static class UnexpectedExceptionLogFactory
    {
        public static IExceptionLogger CreateLogger(string name) => new Logger(name);

        private sealed class Logger : IExceptionLogger
        {
            private readonly string name;

            public Logger(string name)
            {
                this.name = name;
            }

            public void Error(Exception exception)
            {
                torneTec.Common.MessageHandler.MessageLog.Output?.WriteLine("[exception] " + name + ": " + exception.Message);
            }
        }
    }
}
