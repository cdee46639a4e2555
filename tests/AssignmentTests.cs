using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Host;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformObjects.Common.Resources;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // The assignment info from the register, and the assignment page of the configure wizard.
    public class AssignmentTests
    {
        private readonly StandInHost host = StandInHost.Start();
        private readonly ExamplePlatform platform;
        private readonly HardwarePlatform hardware;
        private readonly List<string> dirty = new List<string>();

        public AssignmentTests()
        {
            platform = host.AddPlatform(new ExamplePlatform(), "Platform");
            platform.Create(host.FeatureManager, null);
            hardware = host.AddHardwarePlatform("ds1401_1", PfmPlatformType.DS1401, "4711", "10.0.0.5");
            // The handler is attached after Create and after the hardware is added, so only what a
            // test does afterwards lands in the list.
            platform.OnPlatformDirty += (sender, e) => dirty.Add(e.Description);
        }

        /// <summary>The host enters the assignment page of the platform's configure wizard.</summary>
        internal static AssignmentFacade<AssignmentInfo> EnterWizard(ExamplePlatform platform)
        {
            // Takes the first page offered for the assignment purpose; the cast throws
            // InvalidCastException if that page is of another type.
            var page = (AssignmentFacade<AssignmentInfo>)platform.ProvideWizardPages(WizardPurpose.Assignment, 0)[0];
            // Every test edits the page only after this call.
            page.PaneEntered();
            return page;
        }

        [Fact]
        public void RegisterInfoAndWizard_GiveTheAssignmentInfo_AndFinishingAChangeNotifiesOnce()
        {
            platform.AssignFromRegisterInfo(PfmAssignmentMode.Online, hardware.RegisterInfo);
            Assert.Equal(PfmAssignmentMode.Online, platform.AssignmentInfo.Mode);
            Assert.Equal("10.0.0.5", platform.AssignmentInfo.NetClient);
            // The connection type is expected to be the network one, matching the NetClient
            // address from the register info.
            Assert.Equal(PfmInterfaceConnectionType.pmConnNet, platform.AssignmentInfo.ConnectionType);

            var page = EnterWizard(platform);
            page.BoardName = "board";
            page.MACAddress = "00-11-22-33-44-55";
            // Setting two fields raises no notification before the wizard finishes.
            Assert.Empty(dirty);
            page.WizardFinished();

            // Two fields changed, yet exactly one notification is expected.
            Assert.Single(dirty);
            // The edits land in a single child of the assignment info, not in the info itself.
            IAssignmentInfo board = platform.AssignmentInfo.Children.Single();
            Assert.Equal(new[] { "board", "00-11-22-33-44-55" }, new[] { board.BoardName, board.MACAddress });
        }

        [Fact]
        public void AssignmentInfo_CreatedFromARegisterInfo_OrPutBackByCancel_HoldsItsValuesInThePropertyList()
        {
            AssignmentInfo info = AssignmentInfo.Create(PfmAssignmentMode.Online, hardware.RegisterInfo);
            platform.AssignFromRegisterInfo(PfmAssignmentMode.Online, hardware.RegisterInfo);
            // Canceling right after entering, with no edit, must leave the register-derived values
            // in place.
            EnterWizard(platform).WizardCanceled();

            foreach (IAssignmentInfo assignment in new[] { info, platform.AssignmentInfo })
            {
                // Mode is stored in the property list as an int, hence the cast in the expected
                // array.
                Assert.Equal(new object[] { (int)PfmAssignmentMode.Online, "10.0.0.5" }, new[] { "Mode", "NetClient" }.Select(name => assignment.Single(p => p.Name == name).Value));
            }
            Assert.Equal("4711", info.Single(p => p.Name == "SerialNumber").Value);
        }

        /// <summary>
        /// Each child's Parent points back to its root, so walking properties from a root leads
        /// back to it.
        /// </summary>
        public class Node
        {
            public string Name { get; set; }
            public Node Parent { get; set; }
            public List<Node> Children { get; } = new List<Node>();
        }

        [Fact]
        public void PropertyComparer_OfObjectsThatReferBackToEachOther_EndsAndComparesTheirValues()
        {
            Node Tree(string child)
            {
                Node root = new Node { Name = "root" };
                root.Children.Add(new Node { Name = child, Parent = root });
                return root;
            }
            var comparer = new UniversalPropertyComparer<Node>();

            // Both trees have the Parent cycle, so the first call ending at all shows the comparer
            // stops on cycles; "a" against "b" differs only in the child's name, so false shows
            // the values are compared.
            Assert.Equal(new[] { true, false }, new[] { comparer.Equals(Tree("a"), Tree("a")), comparer.Equals(Tree("a"), Tree("b")) });
        }

        [Theory]
        [InlineData("NetClient", "10.0.0.256")]
        [InlineData("NetClient", "10.0.0")]
        [InlineData("NetClient", "ten.0.0.1")]
        [InlineData("MACAddress", "00-11-22-33-44")]
        [InlineData("MACAddress", "00-11-22-33-44-GG")]
        public void AWrongAddress_IsRefusedWithTheLibrarysMessage(string field, string value)
        {
            var page = EnterWizard(platform);

            // The setter is called by reflection, which wraps its exception in
            // TargetInvocationException. The cases are an octet over 255, three octets, a
            // non-numeric octet, five MAC groups and non-hex MAC digits.
            var refused = Assert.Throws<System.Reflection.TargetInvocationException>(() => page.GetType().GetProperty(field).SetValue(page, value));

            Assert.IsType<COMException>(refused.InnerException);
            Assert.Equal(field == "NetClient" ? CommonResources.IDS_EXCEPT_INVALID_ASSIGNMENT_IPADDRESS : CommonResources.IDS_EXCEPT_INVALID_ASSIGNMENT_MACADDRESS, refused.InnerException.Message);
            // A refused value leaves no board child behind.
            Assert.Empty(platform.AssignmentInfo.Children);
        }

        [Fact]
        public void Fields_AreNotWritableWhileAssigned()
        {
            platform.SetAssignedPlatform(hardware);
            var page = EnterWizard(platform);

            // Called directly, so the COMException arrives unwrapped.
            COMException refused = Assert.Throws<COMException>(() => page.NetClient = "10.0.0.6");

            Assert.Equal(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED, refused.Message);
        }

        [Fact]
        public void FinishingWithABoardAndNoChange_ReportsNothing()
        {
            var page = EnterWizard(platform);
            page.NetClient = "10.0.0.6";
            page.WizardFinished();
            // The first finish creates the board and notifies; clearing leaves only what the
            // second finish reports.
            dirty.Clear();

            EnterWizard(platform).WizardFinished();

            Assert.Empty(dirty);
        }

        [Fact]
        public void Cancel_UndoesABoardEdit_AndKeepsTheTopologyCheck()
        {
            var page = EnterWizard(platform);
            page.NetClient = "10.0.0.6";
            page.WizardFinished();
            // Set on the info directly, outside the wizard.
            platform.AssignmentInfo.TopologyCheck = true;

            page = EnterWizard(platform);
            page.NetClient = "10.0.0.7";
            page.WizardCanceled();

            Assert.Equal("10.0.0.6", platform.AssignmentInfo.Children.Single().NetClient);
            Assert.True(platform.AssignmentInfo.TopologyCheck);
        }
    }
}
