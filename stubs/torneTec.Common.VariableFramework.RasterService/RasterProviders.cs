// Stand-in for the host's raster service providers (torneTec.Common.VariableFramework.RasterService.*): each provider
// offers the rasters of one kind for a variable description container.
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.MessageHandler;
using torneTec.Common.VariableFramework.RasterService.Interfaces.Provider;
using torneTec.Common.VariableFramework.VariableDescriptionModel;

namespace torneTec.Common.VariableFramework.RasterService.Interfaces.Provider
{
    /// <summary>A raster a provider offers: its name and sampling period in seconds (0 for event rasters).</summary>
    public class ServiceRaster
    {
        public ServiceRaster(string name, double samplingPeriod)
        {
            Name = name;
            SamplingPeriod = samplingPeriod;
        }

        public string Name { get; }
        public double SamplingPeriod { get; }
    }

    public interface IRasterProvider
    {
        IEnumerable<ServiceRaster> Rasters { get; }
    }
}

namespace torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer
{
    /// <summary>Adds and removes rasters of a raster service at run time.</summary>
    public interface IAddRemoveRaster
    {
        void AddRaster(string name, double samplingPeriod);
        bool RemoveRaster(string name);
    }
}

namespace torneTec.Common.VariableFramework.RasterService.Provider.TRC
{
    /// <summary>The task rasters of the description parts, for a platform that supports measurement.</summary>
    public class TRCRasterProvider : IRasterProvider
    {
        private readonly IVariableDescriptionContainer container;

        public TRCRasterProvider(IVariableDescriptionContainer container, TriggerCapabilities capabilities, IMessageHandler messageHandler)
        {
            this.container = container;
            Capabilities = capabilities;
        }

        public TriggerCapabilities Capabilities { get; }

        public IEnumerable<ServiceRaster> Rasters =>
            Capabilities == TriggerCapabilities.NoMeasurementSupport || container == null
                ? Enumerable.Empty<ServiceRaster>()
                : container.VariableDescriptions.Select(p => p.Legacy).OfType<IVDVariableDescription>()
                    .SelectMany(d => d.RasterInfos.Cast<IVDRasterInfo>())
                    .GroupBy(r => r.Name).Select(g => new ServiceRaster(g.Key, g.First().SamplingPeriod));
    }
}

namespace torneTec.Common.VariableFramework.RasterService.Provider.AdditionalRasterGroup
{
    using torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer;

    /// <summary>Rasters added at run time beside the task rasters.</summary>
    public class AdditionalRasterProvider : IRasterProvider, IAddRemoveRaster
    {
        private readonly List<ServiceRaster> rasters = new List<ServiceRaster>();

        public AdditionalRasterProvider(IRasterProvider baseProvider)
        {
        }

        public IEnumerable<ServiceRaster> Rasters => rasters;

        public void AddRaster(string name, double samplingPeriod) => rasters.Add(new ServiceRaster(name, samplingPeriod));

        public bool RemoveRaster(string name) => rasters.RemoveAll(r => r.Name == name) > 0;
    }
}

namespace torneTec.Common.VariableFramework.RasterService.Provider.OnChange
{
    /// <summary>The raster that samples a variable whenever it changes.</summary>
    public class OnChangeRasterProvider : IRasterProvider
    {
        public OnChangeRasterProvider(IVariableDescriptionContainer container)
        {
        }

        public IEnumerable<ServiceRaster> Rasters { get; } = new[] { new ServiceRaster("OnChange", 0) };
    }
}

namespace torneTec.Common.VariableFramework.RasterService.Provider.HardwarePolling
{
    public static class HardwarePollingRasterProviderFactory
    {
        /// <summary>The raster that polls the hardware at the host's default period.</summary>
        public static IRasterProvider CreateDefaultProvider(IVariableDescriptionContainer container) => new PollingProvider();

        private sealed class PollingProvider : IRasterProvider
        {
            public IEnumerable<ServiceRaster> Rasters { get; } = new[] { new ServiceRaster("HardwarePolling", 0.1) };
        }
    }
}
