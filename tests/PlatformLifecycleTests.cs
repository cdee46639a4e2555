/*
 * Follows a platform through its life in the host. The tests cover creation, including the root
 * node's text and menus before and after assignment; removal, which hands the hardware on to the
 * next platform; and project closing, which sends commands to a single-processor device. Each test
 * starts its own host.
 */
using System.Linq;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformManagement.Host;
using torneTec.PlatformManagement.PlatformObjects;
using Xunit;

// The host's services are one registry per process, so the tests that start a host run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlatformAdapterObjects.Tests
{
    // The host creates a platform, shows its tree, closes its project and frees its hardware when it is removed.
    public class PlatformLifecycleTests
    {
        [Fact]
        public void Create_BuildsTheTreeWhoseMenusFollowTheAssignment()
        {
            StandInHost host = StandInHost.Start();
            ExamplePlatform platform = host.AddPlatform(new ExamplePlatform(), "Platform");

            Assert.True(platform.Create(host.FeatureManager, null));
            Assert.Contains("unassigned", platform.Root.NodeDisplayText);
            // While unassigned, the root menu is empty; after assignment it is built from the
            // board's menu.
            Assert.Empty(platform.Root.ContextMenu.MenuItems);

            platform.SetAssignedPlatform(host.AddHardwarePlatform("ds1401_1", PfmPlatformType.DS1401));
            Assert.Contains("assigned to 'ds1401_1'", platform.Root.NodeDisplayText);
            // The board's menu without its Properties item, then the platform's own menu from the resource.
            Assert.Equal(new[] { 20, 22, 31, 37, 10 }, platform.Root.ContextMenu.MenuItems.Select(item => item.CommandID));
        }

        [Fact]
        public void RemovingAnAssignedPlatform_FreesItsHardwareForTheNextPlatformAndDetachesItsDeviceAndMember()
        {
            StandInHost host = StandInHost.Start();
            HardwarePlatform hardware = host.AddHardwarePlatform("hw1", PfmPlatformType.DS1401, "4711", "10.0.0.7");
            ExamplePlatform first = host.AddPlatform(new ExamplePlatform(), "RigC");
            first.Create(host.FeatureManager, null);
            first.SetAssignedPlatform(hardware);
            host.PutVariableDescription(first, host.VariablesManagement.CreateVariableDescription("App", "DS1401", new[] { "App" }, new (string, double)[0]));
            // The device is kept so that its log can be checked after its platform is gone.
            StandInDevice removedDevice = (StandInDevice)first.SubstituteSingle.ComDevice;

            // Removing the assigned platform releases the hardware, and the next platform's
            // Connect takes it, as the first two assertions expect.
            host.RemovePlatform(first);
            ExamplePlatform next = host.AddPlatform(new ExamplePlatform(), "RigD");
            next.Create(host.FeatureManager, null);
            next.Connect();
            // Closing the experiment must send no ExecuteCommand to the removed platform's device,
            // which shows the device was detached on removal.
            host.Experiment.CloseExperiment();

            Assert.Same(hardware, next.AssignedPlatformInternal);
            Assert.Same(next, hardware.AssociatedExtension);
            Assert.DoesNotContain(removedDevice.Log, entry => entry.StartsWith("ExecuteCommand"));
            // The removed platform also drops its single-processor member.
            Assert.Null(first.SubstituteSingle);
        }

        [Fact]
        public void ClosingTheProject_SendsASingleSystemsDeviceItsClosingAndClosedCommands()
        {
            StandInHost host = StandInHost.Start();
            ExamplePlatform platform = host.AddPlatform(new ExamplePlatform(), "Platform");
            platform.Create(host.FeatureManager, null);
            host.PutVariableDescription(platform, host.VariablesManagement.CreateVariableDescription("App", "DS1401", new[] { "App" }, new (string, double)[0]));
            StandInDevice device = (StandInDevice)platform.SubstituteSingle.ComDevice;

            // Closing the project sends the device exactly two ExecuteCommand entries, in this
            // order.
            host.Experiment.CloseProject();

            Assert.Equal(new[] { "ExecuteCommand 518", "ExecuteCommand 519" }, device.Log.Where(entry => entry.StartsWith("ExecuteCommand")));
        }
    }
}
