/*
 * Builds a normal-severity information message about how one platform will be mapped to another.
 * It carries two values, param1 then param2, and its dialog lets the user stop showing such
 * alerts.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Information message: Platform %1 will be mapped to %2..
    ///</summary>
    public class AssignPMPlatformToExpPlatform : torneTec.Common.MessageHandler.BaseMessage
    {
        public AssignPMPlatformToExpPlatform(System.Object param1, System.Object param2)
            : base(torneTec.Common.MessageHandler.Severity.Normal )
        {
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            // Code 18 is what tells this message apart from the others here, which share its
            // module name and both module numbers.
            this.MessageCode = 18;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.OkWithNoDisplayAlertsAgainOption ;
            this.AddParameter(param1);
            this.AddParameter(param2);
        }
    }
}
