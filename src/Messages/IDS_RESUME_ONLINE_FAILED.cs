/*
 * Builds an error-severity message reporting that resuming a platform or processor failed. That
 * name is its single value, and it uses a plain Ok dialog.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Error message: Resumption of %1 failed..
    ///</summary>
    public class IDS_RESUME_ONLINE_FAILED : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// platform or processor name
        /// </param>
        public IDS_RESUME_ONLINE_FAILED(System.Object param1)
            : base(torneTec.Common.MessageHandler.Severity.Error )
        {
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            // Code 9 is kept apart from code 10, which is the failure message specific to resuming
            // measurement.
            this.MessageCode = 9;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Ok ;
            this.AddParameter(param1);
        }
    }
}
