/*
 * Builds an informational message with code 28 under main module 6 and submodule 1828, using
 * OneButtonOkCancel.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    public class IDS_I_COPIED_FILE : BaseMessage
    {
        public IDS_I_COPIED_FILE(object source, object destination) : base(Severity.Info)
        {
            ModuleName = "Platform Management";
            MainModuleNumber = 6;
            SubModuleNumber = 1828;
            MessageCode = 28;
            DialogFormat = DialogFormat.OneButtonOkCancel;
            // Both parameters are typed object rather than string, and the source is added before
            // the destination.
            AddParameter(source);
            AddParameter(destination);
        }

    }
}
