/*
 * Builds an informational message with code 35 under main module 6 and submodule 1828, using
 * NoDialog.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    public class IDS_T_COPIEDFILE : BaseMessage
    {
        public IDS_T_COPIEDFILE(string param1, string param2) : base(Severity.Info)
        {
            ModuleName = "Platform Management";
            MainModuleNumber = 6;
            SubModuleNumber = 1828;
            MessageCode = 35;
            DialogFormat = DialogFormat.NoDialog;
            // The two string parameters are added in argument order, param1 first.
            AddParameter(param1);
            AddParameter(param2);
        }
    }
}
