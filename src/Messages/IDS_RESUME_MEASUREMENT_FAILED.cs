using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Error message: Resumption of measurement at platform %1 failed..
    ///</summary>
    public class IDS_RESUME_MEASUREMENT_FAILED : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// platform name
        /// </param>
        public IDS_RESUME_MEASUREMENT_FAILED(System.Object param1)
            : base(torneTec.Common.MessageHandler.Severity.Error )
        {
            // Code 10, Error with Ok. Unlike code 9, the parameter here is the platform name for
            // %1.
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 10;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Ok ;
            this.AddParameter(param1);
        }
    }
}
