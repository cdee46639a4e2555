/*
 * Checks how Program.GridProperties builds the property grid of an ExamplePlatform once a hardware
 * system is assigned. The assigned system's processor facade properties appear on the platform's
 * grid and are read and written through the facade. A member's grid drops the
 * AssignedPlatformXGrid entry that its plain TypeDescriptor properties still carry. Each test
 * starts from a platform with a two-part description and an unassigned hardware system holding one
 * "MpSystem" node, and makes the assignment itself.
 */
using System;
using System.ComponentModel;
using System.Linq;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformManagement.Host;
using torneTec.PlatformManagement.PlatformObjects;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // The property grid shows the assigned platform's grid object in the platform's place.
    public class PropertyGridTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own host,
        /// platform and hardware system.
        /// </summary>
        private readonly StandInHost host = StandInHost.Start();
        private readonly ExamplePlatform platform;
        private readonly HardwarePlatform system;

        public PropertyGridTests()
        {
            platform = host.AddPlatform(new ExamplePlatform(), "Platform");
            platform.Create(host.FeatureManager, null);
            host.PutVariableDescription(platform, host.VariablesManagement.CreateVariableDescription("Mp", "DS1401", new[] { "a", "b" }, new (string, double)[0]));
            system = host.AddHardwarePlatform("mp", PfmPlatformType.DS1401);
            system.AddNode("MpSystem");
        }

        /// <summary>
        /// Single throws unless exactly one node has HardwareType "MpSystem", and the cast fails if
        /// the processor facade is of another type.
        /// </summary>
        private HardwareNodeFacade SystemFacade =>
            (HardwareNodeFacade)system.FindNodes(n => n.HardwareType == "MpSystem").Single().GetPropertyFacade(PropertyFacadeType.Processor);

        [Fact]
        public void ThePlatformsGrid_LiftsTheAssignedSystemsProperties_AndAMembersGridDropsTheEntry()
        {
            // Without an assignment there is no HardwareType entry, so the entry read after the
            // assignment can only come from the assigned system.
            Assert.Null(Program.GridProperties(platform).Find("HardwareType", false));

            platform.SetAssignedPlatform(system);
            PropertyDescriptorCollection grid = Program.GridProperties(platform);

            Assert.Equal("MpSystem", grid.Find("HardwareType", false).GetValue(platform));
            // The platform's grid shows neither PlatformType nor the AssignedPlatformXGrid entry
            // itself.
            Assert.Null(grid.Find("PlatformType", false));
            Assert.Null(grid.Find("AssignedPlatformXGrid", false));
            object member = platform.Substitutes.First();
            // The raw TypeDescriptor view of a member still lists AssignedPlatformXGrid; only
            // GridProperties removes it.
            Assert.NotNull(TypeDescriptor.GetProperties(member).Find("AssignedPlatformXGrid", false));
            Assert.Null(Program.GridProperties(member).Find("AssignedPlatformXGrid", false));
        }

        [Fact]
        public void SettingALiftedProperty_WritesTheObjectItIsReadFrom()
        {
            platform.SetAssignedPlatform(system);

            // The descriptor is found on the platform's grid, but the write must land on the
            // facade, and reading through the grid must return the facade's new value.
            Program.GridProperties(platform).Find("ClockSynchronization", false).SetValue(platform, true);

            Assert.True(SystemFacade.ClockSynchronization);
            Assert.Equal(true, Program.GridProperties(platform).Find("ClockSynchronization", false).GetValue(platform));
        }

        [Fact]
        public void AMembersGrid_LiftsTheAssignedBoardsProperties_WritesWhereItReads_AndFreesABoundOne()
        {
            platform.SetAssignedPlatform(system);
            object member = platform.Substitutes.First();

            Program.GridProperties(member).Find("ClockSynchronization", false).SetValue(member, true);
            PropertyDescriptor timeServer = Program.GridProperties(member).Find("TimeServer", false);
            // TimeServer is editable here because ClockSynchronization was set to true through the
            // member's grid just before.
            Assert.False(timeServer.IsReadOnly);
            timeServer.SetValue(member, "ntp1");

            Assert.Equal("ntp1", timeServer.GetValue(member));
        }

        /// <summary>
        /// The rows trace the binding: synchronization false makes TimeServer read-only, and true
        /// makes it editable.
        /// </summary>
        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void ABoundProperty_IsEditableOnlyWhileItsBindingHoldsTheBoundValue(bool synchronized, bool readOnly)
        {
            platform.SetAssignedPlatform(system);
            SystemFacade.ClockSynchronization = synchronized;

            Assert.Equal(readOnly, Program.GridProperties(platform).Find("TimeServer", false).IsReadOnly);
        }
    }
}
