/*
 * Builds an error message with code 39 under main module 6 and submodule 1828. It uses
 * OneButtonOkCancel and carries a single string parameter.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    public class IDS_E_FILE_NOT_EXISTS : BaseMessage
    {
        public IDS_E_FILE_NOT_EXISTS(string param1) : base(Severity.Error)
        {
            ModuleName = "Platform Management";
            MainModuleNumber = 6;
            SubModuleNumber = 1828;
            MessageCode = 39;
            DialogFormat = DialogFormat.OneButtonOkCancel;
            AddParameter(param1);
        }
    }
}
