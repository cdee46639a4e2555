namespace torneTec.PlatformAdapterObjects.ProgressHelper
{
    /// <summary>
    /// Identification of the progress bars activity.
    /// </summary>
    public enum ProgressedSubActivities
    {
        /// <summary>
        /// Identify the prepare activity of a platform.
        /// </summary>
        Prepare = 0,

        /// <summary>
        /// Identify the application loading process of a platform.
        /// </summary>
        LoadApplication,

        /// <summary>
        /// Identify the calibration memory update process.
        /// </summary>
        UpdateCalMemory
    }
}
