/*
 * Checks how a host hands variable descriptions to an example platform: a single-processor
 * description makes it a single system with one substitute, a multi-processor one gives one
 * substitute and one root child per processor, and a null description clears them. xUnit builds a
 * new instance per test, so each test starts from a freshly created host and platform.
 */
using System;
using System.Linq;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Host;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // The host hands variable descriptions of one or several processors to a platform.
    public class VariableDescriptionTests
    {
        /// <summary>
        /// Initialized before the constructor body, so the host exists when the platform is added
        /// to it.
        /// </summary>
        private readonly StandInHost host = StandInHost.Start();
        private readonly ExamplePlatform platform;

        public VariableDescriptionTests()
        {
            platform = host.AddPlatform(new ExamplePlatform(), "Platform");
            platform.Create(host.FeatureManager, null);
        }

        private bool Put(string name, params string[] parts)
        {
            // A null name sends a null description, which the tests use to clear whatever the
            // platform currently holds.
            return host.PutVariableDescription(platform, name == null ? null : host.VariablesManagement.CreateVariableDescription(name, "DS1401", parts, new[] { ("fast", 0.001) }));
        }

        [Fact]
        public void PutVariableDescription_GivesASingleSystemOneSubstituteAndEachProcessorAMember()
        {
            // A description built with other arguments than Put uses is expected to be refused.
            Assert.False(host.PutVariableDescription(platform, host.VariablesManagement.CreateVariableDescription("Other", "DS1006", new[] { "Other" }, new (string, double)[0])));

            Assert.True(Put("App", "App"));
            Assert.True(platform.IsSingleSystem);
            Assert.Equal("App", platform.SubstituteSingle.LegacyVariableDescription.Information.Name);

            // Clears the single-system description first; the return value is not checked.
            Put(null);
            Assert.True(Put("Mp", "master", "slave", "io"));
            Assert.True(platform.IsMultiSystem);
            Assert.Equal(new[] { "master", "slave", "io" }, platform.Substitutes.Select(m => m.LegacyVariableDescription.Information.Name));
            Assert.Equal(3, platform.Root.Children.Count());
            Assert.NotNull(platform.DaqSystem);

            Put(null);
            Assert.Null(platform.LegacyVariableDescription);
            Assert.All(platform.Substitutes, m => Assert.Null(m.LegacyVariableDescription));
        }

        [Fact]
        public void EachNewDescription_LeavesOneFacadeHandlerOnTheSingleSubstitute()
        {
            // Loads, clears and loads again, so handlers hooked for the first description could
            // still be attached.
            Put("App", "App");
            Put(null);
            Put("App2", "App2");
            int updates = 0;
            ((ExtensionNGExperimentFacade)platform.PoInternalInterfaces)._OnUpdated += parameter => ++updates;

            ((IDeviceDataSink)platform.SubstituteSingle).Update(1);

            // Exactly one count shows that only one handler is left after the reload.
            Assert.Equal(1, updates);
        }
    }
}
