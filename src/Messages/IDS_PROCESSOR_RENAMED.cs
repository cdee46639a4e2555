using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Warning message: The processor %1 is not detected by ControlDesk. The name and the names of dependent resources have been changed to %2 to avoid data loss..
    ///</summary>
    public class IDS_PROCESSOR_RENAMED : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// processor name
        /// </param>
        /// <param name="param2">
        /// old processor name
        /// </param>
        public IDS_PROCESSOR_RENAMED(System.Object param1, System.Object param2)
            : base(torneTec.Common.MessageHandler.Severity.Warning )
        {
            // Code 16, Warning severity with a Custom dialog.
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 16;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Custom ;
            // Arguments are added in order: param1 fills %1 and param2 fills %2. Swapping them
            // swaps the two names in the text.
            this.AddParameter(param1);
            this.AddParameter(param2);
        }
    }
}
