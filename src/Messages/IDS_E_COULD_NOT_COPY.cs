/*
 * Builds an error message with code 27 under main module 6 and submodule 1828, using
 * OneButtonOkCancel.
 */
using torneTec.Common.MessageHandler;


namespace torneTec.PlatformAdapterObjects.Messages
{
    public class IDS_E_COULD_NOT_COPY : BaseMessage
    {
        public IDS_E_COULD_NOT_COPY(string source, string destination) : base(Severity.Error)
        {
            ModuleName = "Platform Management";
            MainModuleNumber = 6;
            SubModuleNumber = 1828;
            MessageCode = 27;
            DialogFormat = DialogFormat.OneButtonOkCancel;
            // The source is added before the destination, so the parameter order follows the
            // constructor arguments.
            AddParameter(source);
            AddParameter(destination);
        }

    }
}
