// Stand-in for host types of torneTec.PlatformManagement.PlatformObjects.Properties: the members the library uses.

namespace torneTec.PlatformManagement.PlatformObjects.Properties
{
    public static class Resources
    {
        public static string ID_ContextMenu_OfflineSimulationApplication => "Offline Simulation Application";
        public static string ID_ContextMenu_RealTimeApplication => "Real-Time Application";
    }

}
