/*
 * Builds an error message with code 33 under main module 6 and submodule 1828, using
 * OneButtonOkCancel. It takes no arguments and adds no parameters.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    public class IDS_E_APP_ACTIVATE_IMPOSSIBLE : BaseMessage
    {
        public IDS_E_APP_ACTIVATE_IMPOSSIBLE() : base(Severity.Error)
        {
            ModuleName = "Platform Management";
            MainModuleNumber = 6;
            SubModuleNumber = 1828;
            MessageCode = 33;
            DialogFormat = DialogFormat.OneButtonOkCancel;
        }

    }
}
