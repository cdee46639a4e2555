using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.MessageHandler;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformManagement.Host;
using torneTec.PlatformManagement.PlatformObjects;

namespace PlatformAdapterObjects.Tests
{
    /// <summary>The platform that the calibration, measurement, progress and reconnect tests share: created and assigned as the host does.</summary>
    public abstract class AssignedPlatformTestBase
    {
        protected readonly StandInHost host = StandInHost.Start(Path.GetTempPath());
        protected readonly ExamplePlatform platform;
        protected readonly HardwarePlatform hardware;

        protected AssignedPlatformTestBase()
        {
            platform = host.AddPlatform(new ExamplePlatform(), "Platform");
            platform.Create(host.FeatureManager, null);
            hardware = host.AddHardwarePlatform("ds1401_1", PfmPlatformType.DS1401);
            platform.SetAssignedPlatform(hardware);
            MessageLog.Clear();
        }

        /// <summary>Gives the platform a description of these parts (one raster, "fast") and returns each processor's device.</summary>
        protected List<StandInDevice> Devices(params string[] parts)
        {
            host.PutVariableDescription(platform, host.VariablesManagement.CreateVariableDescription("App", "DS1401", parts, new[] { ("fast", 0.001) }));
            return platform.Substitutes.Select(s => (StandInDevice)s.ComDevice).ToList();
        }
    }
}
