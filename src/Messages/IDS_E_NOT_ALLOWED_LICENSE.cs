/*
 * Builds an error message with code 34 under main module 6 and submodule 1828, using
 * OneButtonOkCancel. Its constructor takes no arguments and adds no parameters.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    public class IDS_E_NOT_ALLOWED_LICENSE : BaseMessage
    {
        public IDS_E_NOT_ALLOWED_LICENSE() : base(Severity.Error)
        {
            ModuleName = "Platform Management";
            MainModuleNumber = 6;
            SubModuleNumber = 1828;
            MessageCode = 34;
            DialogFormat = DialogFormat.OneButtonOkCancel;
        }

    }
}
