// Stand-in for the host's DAQ services (torneTec.DAQServices): the multi-processor DAQ system that measures the
// rasters shared by a platform's members, and the acquisition configuration. Keeps its state in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.MeasurementConfiguration;
using torneTec.InterfaceDefinitions.DeviceInterfaces;
using torneTec.InterfaceDefinitions.PlatformManagement;

namespace torneTec.DAQServices
{
    /// <summary>The DAQ system of a multi-processor platform; members and methods return 0 on success.</summary>
    public interface IDSDaqMPSystem : ISyncGroupMember
    {
        string Displayname { get; set; }
        int SyncType { get; set; }
        void AddMember(string memberId, string deviceName);
        void CreateDaqAccess();
        bool ContainsRaster(string rasterName);
        int AddMeasurementRaster(string memberId, object rate, out string rasterName);
        int AddMeasurementRasterXAxis(string memberId, object callback, string rasterName, out string signalName);
        int AddMeasurementSignal(string memberId, object variable, object callback, string rasterName, string key, out string signalName);
        int RemoveMeasurementRaster(string memberId, string rasterName);
        int RemoveMeasurementSignal(string memberId, string rasterName, string signalName);
        int AddRasterConfiguration(string memberId, string rasterName, object rasterConfiguration);
        int RemoveRasterConfiguration(string memberId, string rasterName);
        void PreStartMeasurement(int startState);
        int StartMeasurement(string rasterName);
        int StopMeasurement(out int status);
        void StopMeasurementDisconnected(out int status);
        int RestartMeasurement();
        int FetchData();
        int Resynchronize();
        void StartSynchronize(long startTime);
        void EnableDeviceResynchronization(bool enable);
        void StartCalibration();
        void StopCalibration();
        DAQMeasurementState getMeasurementState();
        bool isBufferOverflowPending();
        void resetBufferOverflowPending();
        ICollection<double> getDataLossTimestamps();
    }

    public delegate void MeasurementEventHandler(object sender, MeasurementEventArgs e);

    public class MeasurementEventArgs : EventArgs
    {
        public MeasurementEventArgs(double timestamp)
        {
            Timestamp = timestamp;
        }

        public double Timestamp { get; }
    }

    public interface IFacadeFactory
    {
        object NewFacade(object context);
    }

    /// <summary>The host's acquisition: the measurement configuration of the experiment's platforms.</summary>
    [System.Runtime.InteropServices.Guid("2C1B8F4E-6A3D-4E2B-9C7A-5D4E3F2A1B10")]
    public interface IAcquisition
    {
        IPlatforms Platforms { get; }
    }

    public class Acquisition : IAcquisition
    {
        public PlatformsConfiguration Configuration { get; } = new PlatformsConfiguration();

        public IPlatforms Platforms => Configuration;
    }

    /// <summary>The stand-in DAQ system: remembers members, rasters and signals, and its measurement state.</summary>
    public class DSCDaqMpSystem : IDSDaqMPSystem, IDeviceReconnect, IDisposable
    {
        private const int Failed = unchecked((int)0x80004005);
        private readonly Dictionary<string, List<string>> rasters = new Dictionary<string, List<string>>();
        private readonly List<double> dataLoss = new List<double>();
        private bool overflowPending, dataLost;
        private int rasterCount;

        public DSCDaqMpSystem(string name)
        {
            Displayname = name;
        }

        public string Displayname { get; set; }
        public int SyncType { get; set; }
        public Dictionary<string, string> Members { get; } = new Dictionary<string, string>();
        public Dictionary<string, object> RasterConfigurations { get; } = new Dictionary<string, object>();
        public DAQMeasurementState State { get; private set; } = DAQMeasurementState.daqIdle;
        public bool Calibrating { get; private set; }
        public bool Disposed { get; private set; }
        public bool HasMasterReferenceClock => SyncGroupMaster;
        public bool SyncGroupMaster { get; set; }
        public bool SyncGroupMember { get; set; }
        public bool UseSimTimestamps { get; set; }
        public bool UseTimeStampRounding { get; set; }
        public object MasterReferenceClock { get; private set; }
        public bool ResynchronizationEnabled { get; private set; }
        public int Resynchronizations { get; private set; }

