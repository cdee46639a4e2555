/*
 * Loads example platforms through ApplicationTests.LoadPlatform, optionally assigns a DS1401 board
 * from the host, and checks the experiment tree and context menus the platform builds. The tests
 * cover finding nodes, forwarding a board command, disabling menus while online, and the
 * add-application item. Each test removes its platform from the host at the end. The last two
 * tests use ApplicationPlatform so that the root menu offers adding an application.
 */
using System.Linq;
using torneTec.Common.MessageHandler;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Host;
using torneTec.PlatformManagement.PlatformObjects;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // The experiment tree, its nodes and the menus the host shows and invokes.
    public class ExperimentTreeTests
    {
        /// <summary>A platform product whose platform takes applications without a variable description.</summary>
        private sealed class ApplicationPlatform : ExamplePlatform
        {
            /// <summary>
            /// Answers yes to SupportsAddApplication and passes every other question to
            /// ExamplePlatform, so only this capability differs.
            /// </summary>
            public override bool HasInformation(ExtensionInformation information) =>
                information == ExtensionInformation.SupportsAddApplication || base.HasInformation(information);

            /// <summary>
            /// Returns true for the same key, so callers that read the value get the same answer as
            /// those that call HasInformation.
            /// </summary>
            public override object GetInformation(ExtensionInformation information) =>
                information == ExtensionInformation.SupportsAddApplication ? true : base.GetInformation(information);
        }

        [Fact]
        public void Tree_FindsTheApplicationNodes_ForwardsBoardCommands_AndGreysTheMenuWhileOnline()
        {
            ExamplePlatform platform = ApplicationTests.LoadPlatform(out StandInHost host, new ExamplePlatform(), "one.sdf");
            HardwarePlatform board = host.AddHardwarePlatform("ds1401_1", PfmPlatformType.DS1401);
            platform.SetAssignedPlatform(board);

            // The loaded application file appears as a node directly under the root and is found
            // by its display text.
            IExperimentNode application = platform.FindNodes(node => node.NodeDisplayText == "one.sdf").Single();
            Assert.Same(platform.Root, application.Parent);
            // The reboot command is invoked on the platform's root, yet it shows up in the board's
            // InvokedCommands, so the platform forwards board commands to the assigned board.
            Assert.Equal(true, platform.InvokeMenuCommand(platform.Root, HardwarePlatform.RebootCommand));
            Assert.Equal(new[] { HardwarePlatform.RebootCommand }, board.InvokedCommands);

            // Once the host is online, every item of the root menu is expected to be disabled.
            host.GoOnline();
            Assert.DoesNotContain(platform.Root.ContextMenu.MenuItems, item => item.Enabled);
            host.RemovePlatform(platform);
        }

        [Fact]
        public void FindNodes_WithoutAMatcher_ReturnsEveryNode()
        {
            ExamplePlatform platform = ApplicationTests.LoadPlatform(out StandInHost host, new ExamplePlatform(), "one.sdf", "two.sdf");

            // A null matcher returns all nodes in tree order: one Extension node, then one
            // LoadableApplication node per loaded file.
            Assert.Equal(new[] { "Extension", "LoadableApplication", "LoadableApplication" }, platform.FindNodes(null).Select(node => node.NodeType));
            host.RemovePlatform(platform);
        }

        [Fact]
        public void AddApplicationItem_WhileAssigned_IsEnabled_AndInvokesThePlatformNotTheBoard()
        {
            ExamplePlatform platform = ApplicationTests.LoadPlatform(out StandInHost host, new ApplicationPlatform());
            HardwarePlatform board = host.AddHardwarePlatform("ds1401_1", PfmPlatformType.DS1401);
            platform.SetAssignedPlatform(board);
            MessageLog.Clear();

            // The first root item holds a single sub-item, the add-application command, which
            // stays enabled while a board is assigned.
            IExperimentNodeContextMenuItem add = platform.Root.ContextMenu.MenuItems.First().SubItems.Single();
            Assert.Equal((int)EnumMenuItemCommandId.AddApplication, add.CommandID);
            Assert.True(add.Enabled);
            // Invoking it logs exactly one message, the license refusal, and sends nothing to the
            // board, so the platform handles the command itself. MessageLog was cleared beforehand
            // so that only this message counts.
            add.Invoke();
            Assert.Equal("IDS_E_NOT_ALLOWED_LICENSE", MessageLog.Messages.Single().GetType().Name);
            Assert.Empty(board.InvokedCommands);
            host.RemovePlatform(platform);
        }

        [Fact]
        public void SubmenuItems_KnowTheItemTheyAreUnder()
        {
            ExamplePlatform platform = ApplicationTests.LoadPlatform(out StandInHost host, new ApplicationPlatform());

            // With no board assigned, the application item is the only one on the root menu. It
            // has no parent item, while its sub-item points back to it.
            IExperimentNodeContextMenuItem application = platform.Root.ContextMenu.MenuItems.Single();
            Assert.Null(application.ParentItem);
            Assert.Same(application, application.SubItems.Single().ParentItem);
            host.RemovePlatform(platform);
        }
    }
}
