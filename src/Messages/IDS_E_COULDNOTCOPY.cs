/*
 * Builds an error message with code 36 under main module 6 and submodule 1828, using
 * OneButtonOkCancel.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    public class IDS_E_COULDNOTCOPY : BaseMessage
    {
        public IDS_E_COULDNOTCOPY(string param1, string param2) : base(Severity.Error)
        {
            ModuleName = "Platform Management";
            MainModuleNumber = 6;
            SubModuleNumber = 1828;
            MessageCode = 36;
            DialogFormat = DialogFormat.OneButtonOkCancel;
            // The two string parameters are added in argument order, param1 first.
            AddParameter(param1);
            AddParameter(param2);
        }
    }
}
