// Stand-in for host types of torneTec.ControlDesk.StateChanges (skeleton; members are added as the library uses them).
using System;

namespace torneTec.ControlDesk.StateChanges
{
    public interface ICalibrationStateChanges
    {
    }

    public interface IDelayedAdjustmentStateChanges
    {
    }

    public interface IMeasurementStateChanges
    {
    }

    public interface IProjectExperimentStateChanges
    {
    }

}
