/*
 * Builds an error-severity message for a processor that terminated unintendedly. Its two values
 * are the processor index and name, and it uses a plain Ok dialog without a suppress option.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Error message: %1 %2 terminated unintendedly..
    ///</summary>
    public class IDS_APP_TERMINATED_NO_MAESUREMENT : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// %1: Processor index
        /// </param>
        /// <param name="param2">
        /// %2: Processor name
        /// </param>
        public IDS_APP_TERMINATED_NO_MAESUREMENT(System.Object param1, System.Object param2)
            : base(torneTec.Common.MessageHandler.Severity.Error )
        {
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            // Code 1 is the lowest code among the messages here, which all share module 6 and
            // sub-module 1828.
            this.MessageCode = 1;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Ok ;
            // The index is added before the name, matching %1 and %2 in the summary.
            this.AddParameter(param1);
            this.AddParameter(param2);
        }
    }
}
