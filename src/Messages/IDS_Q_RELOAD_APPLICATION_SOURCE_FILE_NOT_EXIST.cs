using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Question message: The application file doesn&apos;t exist. Is it OK for you that the make file %1 is regenerated before the user code is reloaded?\nPlease awake that the content of the regenerated make file could be different to the make file previously used to build the application because of a different ccap-file or used tasks..
    ///</summary>
    public class IDS_Q_RELOAD_APPLICATION_SOURCE_FILE_NOT_EXIST : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// %1: Make file
        /// </param>
        /// <param name="param2">
        /// %2: Build level
        /// </param>
        public IDS_Q_RELOAD_APPLICATION_SOURCE_FILE_NOT_EXIST(System.String param1, System.String param2)
            : base(torneTec.Common.MessageHandler.Severity.Question )
        {
            // Code 23, Question severity. YesNo offers no Cancel, unlike code 22. Parameters are
            // added in order: the make file fills %1 and the build level comes second.
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 23;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.YesNo ;
            this.AddParameter(param1);
            this.AddParameter(param2);
        }
    }
}
