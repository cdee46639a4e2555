/*
 * Builds an error message with code 42 under main module 6 and submodule 1828. It uses NoDialog
 * and carries two string parameters.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    public class IDS_E_ADD_LOADABLEAPPLICATION_NOT_ALLOWED : BaseMessage
    {
        public IDS_E_ADD_LOADABLEAPPLICATION_NOT_ALLOWED(string param1, string param2) : base(Severity.Error)
        {
            ModuleName = "Platform Management";
            MainModuleNumber = 6;
            SubModuleNumber = 1828;
            MessageCode = 42;
            DialogFormat = DialogFormat.NoDialog;
            // The order matters, so param1 is added before param2.
            AddParameter(param1);
            AddParameter(param2);
        }
    }
}
