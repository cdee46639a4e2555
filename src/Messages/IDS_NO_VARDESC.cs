using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Error message: No valid Variable Description Available for this platform %1. Program can only connect to the platform.
    ///</summary>
    public class IDS_NO_VARDESC : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// Platform Name
        /// </param>
        public IDS_NO_VARDESC(System.String param1)
            : base(torneTec.Common.MessageHandler.Severity.Error )
        {
            // Code 3. The parameter is typed String, unlike the Object parameters of most messages
            // here, so callers must pass the platform name as text.
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 3;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Ok ;
            this.AddParameter(param1);
        }
    }
}
