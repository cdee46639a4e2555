/*
 * Builds an error message with code 40 under main module 6 and submodule 1828. It uses NoDialog
 * and carries the platform name as its only parameter.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    public class IDS_START_MEASUREMENT_NOT_POSSIBLE : BaseMessage
    {
        public IDS_START_MEASUREMENT_NOT_POSSIBLE(object platformName) : base(Severity.Error)
        {
            ModuleName = "Platform Management";
            MainModuleNumber = 6;
            SubModuleNumber = 1828;
            MessageCode = 40;
            DialogFormat = DialogFormat.NoDialog;
            AddParameter(platformName);
        }
    }
}
