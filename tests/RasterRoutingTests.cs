/*
 * Sets up a platform whose description has members "master" and "slave" and rasters "fast" and
 * "ptr", with "ptr" turned into a port-task-rate raster in every part. One test checks that the
 * raster service offers the description's rasters plus two more. It also checks that signals on
 * the port-task raster go to the members' shared DAQ system, while signals on other rasters stay
 * on the member's own device. A second test checks that a single-member platform passes raster
 * configurations to its device through the experiment facade.
 */
using System.Linq;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.DAQServices;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Host;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // The raster service of a description, and the routing of the members' rasters to the DAQ system or their devices.
    public class RasterRoutingTests
    {
        private readonly StandInHost host = StandInHost.Start();
        private readonly ExamplePlatform platform;

        public RasterRoutingTests()
        {
            platform = host.AddPlatform(new ExamplePlatform(), "Platform");
            platform.Create(host.FeatureManager, null);
            var description = host.VariablesManagement.CreateVariableDescription("Mp", "DS1401", new[] { "master", "slave" }, new[] { ("fast", 0.001), ("ptr", 0.01) });
            // The type of "ptr" is changed in each part's legacy description before the
            // description is put, so the platform sees it as a port-task raster from the start.
            foreach (VariableDescriptionClass part in description.Container.VariableDescriptions.Select(p => p.Legacy))
            {
                part.RasterInfos.Item("ptr").RasterType = VDRasterTypeConstants.dsVDDEFAULTPORTTASKRATE;
            }
            host.PutVariableDescription(platform, description);
        }

        [Fact]
        public void RasterService_OffersTheTaskRastersAndPortTaskRastersOfAMultiProcessorSystemGoToTheDaqSystem()
        {
            // The raster service is created inside a Reload sequence, whose context is where the
            // service is read from afterwards.
            var context = host.Tool.BeginSequence(torneTec.ControlDeskSequenceController.Enums.SequenceTypes.Reload);
            platform.CreateRasterService((IVDVariableDescription)platform.LegacyVariableDescription, context);
            // The order is the description's rasters first, "fast" then "ptr", followed by
            // "OnChange" and "HardwarePolling".
            Assert.Equal(new[] { "fast", "ptr", "OnChange", "HardwarePolling" }, context.RasterService.Rasters.Select(r => r.Name));

            PlatformBaseSubstitute master = platform.Substitutes.First();
            DSCDaqMpSystem daq = (DSCDaqMpSystem)platform.MembersDaqSystem;
            // Each member is in the DAQ system under its own identifier.
            Assert.Equal(2, daq.Members.Count);
            StandInDevice device = (StandInDevice)master.ComDevice;
            // The out values are the handles returned for each raster; signals are added to them,
            // and the "ptr" raster is later removed by its handle.
            master.AddMeasurementRaster(master.LegacyVariableDescription.RasterInfos.Item("fast"), out string fast);
            master.AddMeasurementRaster(master.LegacyVariableDescription.RasterInfos.Item("ptr"), out string ptr);
            master.AddMeasurementSignal(null, null, ptr, "x", out string signal);
            master.AddMeasurementSignal(null, null, fast, "y", out _);
            // Only "ptr" reaches the DAQ system, keyed by raster name and listing the signal
            // handle it returned. The "fast" signal stays on the master's device under its given
            // name "y".
            Assert.Equal(new[] { "ptr" }, daq.Rasters.Keys);
            Assert.Equal(new[] { signal }, daq.Rasters["ptr"]);
            Assert.Equal(new[] { "y" }, device.Rasters["fast"]);
            // Removing the port-task raster by its handle leaves the DAQ system with no rasters at
            // all.
            master.RemoveMeasurementRaster(ptr);
            Assert.Empty(daq.Rasters);

            platform.RemoveRasterService((IVDVariableDescription)platform.LegacyVariableDescription);
            // Removing the service must leave a RasterServiceRemovedEvent as the last event the
            // host received.
            Assert.IsType<torneTec.LegacyRasterService.Events.RasterServiceRemovedEvent>(host.Events.Sent.Last());
        }

        [Fact]
        public void OnASingleSystem_TheExperimentFacadeHandsARasterConfigurationToTheDevice()
        {
            ExamplePlatform single = host.AddPlatform(new ExamplePlatform(), "Single");
            single.Create(host.FeatureManager, null);
            host.PutVariableDescription(single, host.VariablesManagement.CreateVariableDescription("Sp", "DS1401", new[] { "Sp" }, new[] { ("fast", 0.001) }));
            StandInDevice device = (StandInDevice)single.Substitutes.Single().ComDevice;
            object configuration = new object();

            // Both calls return 0. Between them the device holds the very same object under the
            // raster name, and afterwards it holds none.
            Assert.Equal(0, single.ExperimentFacade.AddRasterConfiguration("fast", configuration));
            Assert.Same(configuration, device.RasterConfigurations["fast"]);
            Assert.Equal(0, single.ExperimentFacade.RemoveRasterConfiguration("fast"));
            Assert.Empty(device.RasterConfigurations);
        }
    }
}
