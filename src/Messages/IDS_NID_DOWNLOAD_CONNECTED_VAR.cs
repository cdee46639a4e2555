/*
 * Builds an informational message with code 41 under main module 6 and submodule 1828. It uses
 * NoDialog and carries one object parameter.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    public class IDS_NID_DOWNLOAD_CONNECTED_VAR : BaseMessage
    {
        public IDS_NID_DOWNLOAD_CONNECTED_VAR(object param1) : base(Severity.Info)
        {
            ModuleName = "Platform Management";
            MainModuleNumber = 6;
            SubModuleNumber = 1828;
            MessageCode = 41;
            DialogFormat = DialogFormat.NoDialog;
            AddParameter(param1);
        }
    }
}
