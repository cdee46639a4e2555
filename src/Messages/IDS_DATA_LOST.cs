using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Error message: Platform %1 is in Error State and runs in Post Mortem Mode. Measurement Data isn&apos;t available. Do you want to go online?.
    ///</summary>
    public class IDS_DATA_LOST : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// Platform name
        /// </param>
        public IDS_DATA_LOST(System.String param1)
            : base(torneTec.Common.MessageHandler.Severity.Error )
        {
            // Code 14, Error severity with an Ok dialog. The platform name, typed String, fills
            // %1.
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 14;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Ok ;
            this.AddParameter(param1);
        }
    }
}
