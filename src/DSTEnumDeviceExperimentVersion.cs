namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Device experiment versions.
    /// </summary>
    internal enum DSTEnumDeviceExperimentVersion
    {
        /// <summary>
        /// The experiment is deprecated.
        /// Device links with requests based on this changes should were removed.
        /// </summary>
        DS_DEVICE_EXP_VER_1_0,

        /// <summary>
        /// New generation of the device experiment.
        /// CAL and MEAS links are implemented in one single COM device.
        /// </summary>
        DS_DEVICE_EXP_VER_2_0
    }
}
