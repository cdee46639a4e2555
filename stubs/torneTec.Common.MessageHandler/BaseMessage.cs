// Stand-in for the host's message base class (torneTec.Common.MessageHandler): holds what a message class sets.
using System.Collections.Generic;
using System.Linq;

namespace torneTec.Common.MessageHandler
{
    public enum Severity { Normal, Info, Warning, Error, Question, Exception }

    public enum DialogFormat { Ok, OK = Ok, OkCancel, OneButtonOkCancel, YesNo, YesNoCancel, YesNoCancelNo, OkWithNoDisplayAlertsAgainOption, Custom, NoDialog }

    public enum DialogResultCode { None, OK, Cancel, Yes, No }

    public class BaseMessage
    {
        private readonly List<object> parameters = new List<object>();

        public BaseMessage(Severity severity)
        {
            Severity = severity;
        }

        public Severity Severity { get; }

        public string ModuleName { get; set; }

        public int MainModuleNumber { get; set; }

        public int SubModuleNumber { get; set; }

        public int MessageCode { get; set; }

        public DialogFormat DialogFormat { get; set; }

        public IList<object> Parameters => parameters;

        public void AddParameter(object parameter)
        {
            parameters.Add(parameter);
        }

        /// <summary>The message's name, code and parameters, as the stand-in shows it.</summary>
        public string GetMessageText()
        {
            return $"{Severity} {GetType().Name} ({MainModuleNumber}.{SubModuleNumber}.{MessageCode}): " + string.Join(" | ", parameters.Select(p => p?.ToString() ?? ""));
        }

        public override string ToString() => GetMessageText();
    }
}
