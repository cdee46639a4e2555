/*
 * Builds a normal-severity information message that reports a platform assignment. It carries two
 * values added in the order param1, param2, and its dialog lets the user suppress further alerts.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Information message: Platform assigned: platform: %1, experiment platform: %2.
    ///</summary>
    public class AssignedPlatform : torneTec.Common.MessageHandler.BaseMessage
    {
        public AssignedPlatform(System.Object param1, System.Object param2)
            : base(torneTec.Common.MessageHandler.Severity.Normal )
        {
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            // Code 19 follows code 18 of AssignPMPlatformToExpPlatform, which uses the same module
            // name, module numbers and dialog format.
            this.MessageCode = 19;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.OkWithNoDisplayAlertsAgainOption ;
            this.AddParameter(param1);
            this.AddParameter(param2);
        }
    }
}
