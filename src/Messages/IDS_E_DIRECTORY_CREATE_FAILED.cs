using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Error message: The folder specified for the build process could not be created. Specify another build folder..
    ///</summary>
    public class IDS_E_DIRECTORY_CREATE_FAILED : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="newDirectoryName">
        /// The name of the new directory.
        /// </param>
        public IDS_E_DIRECTORY_CREATE_FAILED(string newDirectoryName)
            : base(torneTec.Common.MessageHandler.Severity.Error )
        {
            // Code 25, Error with Ok. The new directory name is the one parameter added.
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 25;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Ok ;
            this.AddParameter(newDirectoryName);
        }
    }
}
