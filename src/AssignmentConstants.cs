namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// The constants used to indentify the assignment info related values.
    /// </summary>
    public static class AssignmentConstants
    {
        #region Constants
        /// <summary>
        /// The assignment info name.
        /// </summary>
        public const string SerializeAssignmentInfo = "AssignmentInfo";

        /// <summary>
        /// Stream value used to store the Alias name.
        /// </summary>
        public const string SerializeValuesAliasName = "AliasName";

        /// <summary>
        /// Stream value used to store the board name.
        /// </summary>
        public const string SerializeValuesBoardName = "BoardName";

        /// <summary>
        /// Stream value used to store the children info.
        /// </summary>
        public const string SerializeValuesChildren = "Children";

        /// <summary>
        /// Stream value used to store the connection type.
        /// </summary>
        public const string SerializeValuesConnectionType = "ConnectionType";

        /// <summary>
        /// Constant for MAC address stream for PHS information.
        /// </summary>
        public const string SerializeValuesMACAddress = "MACAddress";

        /// <summary>
        /// Stream value used to store the mode.
        /// </summary>
        public const string SerializeValuesMode = "Mode";

        /// <summary>
        /// Stream value used to store the net client.
        /// </summary>
        public const string SerializeValuesNetClient = "NetClient";

        /// <summary>
        /// Stream value used to store the platform type.
        /// </summary>
        public const string SerializeValuesPlatformType = "PlatformType";

        /// <summary>
        /// Stream value used to store the port address.
        /// </summary>
        public const string SerializeValuesPortAddress = "PortAddress";

        /// <summary>
        /// Stream value used to store the processor name.
        /// </summary>
        public const string SerializeValuesProcessorName = "ProcessorName";

        /// <summary>
        /// Stream value used to store the serial number.
        /// </summary>
        public const string SerializeValuesSerialNumber = "SerialNumber";

        /// <summary>
        /// Stream value used to store the topology check.
        /// </summary>
        public const string SerializeValuesTopologyCheck = "TopologyCheck";

        /// <summary>
        /// Constant for the serialization section AssignmentProperties.
        /// </summary>
        public const string SerializeSectionAssignmentProperties = "AssignmentProperties";

        /// <summary>
        /// Constant for the serialization section AssignmentProperty.
        /// </summary>
        public const string SerializeSectionAssignmentProperty = "AssignmentProperty";

        /// <summary>
        /// Constant for the AssignmentProperty element Name.
        /// </summary>
        public const string SerializeSectionAssignmentPropertyName = "Name";

        /// <summary>
        /// Constant for the AssignmentProperty element Value.
        /// </summary>
        public const string SerializeSectionAssignmentPropertyValue = "Value";

        /// <summary>
        /// Constant for the AssignmentProperty element Type.
        /// </summary>
        public const string SerializeSectionAssignmentPropertyType = "Type";
        #endregion
    }
}
