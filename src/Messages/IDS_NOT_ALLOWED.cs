using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Error message: %1\n%2.\n\nTo avoid the risk of losing data, the action is canceled..
    ///</summary>
    public class IDS_NOT_ALLOWED : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// %1: Processor name and index
        /// </param>
        /// <param name="param2">
        /// %2: Path
        /// </param>
        public IDS_NOT_ALLOWED(System.String param1, System.String param2)
            : base(torneTec.Common.MessageHandler.Severity.Error )
        {
            // Code 5 uses the Custom dialog format, as do codes 6, 7, 11, 12, 13 and 16.
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 5;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Custom ;
            // The processor name and index fill %1 and the path fills %2. Both must be strings.
            this.AddParameter(param1);
            this.AddParameter(param2);
        }
    }
}
