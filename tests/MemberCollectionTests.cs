/*
 * Describes a multi-processor platform with named parts and checks its members from two sides: the
 * host-facing IPlatformCollection from IMultiprocessorPlatform and the automation collection
 * platform.Platforms. Lookups go by index, experiment name and display name. Renaming goes through
 * the host's name server and can be blocked by an application-domain flag. Reloading the
 * description keeps each member tied to its part, and IOPlatforms reflects the assigned hardware.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.Common.BasicVarDesc;
using torneTec.ControlDeskSequenceController.Enums;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Host;
using torneTec.PlatformManagement.PlatformObjects;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // The members of a multi-processor platform, as the host's collection and as automation see them.
    public class MemberCollectionTests
    {
        private readonly StandInHost host = StandInHost.Start();
        private readonly ExamplePlatform platform;

        public MemberCollectionTests()
        {
            platform = host.AddPlatform(new ExamplePlatform(), "Platform");
            platform.Create(host.FeatureManager, null);
        }

        /// <summary>
        /// This is the host-side view of the members; platform.Platforms is the automation view
        /// that tests compare against it.
        /// </summary>
        private IPlatformCollection Members => ((IMultiprocessorPlatform)platform).Platforms;

        private void Put(params string[] parts)
        {
            // Each call replaces the platform's description with one named Mp that holds one
            // processor per part and no rasters.
            host.PutVariableDescription(platform, host.VariablesManagement.CreateVariableDescription("Mp", "DS1401", parts, new (string, double)[0]));
        }

        /// <summary>
        /// Takes a non-generic enumerator so that both member views and IOPlatforms can be
        /// compared. Members give their Name, and any other item gives its ToString.
        /// </summary>
        private static List<string> Names(IEnumerator enumerator)
        {
            List<string> names = new List<string>();
            while (enumerator.MoveNext())
            {
                names.Add(enumerator.Current is IPmSubstitutePlatform member ? member.Name : enumerator.Current.ToString());
            }
            return names;
        }

        [Fact]
        public void EachMember_IsFoundByIndexExperimentNameAndDisplayName_AndThroughAutomation()
        {
            Put("a", "b");
            // Indexes are zero-based, so index 1 is the second of the two members.
            IPlatformObject last = (IPlatformObject)Members.Item(1);

            Assert.Equal(2, Members.Count);
            Assert.Equal(2, platform.Root.Children.Count());
            Assert.Same(last, Members.Item(last.PoExperimentName));
            // The display name is upper-cased yet still found, so lookup by display name ignores
            // case.
            Assert.Same(last, Members.Item(last.PoDisplayName.ToUpperInvariant()));
            Assert.Same(last, platform.GetChild(last.PoExperimentName));
            Assert.Equal(2, platform.Platforms.Count);
            Assert.True(platform.Platforms.Contains(last.PoDisplayName));
            Assert.Equal(last.PoDisplayName, ((IPmSubstitutePlatform)platform.Platforms.Item(1)).Name);
            // Both views are expected to enumerate the same names in the same order.
            Assert.Equal(Names(Members.GetEnumerator()), Names(platform.Platforms.GetEnumerator()));
        }

        [Fact]
        public void AnUnknownMemberName_IsNotContained_AndAutomationRefusesIt()
        {
            Put("a", "b");

            // The host collection returns null for an unknown name, while automation throws with
            // the name in its message.
            Assert.Null(Members.Item("nope"));
            Assert.False(platform.Platforms.Contains("nope"));
            COMException error = Assert.Throws<COMException>(() => platform.Platforms.Item("nope"));
            Assert.Contains("nope", error.Message);
        }

        /// <summary>
        /// Both data rows are expected to pick the second member, once by index and once by its
        /// name in upper case.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData("PLATFORM_2")]
        public void Rename_GivesTheMemberTheNewNameThroughTheHost(object index)
        {
            Put("a", "b");
            IPlatformObject member = (IPlatformObject)Members.Item(1);

            platform.Platforms.Rename(index, "Rear");

            Assert.Equal("Rear", member.PoDisplayName);
            // The new name is registered with the host's name server, and a name containing a
            // slash is refused with InvalidOperationException.
            Assert.Contains("Rear", host.AddPlatformFeature.Server.UsedPlatformNames);
            Assert.Throws<InvalidOperationException>(() => platform.Platforms.Rename("Rear", "bad/name"));
        }

        [Fact]
        public void Rename_IsRefusedWhileTheApplicationLocksTheConfiguration_AlsoWithoutAMessage()
        {
            Put("a", "b");
            IPlatformObject member = (IPlatformObject)Members.Item(1);
            // Configuration is blocked while this application-domain slot holds false as its first
            // element. The second element is left null, so no message is given.
            const string ConfigurationAllowed = "torneTec.PlatformManagement.Automation.ConfigurationAllowed";

            AppDomain.CurrentDomain.SetData(ConfigurationAllowed, new object[] { false, null });
            try
            {
                Assert.Throws<InvalidOperationException>(() => platform.Platforms.Rename(1, "Rear"));
            }
            finally
            {
                // The slot belongs to the application domain, not to the test instance, so it is
                // cleared in finally to keep it from blocking later tests.
                AppDomain.CurrentDomain.SetData(ConfigurationAllowed, null);
            }
            Assert.NotEqual("Rear", member.PoDisplayName);
        }

        [Fact]
        public void AfterAReload_EachMembersAutomationReturnsThePartOfItsPreviousName()
        {
            Put("a", "b");
            // The description is cleared with the reload sequence and then put back with its parts
            // swapped. The first member is still expected to describe part a, even though b now
            // comes first.
            host.PutVariableDescription(platform, null, SequenceTypes.ReloadVariableDescription);
            Put("b", "a");
            IPmSubstitutePlatform first = (IPmSubstitutePlatform)platform.Platforms.Item(0);

            Assert.Equal("a", ((IVDVariableDescription)first.ActiveVariableDescription).Information.Name);
            // VariableDescriptions returns the same object as ActiveVariableDescription.
            Assert.Same(first.ActiveVariableDescription, first.VariableDescriptions);
        }

        [Fact]
        public void IOPlatforms_EnumeratesTheAssignedPlatformsIOPlatforms()
        {
            HardwarePlatform hardware = host.AddHardwarePlatform("hw", PfmPlatformType.DS1401);
            hardware.IOPlatforms.Items.Add(new IOPlatform("DS2655", "FPGA"));
            hardware.IOPlatforms.Items.Add(new IOPlatform("DS4302", "CAN"));
            // While unassigned, reading IOPlatforms throws a COMException.
            Assert.Throws<COMException>(() => platform.IOPlatforms);

            platform.SetAssignedPlatform(hardware);

            Assert.Equal(2, platform.IOPlatforms.Count);
            // Each I/O platform is listed as its first constructor argument followed by its second
            // in parentheses, in the order they were added.
            Assert.Equal(new[] { "DS2655 (FPGA)", "DS4302 (CAN)" }, Names(platform.IOPlatforms.GetEnumerator()));
        }
    }
}
