/*
 * Builds a normal-severity information message reporting that calibration at a platform resumed,
 * with the platform name as its only value.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Information message: Calibration at platform %1 resumed..
    ///</summary>
    public class IDS_RESUMED_CALIBRATION : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// platform name
        /// </param>
        public IDS_RESUMED_CALIBRATION(System.Object param1)
            : base(torneTec.Common.MessageHandler.Severity.Normal )
        {
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            // Codes 11, 12 and 13 cover resumed calibration, resumed measurement and restarted
            // measurement. Each must stay distinct from the other codes under this module.
            this.MessageCode = 11;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Custom ;
            this.AddParameter(param1);
        }
    }
}
