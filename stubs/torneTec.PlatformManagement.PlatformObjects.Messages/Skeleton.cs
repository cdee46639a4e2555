// Stand-in for the host's platform management messages (torneTec.PlatformManagement.PlatformObjects.Messages).
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformManagement.PlatformObjects.Messages
{
    /// <summary>Question: the application %2 of %1 has terminated; reload it?</summary>
    public class QuestReloadTerminated : BaseMessage
    {
        public QuestReloadTerminated(string platformName, string applicationName)
            : base(Severity.Question)
        {
            ModuleName = "Platform Management";
            DialogFormat = DialogFormat.YesNo;
            AddParameter(platformName);
            AddParameter(applicationName);
        }
    }
}