        /// <summary>The signals of each raster.</summary>
        public IReadOnlyDictionary<string, List<string>> Rasters => rasters;

        public void AddMember(string memberId, string deviceName) => Members[memberId] = deviceName;

        public void CreateDaqAccess()
        {
        }

        public bool ContainsRaster(string rasterName) => rasterName != null && rasters.ContainsKey(rasterName);

        public int AddMeasurementRaster(string memberId, object rate, out string rasterName)
        {
            rasterName = (rate as torneTec.Common.BasicVarDesc.IVDRasterInfo)?.Name ?? "MPRaster" + (++rasterCount);
            if (!rasters.ContainsKey(rasterName))
            {
                rasters[rasterName] = new List<string>();
            }
            return 0;
        }

        public int AddMeasurementRasterXAxis(string memberId, object callback, string rasterName, out string signalName)
        {
            return AddMeasurementSignal(memberId, null, callback, rasterName, "XAxis", out signalName);
        }

        public int AddMeasurementSignal(string memberId, object variable, object callback, string rasterName, string key, out string signalName)
        {
            signalName = memberId + "." + key;
            if (!rasters.TryGetValue(rasterName, out List<string> signals))
            {
                return Failed;
            }
            signals.Add(signalName);
            return 0;
        }

        public int RemoveMeasurementRaster(string memberId, string rasterName) => rasters.Remove(rasterName) ? 0 : Failed;

        public int RemoveMeasurementSignal(string memberId, string rasterName, string signalName)
        {
            return rasters.TryGetValue(rasterName, out List<string> signals) && signals.Remove(signalName) ? 0 : Failed;
        }

        public int AddRasterConfiguration(string memberId, string rasterName, object rasterConfiguration)
        {
            RasterConfigurations[rasterName] = rasterConfiguration;
            return 0;
        }

        public int RemoveRasterConfiguration(string memberId, string rasterName) => RasterConfigurations.Remove(rasterName) ? 0 : Failed;

        public void PreStartMeasurement(int startState)
        {
        }

        public int StartMeasurement(string rasterName)
        {
            dataLost = false;
            State = DAQMeasurementState.daqRunning;
            return 0;
        }

        public int StopMeasurement(out int status)
        {
            status = dataLost ? (int)DaqStateValues.STATE_DATA_LOST : 0;
            State = DAQMeasurementState.daqIdle;
            return 0;
        }

        public void StopMeasurementDisconnected(out int status)
        {
            StopMeasurement(out status);
        }

        public int RestartMeasurement() => StartMeasurement(null);

        public int FetchData() => 0;

        public int Resynchronize()
        {
            Resynchronizations++;
            return 0;
        }

        public void StartSynchronize(long startTime)
        {
        }

        public void EnableDeviceResynchronization(bool enable) => ResynchronizationEnabled = enable;

        public void StartCalibration() => Calibrating = true;

        public void StopCalibration() => Calibrating = false;

        public DAQMeasurementState getMeasurementState() => State;

        /// <summary>Lets the stand-in report lost data at a time stamp, as a full buffer would: the overflow is pending until reset.</summary>
        public void ReportDataLoss(double timestamp)
        {
            dataLoss.Add(timestamp);
            overflowPending = dataLost = true;
        }

        public bool isBufferOverflowPending() => overflowPending;

        public void resetBufferOverflowPending() => overflowPending = false;

        /// <summary>The time stamps of the data lost since the last call.</summary>
        public ICollection<double> getDataLossTimestamps()
        {
            List<double> timestamps = dataLoss.ToList();
            dataLoss.Clear();
            return timestamps;
        }

        public int getReferenceClock(ref object referenceClock)
        {
            referenceClock = this;
            return 0;
        }

        public void enableMasterReferenceClock(object masterReferenceClock) => MasterReferenceClock = masterReferenceClock;

        public void disableMasterReferenceClock() => MasterReferenceClock = null;

        public int ReconnectPlugged() => 0;

        public int ReconnectUnplugged() => 0;

        public int ResumeCalibration(object calibrationBehaviour) => 0;

        public int ResumeMeasurement() => 0;

        public void Dispose() => Disposed = true;
    }
}
