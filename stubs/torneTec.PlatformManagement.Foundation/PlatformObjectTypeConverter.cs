// Stand-in for the host's platform type converter (torneTec.PlatformManagement.Foundation).
namespace torneTec.PlatformManagement.Foundation
{
    public static class PlatformObjectTypeConverter
    {
        /// <summary>Maps a register entry's device type value to the platform type number; the stand-in's device types are the platform type numbers.</summary>
        public static int GetPlatformType(int deviceTypeValue)
        {
            return deviceTypeValue;
        }
    }
}
