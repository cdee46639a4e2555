// Stand-in for host types of torneTec.ControlDesk.StateChanges: the members the library uses.
using System.Runtime.InteropServices;

namespace torneTec.ControlDesk.StateChanges
{
    public interface ICalibrationStateChanges
    {
        void OnlineCalibrationStarted([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnlineCalibrationStartImminent([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnlineCalibrationStarting([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnlineCalibrationStartingFailed([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnlineCalibrationStopImminent([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnlineCalibrationStopped([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnlineCalibrationStopping([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void PerformPresynchronization([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void TerminateTimestampSynchronization([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
    }

    public interface IDelayedAdjustmentStateChanges
    {
        void CleanupDelayedAdjustment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void CleanupInternalDelayedAdjustment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void StartDelayedAdjustment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void StartInternalDelayedAdjustment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void StopDelayedAdjustment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void StopInternalDelayedAdjustment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
    }

    public interface IMeasurementStateChanges
    {
        void FinalizePresynchronization([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void MeasurementStarted([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void MeasurementStartFailed([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void MeasurementStartImminent([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void MeasurementStarting([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void MeasurementStopImminent([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void MeasurementStopped([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void MeasurementStopping([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
    }

    public interface IProjectExperimentStateChanges
    {
        void OnCloseExperiment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnCloseProject([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnLoadExperiment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnLoadProject([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnPostCloseExperiment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnPostCloseProject([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnPostLoadExperiment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnPostLoadProject([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnPreCloseExperiment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnPreCloseProject([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnPreLoadExperiment([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
        void OnPreLoadProject([In, Out, MarshalAs(UnmanagedType.IUnknown)] object context);
    }

}
