using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Warning message: It is required to reload resources at the platform %1..
    ///</summary>
    public class IDS_ASSIGNED_PLUG : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// Platform name
        /// </param>
        public IDS_ASSIGNED_PLUG(System.Object param1)
            : base(torneTec.Common.MessageHandler.Severity.Warning )
        {
            // Code 7 has the same slot as code 6, but its parameter is typed Object, so any value
            // is accepted for %1.
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 7;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Custom ;
            this.AddParameter(param1);
        }
    }
}
