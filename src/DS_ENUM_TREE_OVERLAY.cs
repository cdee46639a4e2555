namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Specifies the state overlays, which are to be displayed at a given time for 1.0 platforms
    /// in the variable tree.
    /// </summary>
    public enum DS_ENUM_TREE_OVERLAY
    {
        /// <summary>
        /// No overlay.
        /// </summary>
        DS_EMPTY = 0,

        /// <summary>
        /// Indicates measuring state.
        /// </summary>
        DS_MEASURING = 1,

        /// <summary>
        /// Indicates calibration state.
        /// </summary>
        DS_CALIBRATION = 2,

        DS_NONE = 3,

        DS_DISABLED = 4,

        DS_IDENTIFIED = 5,

        DS_READY = 6,
    }
}
