/*
 * Base reconnect concept configured to reload the application before restoring calibration and
 * measurement.
 */
using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PlatformAdapterObjects.ReconnectConcepts;

public class ReactivateCalibrationMeasurementConceptSmart: ReactivateCalibrationMeasurementConceptBase
{
    public ReactivateCalibrationMeasurementConceptSmart(ExtensionNGBase extension) : base(extension, true)
    {
    }
}
