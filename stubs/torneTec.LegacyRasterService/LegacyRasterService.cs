// Stand-in for the host's raster service (torneTec.LegacyRasterService, torneTec.PlatformObjects.RasterServices):
// a raster service per variable description, made from the rasters of its providers; creation and removal are
// announced as application events.
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.VariableFramework.RasterService.Interfaces.Provider;
using torneTec.ControlDesk.VariablesManagementInterfaces;
using torneTec.LegacyRasterService.Interfaces;

namespace torneTec.LegacyRasterService.Interfaces
{
    /// <summary>The rasters offered for one variable description.</summary>
    public interface IRasterService
    {
        object VariableDescription { get; }
        IEnumerable<ServiceRaster> Rasters { get; }
    }

    public interface ILegacyRasterService
    {
        IRasterService GetRasterService(object variableDescription);
    }

    public interface ILegacyRasterServiceConfigurator
    {
        IRasterService CreateRasterService(object variableDescription, IEnumerable<IRasterProvider> providers);
        bool RemoveRasterService(object variableDescription);
    }
}

namespace torneTec.LegacyRasterService
{
    public class LegacyRasterService : ILegacyRasterService, ILegacyRasterServiceConfigurator
    {
        private readonly List<RasterService> services = new List<RasterService>();

        public LegacyRasterService(IVariablesManagement variablesManagement)
        {
        }

        public IRasterService GetRasterService(object variableDescription) => services.FirstOrDefault(s => ReferenceEquals(s.VariableDescription, variableDescription));

        public IRasterService CreateRasterService(object variableDescription, IEnumerable<IRasterProvider> providers)
        {
            RemoveRasterService(variableDescription);
            RasterService service = new RasterService(variableDescription, providers.ToList());
            services.Add(service);
            return service;
        }

        public bool RemoveRasterService(object variableDescription) => services.RemoveAll(s => ReferenceEquals(s.VariableDescription, variableDescription)) > 0;

        private sealed class RasterService : IRasterService
        {
            private readonly List<IRasterProvider> providers;

            public RasterService(object variableDescription, List<IRasterProvider> providers)
            {
                VariableDescription = variableDescription;
                this.providers = providers;
            }

            public object VariableDescription { get; }

            public IEnumerable<ServiceRaster> Rasters => providers.SelectMany(p => p.Rasters);
        }
    }
}

namespace torneTec.LegacyRasterService.Events
{
    public class RasterServiceCreatedEvent
    {
        public RasterServiceCreatedEvent(string platformName, IRasterService rasterService)
        {
            PlatformName = platformName;
            RasterService = rasterService;
        }

        public string PlatformName { get; }
        public IRasterService RasterService { get; }
    }

    public class RasterServiceRemovedEvent
    {
        public RasterServiceRemovedEvent(string platformName)
        {
            PlatformName = platformName;
        }

        public string PlatformName { get; }
    }
}

namespace torneTec.PlatformObjects.RasterServices
{
    /// <summary>Creates and removes the raster services of a platform.</summary>
    public class RasterServiceProvider
    {
        private readonly ILegacyRasterServiceConfigurator configurator;

        public RasterServiceProvider(ILegacyRasterServiceConfigurator configurator)
        {
            this.configurator = configurator;
        }

        public IRasterService CreateRasterService(object variableDescription, IEnumerable<IRasterProvider> providers) => configurator.CreateRasterService(variableDescription, providers);

        public bool RemoveRasterService(object variableDescription) => configurator.RemoveRasterService(variableDescription);
    }
}
