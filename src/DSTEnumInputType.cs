namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Enumeration values for the input type of an edit box control.
    /// </summary>
    public enum DSTEnumInputType
    {
        /// <summary>
        /// Not specified.
        /// </summary>
        DS_INPUT_NOTHING,

        /// <summary>
        /// Numeric values are allowed.
        /// </summary>
        DS_INPUT_NUMBER,

        /// <summary>
        /// Hexadecimal values are allowed.
        /// </summary>
        DS_INPUT_HEX_NUMBER,

        /// <summary>
        /// Characters are allowed.
        /// </summary>
        DS_INPUT_CHAR,

        /// <summary>
        /// Special characters are allowed.
        /// </summary>
        DS_INPUT_CHAR_WITHOUT_NUMBER
    }
}
