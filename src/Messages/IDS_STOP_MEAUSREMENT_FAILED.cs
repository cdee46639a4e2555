/*
 * Builds a warning-severity message with code 44 under main module 6 and submodule 1828. It uses
 * OneButtonOkCancel and carries one string parameter.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    public class IDS_STOP_MEAUSREMENT_FAILED : BaseMessage
    {
        public IDS_STOP_MEAUSREMENT_FAILED(string param1) : base(Severity.Warning)
        {
            ModuleName = "Platform Management";
            MainModuleNumber = 6;
            SubModuleNumber = 1828;
            MessageCode = 44;
            DialogFormat = DialogFormat.OneButtonOkCancel;
            AddParameter(param1);
        }
    }
}
