using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Warning message: Some processors of the platform/MCM are not detected by ControlDesk. Their names and the names of dependent resources have been changed to avoid data loss. Please check the assignment..
    ///</summary>
    public class IDS_PROCESSORS_RENAMED : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <summary>
        /// This message takes no parameters, so its text can't name the affected processors. Code
        /// 16 is the variant that does.
        /// </summary>
        public IDS_PROCESSORS_RENAMED()
            : base(torneTec.Common.MessageHandler.Severity.Warning )
        {
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 15;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Ok ;
        }
    }
}
