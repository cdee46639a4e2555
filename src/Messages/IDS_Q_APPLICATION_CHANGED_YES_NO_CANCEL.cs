using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Question message: The user code was changed. Do you want to replace or reload the user code on the platform?.
    ///</summary>
    public class IDS_Q_APPLICATION_CHANGED_YES_NO_CANCEL : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// Message's state
        /// </param>
        public IDS_Q_APPLICATION_CHANGED_YES_NO_CANCEL(System.Object param1)
            : base(torneTec.Common.MessageHandler.Severity.Question )
        {
            // Code 22, Question severity. YesNoCancel gives the caller three answers to handle.
            // The single parameter is added as the first value.
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 22;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.YesNoCancel ;
            this.AddParameter(param1);
        }
    }
}
