namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Enumeration for the possible user interface controls of a property.
    /// </summary>
    public enum DSTEnumControl
    {
        /// <summary>
        /// No control.
        /// </summary>
        DS_NO_CONTROL = 0,

        /// <summary>
        /// Edit control.
        /// </summary>
        DS_EDIT_CONTROL,

        /// <summary>
        /// Combo box control.
        /// </summary>
        DS_COMBOBOX_CONTROL,

        /// <summary>
        /// Edit/combo box control.
        /// </summary>
        DS_EDIT_COMBOBOX_CONTROL
    }
}
