/*
 * Tests load an ExamplePlatform into a StandInHost from a configuration that lists applications,
 * then check them through the IXa automation interfaces and an application node's context menu.
 * They also check that each change (add, activate, remove, reload, replace) throws a COMException
 * carrying the licence refusal and logs exactly one message. A further test checks that, with no
 * active application, the host's state notification still succeeds. LoadPlatform is the shared
 * setup, and each test removes the platform from the host at its end.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.Common.MessageHandler;
using torneTec.Common.Serialization;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Host;
using torneTec.ToolAutomation.ControlDeskNG;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // The applications of a platform, their automation wrappers and their context menu.
    public class ApplicationTests
    {
        /// <summary>A host with a platform loaded from a configuration that holds these applications, as the platform writes them.</summary>
        internal static ExamplePlatform LoadPlatform(out StandInHost host, ExamplePlatform platform, params string[] applications)
        {
            // A GUID in "N" format gives a new folder on every call, so repeated or parallel runs
            // do not share application or configuration files.
            string folder = Path.Combine(Path.GetTempPath(), "j10-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            host = StandInHost.Start(folder);
            host.AddPlatform(platform, "Platform");
            // The platform is registered with the host first, then created with the host's feature
            // manager and no configuration object.
            platform.Create(host.FeatureManager, null);

            foreach (string application in applications)
            {
                // Each application file is named after the application and holds its name as text,
                // in the same folder the configuration is saved to.
                File.WriteAllText(Path.Combine(folder, application), application);
            }
            string configuration = Path.Combine(folder, "configuration.xml");
            // The configuration is written by Program for this platform, saved, read back and
            // deserialized, so the platform's applications come from that file.
            Program.ApplicationsConfiguration(platform, applications).Save(configuration);
            Assert.True(Program.OpenPlatformSection(configuration, out DSSerializeExt read));
            Assert.True(platform.Deserialize(read));
            host.Navigator.Show(platform);
            return platform;
        }

        [Fact]
        public void LoadedApplications_AreListedThroughTheAutomationWrappers_WithTheirMenus()
        {
            ExamplePlatform platform = LoadPlatform(out StandInHost host, new ExamplePlatform(), "one.sdf", "two.sdf");
            IXaLoadableApplications applications = (IXaLoadableApplications)platform.LoadableApplications;

            Assert.Equal(2, applications.Count);
            IEnumerator enumerator = applications.GetEnumerator();
            Assert.True(enumerator.MoveNext());
            // Enumeration follows the order the names were passed to LoadPlatform.
            Assert.Equal("one.sdf", ((IXaLoadableApplication)enumerator.Current).Name);
            // An integer index is zero-based, so 1 gives the second application, whose
            // SourceFullName is its bare name.
            Assert.Equal("two.sdf", applications.Item(1).SourceFullName);
            // Name lookup ignores case: "TWO.SDF" finds "two.sdf".
            Assert.True(applications.Contains("TWO.SDF"));
            // Item also accepts a name as its index.
            Assert.False(applications.Item("one.sdf").Active);
            Assert.Null(platform.ActiveLoadableApplication);

            // An inactive application can be activated and removed, not reloaded or replaced.
            IExperimentNode node = platform.GetAllApplications().Cast<IExperimentNode>().First();
            Assert.Equal(new[] { 41084, 41085, 41095 }, node.ContextMenu.MenuItems.Where(item => item.Enabled).Select(item => item.CommandID));
            // The last menu item is invoked, and the host's grid must be brought to the front
            // exactly once.
            node.ContextMenu.MenuItems.Last().Invoke();
            Assert.Equal(1, host.XGrid.BringToFrontCount);
            host.RemovePlatform(platform);
        }

        [Theory]
        [InlineData("add")]
        [InlineData("activate")]
        [InlineData("remove")]
        [InlineData("reload")]
        [InlineData("replace")]
        public void ApplicationChanges_EndInTheLicenceRefusal(string change)
        {
            ExamplePlatform platform = LoadPlatform(out StandInHost host, new ExamplePlatform(), "one.sdf", "two.sdf");
            IXaLoadableApplications applications = (IXaLoadableApplications)platform.LoadableApplications;
            // The wrapper is built directly around the first application, although none is active,
            // so that reload and replace can be tried.
            IXaActiveLoadableApplication first = new XaActiveLoadableApplication(platform, platform.GetAllApplications().First());
            // Clearing the log lets Single below see only the message from this change.
            MessageLog.Clear();

            Action automated = change == "add" ? () => applications.Add("one.sdf")
                : change == "activate" ? () => applications.Item(0).Activate()
                : change == "remove" ? () => applications.Item(0).Remove()
                : change == "reload" ? first.Reload
                : (Action)(() => first.Replace("two.sdf"));
            // The exception text contains the licence key, and the one logged message's type is
            // named after it.
            Assert.Contains("IDS_E_NOT_ALLOWED_LICENSE", Assert.Throws<COMException>(automated).Message);
            Assert.Equal("IDS_E_NOT_ALLOWED_LICENSE", MessageLog.Messages.Single().GetType().Name);
            // The refused change leaves both applications in place and none active.
            Assert.Equal(2, applications.Count);
            Assert.Null(platform.GetActiveApplication());
            host.RemovePlatform(platform);
        }

        [Fact]
        public void WithNoActiveApplication_NothingNeedsToBeReloaded_AndTheHostsStateChangeGoesOn()
        {
            ExamplePlatform platform = LoadPlatform(out StandInHost host, new ExamplePlatform(), "one.sdf");

            Assert.False(platform.ActiveApplicationNeedsToBeReloaded());
            // With no active application, the host's state notification for this value returns
            // true.
            Assert.True(host.GlobalState.Notify(32768));
            host.RemovePlatform(platform);
        }
    }
}
