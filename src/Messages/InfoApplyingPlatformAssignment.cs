/*
 * Builds a normal-severity information message shown while a platform is being configured. It
 * takes no values and offers an option to stop showing it again.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Information message: Configuring platform ....
    ///</summary>
    public class InfoApplyingPlatformAssignment : torneTec.Common.MessageHandler.BaseMessage
    {
        public InfoApplyingPlatformAssignment()
            : base(torneTec.Common.MessageHandler.Severity.Normal )
        {
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            // Code 17 sits just before codes 18 and 19, the assignment messages that use the same
            // dialog format.
            this.MessageCode = 17;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.OkWithNoDisplayAlertsAgainOption ;
        }
    }
}
