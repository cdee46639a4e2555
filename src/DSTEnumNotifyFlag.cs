namespace torneTec.PlatformAdapterObjects
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Enumeration values for the property change notification flag.
    /// </summary>
    [ComVisible(false)]
    internal enum DSTEnumNotifyFlag
    {
        /// <summary>
        /// Disables setting of property notification flag.
        /// </summary>
        DS_PROPERTY_CHANGE_NO_NOTIFY,

        /// <summary>
        /// Enables setting of property notification flag.
        /// </summary>
        DS_PROPERTY_CHANGE_NOTIFY,

        /// <summary>
        /// Always notify.
        /// </summary>
        DS_PROPERTY_NOTIFY_ALWAYS
    }
}
