/*
 * Builds a normal-severity information message reporting that measurement at a platform resumed.
 * Its failure counterpart is IDS_RESUME_MEASUREMENT_FAILED, which has code 10 and an Ok dialog.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Information message: Measurement at platform %1 resumed..
    ///</summary>
    public class IDS_RESUMED_MEASUREMENT : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// platform name
        /// </param>
        public IDS_RESUMED_MEASUREMENT(System.Object param1)
            : base(torneTec.Common.MessageHandler.Severity.Normal )
        {
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 12;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Custom ;
            // param1 is typed as object, so callers can pass a name or any other value without
            // converting it first.
            this.AddParameter(param1);
        }
    }
}
