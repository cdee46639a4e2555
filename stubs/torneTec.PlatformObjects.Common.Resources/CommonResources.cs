// Stand-in for the host's shared resource strings (torneTec.PlatformObjects.Common.Resources); the texts are the stand-in's own.
namespace torneTec.PlatformObjects.Common.Resources
{
    /// <summary>
    /// Each resource key returns a fixed English text from a read-only static property, so every
    /// read of a key gives the same string.
    /// </summary>
    public static class CommonResources
    {
        public static string IDS_CATEGORY_COMMON => "Common";
        public static string IDS_CATEGORY_GENERAL_SETTINGS => "General settings";
        public static string IDS_DESCRIPTION_ACTIVE_VARIABLE_DESCRIPTION => "The variable description in use.";
        public static string IDS_DESCRIPTION_AUTOMATIC_RECONNECT_BEHAVIOUR => "What happens when the platform comes back.";
        public static string IDS_DESCRIPTION_DISPLAY_STATUS_INFORMATION => "Shows the platform's status information.";
        public static string IDS_DESCRIPTION_EXPERIMENT_NAME => "The platform's name in the experiment.";
        public static string IDS_DESCRIPTION_RESUME_ONLINE_CALIBRATION_BEHAVIOUR => "How online calibration resumes.";
        public static string IDS_DESCRIPTION_START_ONLINE_CALIBRATION_BEHAVIOUR => "How online calibration starts.";
        public static string IDS_DISPLAY_NAME_ACTIVE_VARIABLE_DESCRIPTION => "Active variable description";
        public static string IDS_EXPERIMENT_PLATFORM_DISPLAYNAME => "Name";
        public static string IDS_DISPLAY_NAME_AUTOMATIC_RECONNECT_BEHAVIOUR => "Automatic reconnect behavior";
        public static string IDS_DISPLAY_NAME_DISPLAY_STATUS_INFORMATION => "Display status information";
        public static string IDS_DISPLAY_NAME_RESUME_ONLINE_CALIBRATION_BEHAVIOUR => "Resume online calibration behavior";
        public static string IDS_DISPLAY_NAME_START_ONLINE_CALIBRATION_BEHAVIOUR => "Start online calibration behavior";
        public static string IDS_EXCEPTION_CONNECT_FAILED => "The connection to the platform failed.";
        public static string IDS_EXCEPTION_ENABLE_RESYNCHRONIZE_PLATFORM => "Resynchronizing the platform cannot be changed now.";
        public static string IDS_EXCEPTION_INVALID_PARAMETER => "Invalid parameter.";
        public static string IDS_EXCEPTION_NO_DISCONNECT_WHILE_ONLINE => "The platform cannot be disconnected while it is online.";
        public static string IDS_EXCEPTION_PLATFORM_DISABLED => "The platform is disabled.";
        public static string IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE => "The property is not available.";
        public static string IDS_EXCEPT_INVALID_ASSIGNMENT_IPADDRESS => "Invalid IP address.";
        public static string IDS_EXCEPT_INVALID_ASSIGNMENT_MACADDRESS => "Invalid MAC address.";
        public static string IDS_EXCEPT_METHOD_NOT_AVAILABLE_DEVICE_DISCONNECTED => "The method is not available while the device is disconnected.";
        public static string IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE => "The property has an invalid value.";
        public static string IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED => "The property cannot be read while disconnected.";
        public static string IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED => "The property cannot be written while connected.";
        public static string IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_ONLINE => "The property cannot be written while online.";
        public static string IDS_PROMPT_USER => "Prompt user";
        public static string IDS_STATE_TRANSITION_PROHIBITED => "The state transition is prohibited.";
    }
}
