using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Warning message: Before assigning resources, reboot the platform %1..
    ///</summary>
    public class IDS_ASSIGNED_REBOOT : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// platform name
        /// </param>
        public IDS_ASSIGNED_REBOOT(System.Object param1)
            : base(torneTec.Common.MessageHandler.Severity.Warning )
        {
            // Code 8 is the one warning here with an Ok dialog rather than Custom. The platform
            // name fills %1.
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 8;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Ok ;
            this.AddParameter(param1);
        }
    }
}
