/*
 * Tests the data logger lifecycle: a logger template is configured, prepared with a template file,
 * finalized into the application container and on the device, then found by its id, downloaded,
 * started, stopped and deactivated. Each test gets its own temp folder holding a minimal container
 * file "App.rta". The platform's ApplicationFile points there, and its one-part "App" description
 * gives it a single substitute, whose StandInDevice shows what reached the device.
 * ConfigureAndPrepare must run before FinalizeDataLoggerActivation. Dispose deletes the folder
 * with everything in it.
 */
using System;
using System.IO;
using System.Linq;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.MeasurementConfiguration;
using torneTec.ControlDesk.DataLogging;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformManagement.Host;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // A logger template becomes a JSON configuration in the application container, is activated on the
    // platform, found again by its id, downloaded and removed.
    public class DataLoggingTests : IDisposable
    {
        private readonly StandInHost host = StandInHost.Start();
        private readonly ExamplePlatform platform;
        /// <summary>
        /// A random name gives each test instance its own folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string container;

        public DataLoggingTests()
        {
            Directory.CreateDirectory(folder);
            container = Path.Combine(folder, "App.rta");
            // A minimal XML root; one test deletes the file to make finalizing fail.
            File.WriteAllText(container, "<RtaContainer />");
            platform = host.AddPlatform(new ExamplePlatform { ApplicationFile = container }, "Platform");
            platform.Create(host.FeatureManager, null);
            host.PutVariableDescription(platform, host.VariablesManagement.CreateVariableDescription("App", "DS1401", new[] { "App" }, new[] { ("fast", 0.001) }));
        }

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// Valid only for the single-part description; multi-part platforms go through Substitutes.
        /// </summary>
        private StandInDevice Device => (StandInDevice)platform.SubstituteSingle.ComDevice;

        /// <summary>A logger of one signal, "speed", in each of these rasters.</summary>
        private static DataLogger Logger(params string[] rasters)
        {
            SignalOrigin speed = new SignalOrigin { DisplayName = "speed", VarDescVariable = new VDVariableClass { Name = "speed" } };
            // Each raster gets a 0.01 sampling period whatever its name.
            rasters.ToList().ForEach(raster => speed.AddSignal(new Raster { Name = raster, SamplingPeriod = 0.01 }));
            DataLogger logger = new DataLogger();
            logger.OriginList.Add(speed);
            return logger;
        }

        /// <summary>A logger of one signal in a raster with a start trigger, configured and prepared with a template file, as the host does.</summary>
        private void ConfigureAndPrepare()
        {
            // The logger has one raster, so index 0 is it; its start trigger is enabled.
            platform.ConfigureDataLogger(Logger("10ms")).DataLoggerRasterConfigurations[0].StartTrigger.Enabled = true;
            string template = Path.Combine(folder, "run.MF4");
            File.WriteAllText(template, "template");
            Assert.True(platform.PrepareToActivateDataLogger(template));
        }

        [Fact]
        public void Logger_FinalizedIntoTheContainer_IsFoundByItsId_RunsAndIsDeactivated()
        {
            ConfigureAndPrepare();

            Assert.True(platform.FinalizeDataLoggerActivation("cfg-1"));

            Assert.Equal((true, "cfg-1"), platform.GetConfigurationIDinRTA());
            Assert.Equal((true, "cfg-1"), platform.GetConfigurationIDonPlatform());
            Assert.Equal(Path.Combine(folder, "run.DLC.JSON"), Device.LoggerHexFile);
            // After finalizing, the folder holds the container and no other file.
            Assert.Equal(new[] { container }, Directory.GetFiles(folder));
            // The && short-circuits, so LoggersRunning is checked only if starting returned true.
            Assert.True(platform.StartAllDataLoggers() && Device.LoggersRunning);
            Assert.True(platform.StopAllDataLoggers());
            Assert.True(platform.DeactivateDataLogger());
            // Deactivating in both places clears the id: false with an empty string.
            Assert.Equal((false, string.Empty), platform.GetConfigurationIDinRTA());
            Assert.Equal((false, string.Empty), platform.GetConfigurationIDonPlatform());
        }

        [Fact]
        public void DataLogging_OfAMultiProcessorSystem_IsSupportedOnlyAsFarAsEachMemberSupportsIt()
        {
            ExamplePlatform mp = host.AddPlatform(new ExamplePlatform(), "Mp");
            mp.Create(host.FeatureManager, null);
            host.PutVariableDescription(mp, host.VariablesManagement.CreateVariableDescription("Mp", "DS1401", new[] { "master", "slave" }, new[] { ("fast", 0.001) }));
            ((StandInDevice)mp.Substitutes.First().ComDevice).DataLoggingSupport = (true, false, false);

            // The call still returns true, and the three outs equal the first member's tuple.
            Assert.Equal((true, true, false, false), (mp.CheckIfDataLoggingIsSupported(out bool type, out bool ready, out bool supports), type, ready, supports));
        }

        [Fact]
        public void HardwareTriggers_OfAMultiProcessorSystem_AreMasterOnlyForRastersThatAMemberTriggersRemotely()
        {
            ExamplePlatform mp = host.AddPlatform(new ExamplePlatform(), "Mp");
            mp.Create(host.FeatureManager, null);
            host.PutVariableDescription(mp, host.VariablesManagement.CreateVariableDescription("Mp", "DS1401", new[] { "master", "slave", "remote" }, new[] { ("fast", 0.001) }));
            // Element 1 is the slave with rasters 10ms and 20ms; element 2 is the remote member
            // with 10ms only.
            IDataLoggerTemplateConfiguration[] templates = { mp.Substitutes.ElementAt(1).ConfigureDataLogger(Logger("10ms", "20ms")), mp.Substitutes.ElementAt(2).ConfigureDataLogger(Logger("10ms")) };
            // The chained assignment sets the start and stop hardware triggers together on both of
            // the slave's rasters.
            templates[0].DataLoggerRasterConfigurations.ToList().ForEach(r => r.StartTrigger.HardwareTrigger = r.StopTrigger.HardwareTrigger = true);
            // The remote member triggers its 10ms raster remotely, at start and stop.
            templates[1].DataLoggerRasterConfigurations[0].StartTrigger.RemoteTrigger = templates[1].DataLoggerRasterConfigurations[0].StopTrigger.RemoteTrigger = true;

            mp.PrepareHardwareLoggerTriggers();

            // The master has no template; the remote member triggers only the 10ms raster.
            Assert.Equal(new[] { true, true, false, false }, templates[0].DataLoggerRasterConfigurations.SelectMany(r => new[] { r.StartTrigger.MasterTrigger, r.StopTrigger.MasterTrigger }));
        }

        [Fact]
        public void Configuration_FinalizedOffThePlatform_IsFoundByTheServiceIdForDownload()
        {
            ConfigureAndPrepare();
            // Finalized into the container only, so the device has no id yet.
            Assert.True(platform.FinalizeDataLoggerActivation("cfg-2", onPlatform: false));
            Assert.Null(Device.LoggerConfigurationID);

            // Downloading by id puts the container's configuration on the device.
            Assert.True(platform.DownloadDataLoggerConfigurationFromRta("cfg-2"));

            Assert.Equal("cfg-2", Device.LoggerConfigurationID);
        }

        [Fact]
        public void Deactivating_InTheContainerOnly_SavesTheContainerWithoutTheConfiguration()
        {
            ConfigureAndPrepare();
            platform.FinalizeDataLoggerActivation("cfg-3", onPlatform: false);
            Assert.Equal((true, "cfg-3"), platform.GetConfigurationIDinRTA());

            // Deactivates in the container while leaving the platform untouched.
            Assert.True(platform.DeactivateDataLogger(inRTA: true, onPlatform: false));

            Assert.Equal((false, string.Empty), platform.GetConfigurationIDinRTA());
        }

        [Fact]
        public void Finalizing_WithoutTheContainerFile_FailsWithTheLibrarysError()
        {
            ConfigureAndPrepare();
            File.Delete(container);

            // The ArgumentException's message names the missing container path.
            Assert.Contains(container, Assert.Throws<ArgumentException>(() => platform.FinalizeDataLoggerActivation("cfg-4")).Message);
        }
    }
}
