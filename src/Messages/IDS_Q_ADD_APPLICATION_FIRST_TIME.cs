using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Question message: There isn&apos;t yet an application file for this application on the platform. Do you want to regenerate and/or build it now?.
    ///</summary>
    public class IDS_Q_ADD_APPLICATION_FIRST_TIME : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <summary>
        /// Code 24, Question severity with an OkCancel dialog. No parameters are added.
        /// </summary>
        public IDS_Q_ADD_APPLICATION_FIRST_TIME()
            : base(torneTec.Common.MessageHandler.Severity.Question )
        {
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 24;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.OkCancel ;
        }
    }
}
