using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Information message: Platform and processor assignment. Drag headers and cells to rearrange the  assignment. To assign members, drop items from the Platform Management Viewer in the drop zone..
    ///</summary>
    public class MemberAssignmentOverview : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <summary>
        /// Code 20 has Normal severity, OkWithNoDisplayAlertsAgainOption and no parameters, like
        /// code 17. Its text takes no placeholders.
        /// </summary>
        public MemberAssignmentOverview()
            : base(torneTec.Common.MessageHandler.Severity.Normal )
        {
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 20;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.OkWithNoDisplayAlertsAgainOption ;
        }
    }
}
