// Stand-in for the host's measurement configuration model (torneTec.Common.MeasurementConfiguration): rasters and signals.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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

    /// <summary>The measurement configuration of a multi-processor platform: its rasters and member platforms.</summary>
    public interface IMPPlatformConfig : IPlatformConfig
    {
        void AddRaster(string name, double rate, RasterCapabilities selected, VDRasterTypeConstants rasterType, string[] supportingMembers);
        void AddSubPlatform(string memberName, string daqPlatformName);
        void Remove();
        void RemoveAllRasters();
        void RemoveAllSubPlatformRasters(string memberName);
        void RemoveSubPlatform(string memberName);
    }

    public interface IPlatformsConfig
    {
        IMPPlatformConfig AddMPPlatform(string name, RasterCapabilities capabilities);
        void ConfigurationStarting(string name);
        void ConfigurationFinished(string name);
    }

    /// <summary>The platforms of the measurement configuration, by name.</summary>
    public interface IPlatforms : IEnumerable<IPlatformConfig>
    {
        IPlatformConfig Item(string name);
    }

    public class MeasurementRaster
    {
        public string Name { get; set; }
        public double Rate { get; set; }
        public RasterCapabilities Selected { get; set; }
        public VDRasterTypeConstants RasterType { get; set; }
        public string[] SupportingMembers { get; set; }
    }

    /// <summary>The measurement configuration of the experiment's platforms, kept in memory.</summary>
    public class PlatformsConfiguration : IPlatformsConfig, IPlatforms
    {
        private readonly List<IPlatformConfig> platforms = new List<IPlatformConfig>();

        public IList<IPlatformConfig> Platforms => platforms;

        /// <summary>The names of the platforms whose configuration is being changed.</summary>
        public ISet<string> Configuring { get; } = new HashSet<string>();

        public IMPPlatformConfig AddMPPlatform(string name, RasterCapabilities capabilities)
        {
            MPPlatformConfig platform = new MPPlatformConfig(this, name) { Capabilities = capabilities };
            platforms.Add(platform);
            return platform;
        }

        public void ConfigurationStarting(string name) => Configuring.Add(name);

        public void ConfigurationFinished(string name) => Configuring.Remove(name);

        public IPlatformConfig Item(string name) => platforms.FirstOrDefault(p => p.Name == name);

        public IEnumerator<IPlatformConfig> GetEnumerator() => platforms.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal void Remove(IPlatformConfig platform) => platforms.Remove(platform);
    }

    public class PlatformConfig : IPlatformConfig
    {
        public string Name { get; set; }

        public RasterCapabilities Capabilities { get; set; }

        public bool SetRasterCapabilities(RasterCapabilities capabilities)
        {
            Capabilities = capabilities;
            return true;
        }
    }

    public class MPPlatformConfig : PlatformConfig, IMPPlatformConfig
    {
        private readonly PlatformsConfiguration owner;

        public MPPlatformConfig(PlatformsConfiguration owner, string name)
        {
            this.owner = owner;
            Name = name;
        }

        public List<MeasurementRaster> Rasters { get; } = new List<MeasurementRaster>();

        /// <summary>Member platform name to the name of its part of the variable description.</summary>
        public Dictionary<string, string> SubPlatforms { get; } = new Dictionary<string, string>();

        public void AddRaster(string name, double rate, RasterCapabilities selected, VDRasterTypeConstants rasterType, string[] supportingMembers)
        {
            Rasters.Add(new MeasurementRaster { Name = name, Rate = rate, Selected = selected, RasterType = rasterType, SupportingMembers = supportingMembers });
        }

        public void AddSubPlatform(string memberName, string daqPlatformName) => SubPlatforms[memberName] = daqPlatformName;

        public void Remove() => owner.Remove(this);

        public void RemoveAllRasters() => Rasters.Clear();

        public void RemoveAllSubPlatformRasters(string memberName)
        {
            foreach (MeasurementRaster raster in Rasters)
            {
                raster.SupportingMembers = raster.SupportingMembers.Where(m => m != memberName).ToArray();
            }
            Rasters.RemoveAll(r => r.SupportingMembers.Length == 0);
        }

        public void RemoveSubPlatform(string memberName) => SubPlatforms.Remove(memberName);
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
