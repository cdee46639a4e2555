using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    ///<summary>
    ///Error message: No Raster in Variable Description %1 matches the Platform Raster..
    ///</summary>
    public class IDS_UNSUITED_RASTERS : torneTec.Common.MessageHandler.BaseMessage
    {
        /// <param name="param1">
        /// %1: Filename
        /// </param>
        public IDS_UNSUITED_RASTERS(System.Object param1)
            : base(torneTec.Common.MessageHandler.Severity.Error )
        {
            // Code 2 in the shared 6/1828 group. The single parameter is the file name that fills
            // %1, and the dialog offers Ok only.
            this.ModuleName = "Platform Management";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 1828;
            this.MessageCode = 2;
            this.DialogFormat = torneTec.Common.MessageHandler.DialogFormat.Ok ;
            this.AddParameter(param1);
        }
    }
}
