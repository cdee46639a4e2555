namespace torneTec.PlatformAdapterObjects.Interfaces
{
    using System.Collections.Generic;

    using torneTec.InterfaceDefinitions.PlatformManagement;

    /// <summary>
    /// The extension substitute access interface used by a PlatformAdapterBaseSubstitute
    /// object to access methods provided by the Extension object(s).
    /// </summary>
    public interface IExtensionSubstituteAccess
    {
        /// <summary>
        /// Gets the features manager.
        /// </summary>
        IFeatureManager FeatureManager { get; }

        /// <summary>
        /// Called when a platform member object is added to the DAQ system. 
        /// </summary>
        /// <param name="sender">The platform base instance relative to its subplatform.</param>
        void AddMemberToDaqSystem(PlatformBaseSubstitute sender);

        /// <summary>
        /// Called when the variable descriptions of a platform member is already handled and the platform
        /// object can be notified that the member data setup phase is finished.
        /// </summary>
        /// <param name="sender">The platform base instance relative to its subplatform.</param>
        int OnMemberVarDescHandlingFinished(PlatformBaseSubstitute sender);

        /// <summary>
        /// Called when a measurement raster is added.
        /// </summary>
        /// <param name="vauniraRate">The raster of the measurement.</param>
        /// <param name="pbstrRasterName">The raster name.</param>
        /// <param name="sender">The platform base instance relative to its subplatform.</param>
        int AddMeasurementRaster(object vauniraRate, out string pbstrRasterName, PlatformBaseSubstitute sender);

        /// <summary>
        /// Called when a raster x-axis is added.
        /// </summary>
        /// <param name="punkVOCallback">Used to query VarDescVariable element.</param>
        /// <param name="bstrRasterName">The name of the raster.</param>
        /// <param name="pbstrSignalName">The name of the signal to use.</param>
        /// <param name="sender">The platform base instance relative to its subplatform.</param>
        int AddMeasurementRasterXAxis(object punkVOCallback, string bstrRasterName, out string pbstrSignalName, PlatformBaseSubstitute sender);

        /// <summary>
        /// Called when a measurement signal is added.
        /// </summary>
        /// <param name="punkVDE">The VarDesc dedivce expert.</param>
        /// <param name="punkVOCallback">Used to query VarDescVariable element.</param>
        /// <param name="bstrRasterName">The raster name.</param>
        /// <param name="bstrKey">The key of the signal.</param>
        /// <param name="pbstrSignalName">The name of the signal.</param>
        /// <param name="sender">The platform base instance relative to its subplatform.</param>
        int AddMeasurementSignal(object punkVDE, object punkVOCallback, string bstrRasterName, string bstrKey, out string pbstrSignalName, PlatformBaseSubstitute sender);

        /// <summary>
        /// Called when the measurement raster is removed.
        /// </summary>
        /// <param name="bstrRasterName">The raster name to remove.</param>
        /// <param name="sender">The platform base instance relative to its subplatform.</param>
        int RemoveMeasurementRaster(string bstrRasterName, PlatformBaseSubstitute sender);

        /// <summary>
        /// Called when the removing the signal from RasterConfiguration is required.
        /// </summary>
        /// <param name="bstrRasterName">The raster name.</param>
        /// <param name="bstrSignalName">The signal name.</param>
        /// <param name="sender">The platform base instance relative to its subplatform.</param>
        int RemoveMeasurementSignal(string bstrRasterName, string bstrSignalName, PlatformBaseSubstitute sender);

        /// <summary>
        /// Called to synchronize the platform simulator.
        /// </summary>
        /// <param name="sender">The platform base instance relative to its subplatform.</param>
        int Synchronize(PlatformBaseSubstitute sender);

        /// <summary>
        /// Called when a raster is added to the RasterConfiguration interface.
        /// </summary>
        /// <param name="bstrRasterName">The name of the raster.</param>
        /// <param name="punkRasterConfiguration">The RasterConfiguration interface object.</param>
        /// <param name="sender">The platform base instance relative to its subplatform.</param>
        int AddRasterConfiguration(string bstrRasterName, object punkRasterConfiguration, PlatformBaseSubstitute sender);

        /// <summary>
        /// Called when a raster is removed from the RasterConfiguration interface.
        /// </summary>
        /// <param name="bstrRasterName">The name of the raster.</param>
        /// <param name="sender">The platform base instance relative to its subplatform.</param>
        int RemoveRasterConfiguration(string bstrRasterName, PlatformBaseSubstitute sender);

        /// <summary>
        /// Called when a platform member object is removed from the DAQ system.
        /// </summary>
        /// <param name="sender">The sender.</param>
        void RemoveMemberFromMeasurementConfig(PlatformBaseSubstitute sender);

        /// <summary>
        /// Gets the platform state to the processor.
        /// </summary>
        /// <param name="state">The PlatformStates enumeration value to query. This enumeration is located in the PlatformStates Enumeration topic.</param>
        /// <param name="sender">The platform base instance relative to its subplatform.</param>
        /// <returns>
        ///   <c>true</c> if the boolean value is a RetrieveMode board.<c>false</c> if the boolean value is not a RetrieveMode board.
        /// </returns>
        object GetPlatformState(PlatformStates state, PlatformBaseSubstitute sender);

        /// <summary>
        /// Called to write the changed properties to the sender Device (Connection).
        /// </summary>
        /// <param name="sender">The platform base instance relative to its subplatform.</param>
        void WritePropertiesToCOMDevice(PlatformBaseSubstitute sender);

        /// <summary>
        /// Gets a dictionary with a set of hash keys (system names) and torneTec map names.
        /// </summary>
        /// <param name="sender">The platform base instance relative to its subplatform.</param>
        /// <returns>
        /// A dictionary with a set of hash keys (system names) and torneTec map names.
        /// </returns>
        Dictionary<string, string> GetProcessorNamesFromRta(PlatformBaseSubstitute sender);

        /// <summary>
        /// Called when measurement data is lost.
        /// </summary>
        /// <returns>Always 0</returns>
        int OnPlatformMeasurementDataLost();

        /// <summary>
        /// Called when a measurement buffer overflow is detected.
        /// </summary>
        /// <param name="timestamp">The time stamp of the measurement data (represents min time, hence the buffer overrun is known).</param>
        /// <returns>Always 0</returns>
        int OnPlatformMeasurementBufferOverflowDetected(double timestamp);
    }
}
