using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Warning message: Before assigning resources, unplug the platform %1..
    ///</summary>
    public class IDS_ASSIGNED_UNPLUG : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// platform name
        /// </param>
        public IDS_ASSIGNED_UNPLUG(System.String param1)
            : base(torneTec.Common.MessageHandler.Severity.Warning )
        {
            // Code 6, Warning severity with a Custom dialog. The platform name must be passed as a
            // String and fills %1.
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 6;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Custom ;
            this.AddParameter(param1);
        }
    }
}
