// Stand-in for the host's resource strings of real-time platforms (torneTec.PlatformObjects.RDV.Resources); the texts are the stand-in's own.
namespace torneTec.PlatformObjects.RDV.Resources
{
    /// <summary>
    /// Each resource key returns a fixed English text from a read-only static property, so every
    /// read of a key gives the same string.
    /// </summary>
    public static class RDVResources
    {
        public static string IDS_DISPLAY_NAME_ALIAS_NAME => "Alias name";
        public static string IDS_DISPLAY_NAME_ASSIGNMENT_BOARDNAME => "Board name";
        public static string IDS_DISPLAY_NAME_ASSIGNMENT_MACADDRESS => "MAC address";
        public static string IDS_DISPLAY_NAME_ASSIGNMENT_MODE => "Assignment mode";
        public static string IDS_DISPLAY_NAME_AUTOMATIC_RECONNECT_BEHAVIOUR => "Automatic reconnect behavior";
        public static string IDS_DISPLAY_NAME_BOARD_NAME => "Board name";
        public static string IDS_DISPLAY_NAME_DISPLAY_STATUS_INFORMATION => "Display status information";
        public static string IDS_DISPLAY_NAME_DYN_PROPERTIES => "Dynamic properties";
        public static string IDS_DISPLAY_NAME_ENABLE_OFFLINE_SYNCHRONISATION => "Enable offline synchronization";
        public static string IDS_DISPLAY_NAME_ENABLE_PLATFORM => "Enable platform";
        public static string IDS_DISPLAY_NAME_ENABLE_SYNCHRONISATION => "Enable synchronization";
        public static string IDS_DISPLAY_NAME_IPADDRESS => "IP address";
        public static string IDS_DISPLAY_NAME_MACADDRESS => "MAC address";
        public static string IDS_DISPLAY_NAME_MEASUREMENT_SERVICE => "Measurement service";
        public static string IDS_DISPLAY_NAME_RESUME_ONLINE_CALIBRATION_BEHAVIOUR => "Resume online calibration behavior";
        public static string IDS_DISPLAY_NAME_START_ONLINE_CALIBRATION_BEHAVIOUR => "Start online calibration behavior";
        public static string IDS_DESCRIPTION_DYN_PROPERTIES => "The platform's dynamic properties.";
        public static string IDS_DESCRIPTION_ENABLE_OFFLINE_SYNCHRONISATION => "Synchronizes the platform while offline.";
        public static string IDS_DESCRIPTION_ENABLE_PLATFORM => "Takes the platform into the experiment's activities.";
        public static string IDS_DESCRIPTION_ENABLE_SYNCHRONISATION => "Resynchronizes the platform's time base.";
        public static string IDS_DESCRIPTION_MEASUREMENT_SERVICE => "The service that measures the platform's variables.";
        public static string IDS_EXCEPT_ASSIGNMENT_PROP_NOT_SUPPORTED => "The assignment property cannot be changed now.";
    }
}
