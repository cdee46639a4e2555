using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Error message: At least one experiment platform isn&apos;t assigned. This may lead to calibration and measurement errors..
    ///</summary>
    public class ErrorNotAssigned : torneTec.Common.MessageHandler.BaseMessage
    {
        public ErrorNotAssigned()
            : base(torneTec.Common.MessageHandler.Severity.Error )
        {
            // Code 21 is the only Error in the 17–21 run. It shares their
            // OkWithNoDisplayAlertsAgainOption format.
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 21;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.OkWithNoDisplayAlertsAgainOption ;
        }
    }
}
