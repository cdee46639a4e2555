// Stand-in for the host's measurement configuration model (torneTec.Common.MeasurementConfiguration): rasters and signals.
using System.Collections.Generic;
using torneTec.Common.BasicVarDesc;

namespace torneTec.Common.MeasurementConfiguration
{
    public interface IRaster
    {
        string Name { get; }
        double SamplingPeriod { get; }
        double MinimumSamplingPeriod { get; }
    }

    public interface ITriggeredRaster : IRaster
    {
        bool AutoRepeatEnabled { get; }
    }

    /// <summary>A measured variable: the source of one or more signals.</summary>
    public interface ISignalOrigin
    {
        string DisplayName { get; }
        object VarDescVariable { get; }
        bool Active { get; }
        IEnumerable<ISignal> Signals { get; }
    }

    /// <summary>A variable measured in one raster.</summary>
    public interface ISignal
    {
        IRaster Raster { get; }
        ISignalOrigin Origin { get; }
    }
}

namespace torneTec.Common.MeasurementConfiguration
{
    /// <summary>The measurement configuration of one platform of the experiment.</summary>
    public interface IPlatformConfig
    {
        string Name { get; }
        bool SetRasterCapabilities(RasterCapabilities capabilities);
    }

    /// <summary>The measurement configuration of a multi-processor platform.</summary>
    public interface IMPPlatformConfig : IPlatformConfig
    {
        bool SetRasterCapabilities(RasterCapabilities capabilities);
        void AddRaster(string arg0, double arg1, object selected, VDRasterTypeConstants arg3, string[] arg4);
        void AddSubPlatform(string arg0, string daqPlatformName);
        void Remove();
        void RemoveAllRasters();
        void RemoveAllSubPlatformRasters(string arg0);
        void RemoveSubPlatform(string arg0);
    }

    public interface IPlatformsConfig
    {
        void AddMPPlatform(string PoExperimentName, RasterCapabilities RasterCapabilities);
        void ConfigurationFinished(string PoExperimentName);
        void ConfigurationStarting(string PoExperimentName);
    }

    /// <summary>The platforms of the measurement configuration, by name.</summary>
    public interface IPlatforms : IEnumerable<IPlatformConfig>
    {
        IPlatformConfig Item(string name);
    }
}

namespace torneTec.Common.MeasurementConfiguration
{
    public class Raster : ITriggeredRaster
    {
        public string Name { get; set; }
        public double SamplingPeriod { get; set; }
        public double MinimumSamplingPeriod { get; set; }
        public bool AutoRepeatEnabled { get; set; }
    }

    public class SignalOrigin : ISignalOrigin
    {
        public string DisplayName { get; set; }
        public object VarDescVariable { get; set; }
        public bool Active { get; set; } = true;
        public List<Signal> SignalList { get; } = new List<Signal>();
        public IEnumerable<ISignal> Signals => SignalList;

        /// <summary>Measures this variable in a raster as well.</summary>
        public Signal AddSignal(IRaster raster)
        {
            Signal signal = new Signal(this, raster);
            SignalList.Add(signal);
            return signal;
        }
    }

    public class Signal : ISignal
    {
        public Signal(ISignalOrigin origin, IRaster raster)
        {
            Origin = origin;
            Raster = raster;
        }

        public IRaster Raster { get; }
        public ISignalOrigin Origin { get; }
    }
}
