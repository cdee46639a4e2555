/*
 * Builds an error message with code 43 under main module 6 and submodule 1828. It uses NoDialog,
 * so unlike most siblings it does not use OneButtonOkCancel.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    public class IDS_FILE_ACCESS : BaseMessage
    {
        public IDS_FILE_ACCESS(string param1, string param2) : base(Severity.Error)
        {
            ModuleName = "Platform Management";
            MainModuleNumber = 6;
            SubModuleNumber = 1828;
            MessageCode = 43;
            DialogFormat = DialogFormat.NoDialog;
            // param1 is added before param2.
            AddParameter(param1);
            AddParameter(param2);
        }
    }
}
