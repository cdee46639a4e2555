namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Enumerations values for the serialize behavior of a property.
    /// </summary>
    public enum DSTEnumSerializeFlag
    {
        /// <summary>
        /// Property value is not serialized/deserialized.
        /// </summary>
        DS_SERIALIZE_NO,

        /// <summary>
        /// Property value is serialized/deserialized.
        /// </summary>
        DS_SERIALIZE_YES
    }
}
