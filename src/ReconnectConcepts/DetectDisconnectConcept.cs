/*
 * On unplug, the base handling reports the event, and then the extension's assigned platform is
 * cleared; when off the invoker's thread, both calls are marshaled in that same order.
 */
using torneTec.InterfaceDefinitions.PlatformManagement;

namespace torneTec.PlatformAdapterObjects.ReconnectConcepts
{
    public class DetectDisconnectConcept : AutomaticReconnectConcept
    {
        public DetectDisconnectConcept(ExtensionNGBase extension) : base(extension)
        {
        }

        public override void Unplugged()
        {
            if (StaInvoker.InvokeRequired)
            {
                StaInvoker.Call(base.Unplugged);

                StaInvoker.Call<IPlatformObject>(Extension.SetAssignedPlatform, null);
                return;
            }

            base.Unplugged();

            Extension.SetAssignedPlatform(null);
        }
    }
}
