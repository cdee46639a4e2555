/*
 * Builds an informational Platform Management message (main module 6, submodule 1828, code 37)
 * that uses DialogFormat.YesNoCancelNo and carries three object parameters.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformAdapterObjects.Messages
{
    public class AssignPMPlatformToExpPlatform2 : BaseMessage
    {
        public AssignPMPlatformToExpPlatform2(object platformname, object experimentplatformname, object assignmentmode) : 
            base(Severity.Info)
        {
            ModuleName = "Platform Management";
            MainModuleNumber = 6;
            SubModuleNumber = 1828;
            MessageCode = 37;
            DialogFormat = DialogFormat.YesNoCancelNo;
            // The parameters are added in constructor order: platform name, then experiment
            // platform name, then assignment mode.
            AddParameter(platformname);
            AddParameter(experimentplatformname);
            AddParameter(assignmentmode);
        }
    }
}
