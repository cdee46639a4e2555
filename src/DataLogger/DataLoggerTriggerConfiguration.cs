namespace torneTec.PlatformAdapterObjects.DataLogger
{
    using torneTec.ControlDesk.DataLogging;

    /// <summary>
    /// This class implements the IDataLoggerTriggerConfiguration interface.
    /// </summary>
    /// <remarks>
    /// Creation date: 26/01/2023
    /// </remarks>
    public class DataLoggerTriggerConfiguration : IDataLoggerTriggerConfiguration
    {
        #region Properties: IDataLoggerTriggerConfiguration
        public bool Enabled { get; set; }
        public bool HardwareTrigger { get; set; }
        public bool MasterTrigger { get; set; }
        public bool RemoteTrigger { get; set; }
        public long ApplicationSequenceId { get; set; }
        /// <summary>
        /// Gets or sets the identifier of the remote trigger when it not part of the trigger definition
        /// and belongs to the current instance.
        /// </summary>
        /// <value>The remote trigger ID.</value>
        public long TriggerId { get; set; }
        public double TriggerDelay { get; set; }
        /// <summary>
        /// Gets or sets the trigger definition the DsDaq service.
        /// </summary>
        /// <value>The DsDaq trigger.</value>
        public uint[] TriggerDefinitionForDsDaq { get; set; }
        /// <summary>
        /// Timeouts are on by default, and the default timeout value is -1.
        /// </summary>
        public bool TriggerTimeoutEnabled { get; set; } = true;
        public double TriggerTimeout { get; set; } = -1;
        #endregion
    }
}
