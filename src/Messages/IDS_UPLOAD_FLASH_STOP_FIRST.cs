using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Error message: Uploading the flight recorder isn&apos;t possible because the measuring or the recording is still active.
    ///</summary>
    public class IDS_UPLOAD_FLASH_STOP_FIRST : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <summary>
        /// No parameters are added, so the text has no placeholder to fill. This is code 4 within
        /// module 6, sub-module 1828.
        /// </summary>
        public IDS_UPLOAD_FLASH_STOP_FIRST()
            : base(torneTec.Common.MessageHandler.Severity.Error )
        {
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 4;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Ok ;
        }
    }
}
