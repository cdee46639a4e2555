// Stand-in for host types of torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces (skeleton; members are added as the library uses them).
using System;
using System.Collections;
using torneTec.PlatformManagement.Automation;

namespace torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces
{
    public interface ICalibrationEvents
    {
    }

    public interface ICommonPlatform
    {
    }

    public interface IConnectionEvents
    {
    }

    public interface IContextMenuCallback
    {
    }

    public interface IExperimentTree
    {
    }

    public interface IMeasurementEvents
    {
    }

    public interface IMultiprocessorPlatform
    {
        IPlatformCollection Platforms { get; }
    }

    public interface IObservablePlatformCollection : IPlatformCollection
    {
    }

    public interface IPlatformCalibration
    {
    }

    public interface IPlatformCollection
    {
        int Count { get; }
        System.Collections.IEnumerator GetEnumerator();
    }

    public interface IPlatformGroup
    {
    }

    public interface IPlatformInformation
    {
    }

    public interface IPlatformMeasurement
    {
        MeasurementState GetMeasurementState();
        void FetchData();
        void PostStartMeasurement( object vaStartTime, string bstrRasterName);
        void PreStartMeasurement(string bstrRasterName);
        void SetMeasurementState(MeasurementState measurementState);
        void StartMeasurement(string bstrRasterName);
        void StopMeasurement(string bstrRasterName);
        void Synchronize();
    }

    public interface IPlatformObjectBase
    {
    }

    public interface IPlatformSyncGroupMember
    {
        bool HasMasterReferenceClock { get; }
        bool SyncGroupMaster { get; set; }
        bool SyncGroupMember { get; set; }
        bool UseSimTimestamps { set; }
        bool UseTimeStampRounding { get; set; }
        object getReferenceClock();
        void disableMasterReferenceClock();
        void enableMasterReferenceClock(object masterReferenceClock);
    }

    public interface IPrepareCalibrationMeasurement
    {
    }

    public interface IRTPEvents
    {
    }

    public interface IResumeCalibrationMeasurement
    {
    }

    public class PlatformCollectionEventArgs : EventArgs
    {
    }

    public interface IDownloadSteerer
    {
    }

    public enum DownloadResult
    {
    }

    public interface IRTApplicationSupportingPlatform
    {
    }

    public interface IRealTimeApplicationPart
    {
    }

    public interface IPlatformProperties
    {
    }

    public enum ChildrenSelection
    {
    }

}
