/*
 * Base reconnect concept configured to skip the application reload before restoring the session.
 */
using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PlatformAdapterObjects.ReconnectConcepts;

public class ReactivateCalibrationMeasurementConceptMAPort: ReactivateCalibrationMeasurementConceptBase
{
    public ReactivateCalibrationMeasurementConceptMAPort(ExtensionNGBase extension) : base(extension, false)
    {
    }
}
