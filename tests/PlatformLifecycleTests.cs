using System.Linq;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformManagement.Host;
using Xunit;

// The host's services are one registry per process, so the tests that start a host run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlatformAdapterObjects.Tests
{
    // J1: the host creates a platform and shows its tree.
    public class PlatformLifecycleTests
    {
        [Fact]
        public void Create_BuildsTheTreeWhoseMenusFollowTheAssignment()
        {
            StandInHost host = StandInHost.Start();
            ExamplePlatform platform = host.AddPlatform(new ExamplePlatform(), "Platform");

            Assert.True(platform.Create(host.FeatureManager, null));
            Assert.Contains("unassigned", platform.Root.NodeDisplayText);
            Assert.Empty(platform.Root.ContextMenu.MenuItems);

            platform.SetAssignedPlatform(host.AddHardwarePlatform("ds1401_1", PfmPlatformType.DS1401));
            Assert.Contains("assigned to 'ds1401_1'", platform.Root.NodeDisplayText);
            // The board's menu without its Properties item, then the platform's own menu from the resource.
            Assert.Equal(new[] { 20, 22, 31, 37, 10 }, platform.Root.ContextMenu.MenuItems.Select(item => item.CommandID));
        }
    }
}
