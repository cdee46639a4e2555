/*
 * Builds a normal-severity information message reporting that measurement at a platform restarted,
 * with the platform name as its one value.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Information message: Measurement at platform %1 restarted..
    ///</summary>
    public class IDS_MEASUREMENT_RESTARTED : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// platform name
        /// </param>
        public IDS_MEASUREMENT_RESTARTED(System.Object param1)
            : base(torneTec.Common.MessageHandler.Severity.Normal )
        {
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 13;
            // Unlike the Ok-format messages, this one uses the Custom format, as do the
            // resumed-calibration and resumed-measurement messages.
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Custom ;
            this.AddParameter(param1);
        }
    }
}
