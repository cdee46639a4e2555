namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Enumeration values for the property cross read flag.
    /// </summary>
    internal enum DSTEnumCrossRead
    {
        /// <summary>
        /// Disables cross read actions.
        /// </summary>
        DS_CROSS_READ_DISABLED,

        /// <summary>
        /// Enables cross read actions.
        /// </summary>
        DS_CROSS_READ_ENABLED
    }
}
