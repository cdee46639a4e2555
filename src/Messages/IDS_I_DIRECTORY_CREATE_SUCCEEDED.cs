/*
 * Builds a normal-severity information message that names a folder that was created, shown in a
 * plain Ok dialog.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Information message: Folder %1 created..
    ///</summary>
    public class IDS_I_DIRECTORY_CREATE_SUCCEEDED : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="newDirectoryName">
        /// The name of the new directory.
        /// </param>
        public IDS_I_DIRECTORY_CREATE_SUCCEEDED(string newDirectoryName)
            : base(torneTec.Common.MessageHandler.Severity.Normal )
        {
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            // Code 26 sits next to code 25 of IDS_E_DIRECTORY_CREATE_FAILED. That error message
            // also takes the new folder name as its single value.
            this.MessageCode = 26;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Ok ;
            this.AddParameter(newDirectoryName);
        }
    }
}
