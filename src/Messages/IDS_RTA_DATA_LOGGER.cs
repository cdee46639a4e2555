/*
 * Builds a warning-severity message with code 45 under main module 6 and submodule 1828. It uses
 * NoDialog and carries one object parameter.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    public class IDS_RTA_DATA_LOGGER : BaseMessage
    {
        public IDS_RTA_DATA_LOGGER(object param1) : base(Severity.Warning)
        {
            ModuleName = "Platform Management";
            MainModuleNumber = 6;
            SubModuleNumber = 1828;
            MessageCode = 45;
            DialogFormat = DialogFormat.NoDialog;
            AddParameter(param1);
        }
    }
}
