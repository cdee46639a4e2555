/*
 * Checks how the host sees an ExamplePlatform through its states, connection, enabling,
 * experiment-facade properties and device notifications, with and without an assigned DS1401.
 * Member tests add their own substitutes, each with its own device. Those devices record the
 * states and calls they receive, so what each member was told can be read back.
 */
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.ControlDesk.VariablesManagementInterfaces.Model;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Host;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformObjects.Common.Resources;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // The host reads the platform's states, connects, disconnects and enables it, and uses its device properties.
    public class StatesConnectTests
    {
        private readonly StandInHost host = StandInHost.Start();
        private readonly ExamplePlatform platform;
        private readonly HardwarePlatform hardware;

        public StatesConnectTests()
        {
            platform = host.AddPlatform(new ExamplePlatform(), "Platform");
            platform.Create(host.FeatureManager, null);
            // The hardware carries a serial number and a network address; the address is expected
            // back as the IPAddress property once assigned.
            hardware = host.AddHardwarePlatform("ds1401_1", PfmPlatformType.DS1401, "4711", "10.0.0.5");
        }

        [Fact]
        public void States_FollowTheAssignment_AndADisabledPlatformRefusesToConnect()
        {
            // Without an assignment the platform reports itself disconnected; after assigning, the
            // connection and plug states read connected and plugged.
            Assert.Equal(PfmConnectionState.PFM_Disconnected, platform.GetPlatformState(PlatformStates.PS_Connection));
            platform.SetAssignedPlatform(hardware);
            Assert.Equal(PfmConnectionState.PFM_Connected, platform.GetPlatformState(PlatformStates.ConnectionState));
            Assert.Equal(PfmPlugState.PFM_Plugged, platform.GetPlatformState(PlatformStates.PS_Plugged));
            // A property set by name through the experiment facade must read back with the same
            // boxed value.
            platform.ExperimentFacade.SetProperty("Custom", 7);
            platform.ExperimentFacade.GetProperty("Custom", out object value);
            Assert.Equal(7, value);

            // Disconnect and then disabling make Connect throw a COMException with the
            // disabled-platform resource text and leave no assignment. Contrast the next test,
            // where Connect restores the assignment.
            platform.Disconnect();
            platform.EnablePlatform = false;
            COMException refused = Assert.Throws<COMException>(() => platform.Connect());
            Assert.Equal(CommonResources.IDS_EXCEPTION_PLATFORM_DISABLED, refused.Message);
            Assert.Null(platform.AssignedPlatformInternal);
        }

        [Fact]
        public void ProposedCalibration_WithoutAVariableDescription_IsNoState()
        {
            // Without a variable description the proposed calibration state is null, not a default
            // value.
            Assert.Null(platform.GetPlatformState(PlatformStates.PS_ProposedCalibration));
        }

        [Fact]
        public void Connect_AfterDisconnect_AppliesTheAssignmentAgain()
        {
            platform.SetAssignedPlatform(hardware);
            platform.Disconnect();

            platform.Connect();

            Assert.Same(hardware, platform.AssignedPlatformInternal);
        }

        [Fact]
        public void Assigning_PutsTheAddressOfThePlatformIntoTheIPAddressProperty()
        {
            platform.SetAssignedPlatform(hardware);

            platform.ExperimentFacade.GetProperty("IPAddress", out object address);
            Assert.Equal("10.0.0.5", address);
        }

        [Fact]
        public void MustDisconnectBeforeVariableDescriptionReplacement_IsTheDevicesAnswer()
        {
            // A bare description is put first, so the platform has a single substitute whose
            // device can be reached.
            platform.PutVariableDescription(new VariableDescription { VarDescWrapper = new VariableDescriptionClass() }, null);
            ((StandInDevice)platform.SubstituteSingle.ComDevice).MustDisconnectBeforeVariableDescriptionReplacement = true;

            Assert.True(platform.ExperimentFacade.MustDisconnectBeforeVariableDescriptionReplacement);
        }

        /// <summary>
        /// Each new member gets its own device before it is added with false. The returned array
        /// holds the device of every member then in the collection, in collection order.
        /// </summary>
        private StandInDevice[] AddMembers(int count)
        {
            SubstituteCollection members = (SubstituteCollection)((IMultiprocessorPlatform)platform).Platforms;
            for (int i = 0; i < count; i++)
            {
                ExampleSubstitute member = new ExampleSubstitute { Parent = platform };
                member.CreateComDevice();
                members.Add(member, false);
            }
            return members.Cast<PlatformBaseSubstitute>().Select(m => (StandInDevice)m.ComDevice).ToArray();
        }

        [Fact]
        public void StateChangeNotifications_ReachTheDeviceOfEachMember()
        {
            StandInDevice[] devices = AddMembers(2);

            platform.ExperimentFacade.OnlineCalibrationStarting(null);
            platform.ExperimentFacade.MeasurementStarting(null);
            platform.ExperimentFacade.OnLoadExperiment(null);

            // Each device must have logged all three notifications, in the order they were sent.
            Assert.All(devices, device => Assert.Equal(new[] { "OnlineCalibrationStarting", "MeasurementStarting", "OnLoadExperiment" }, device.Log));
        }

        [Fact]
        public void SetMeasurementState_SetsEachMemberByItsOwnVariableDescription()
        {
            StandInDevice[] devices = AddMembers(2);
            ((PlatformBaseSubstitute)((IMultiprocessorPlatform)platform).Platforms.Item(0)).PutVariableDescription(new VariableDescriptionClass(), null);

            platform.SetPlatformState(PlatformStates.MEASUREMENT, torneTec.PlatformManagement.Automation.MeasurementState.Running);

            // The member with a description reports running, while the member without one reports
            // invalid.
            Assert.Equal((int)DeviceMeasurementStateValues.DEVICE_MEASUREMENT_RUNNING, devices[0].States[(int)DeviceStateType.MEASUREMENTSTATUS]);
            Assert.Equal((int)DeviceMeasurementStateValues.DEVICE_MEASUREMENT_INVALID, devices[1].States[(int)DeviceStateType.MEASUREMENTSTATUS]);
        }

        [Fact]
        public void ADeviceMadeAfterTheAssignment_IsToldThatTheBoardIsPlugged()
        {
            platform.SetAssignedPlatform(hardware);
            // The description, and with it the substitute and its device, comes after the
            // assignment; the platform must still report plugged.
            host.PutVariableDescription(platform, host.VariablesManagement.CreateVariableDescription("Sp", "DS1401", new[] { "Sp" }, new[] { ("fast", 0.001) }));
            Assert.Equal(PfmPlugState.PFM_Plugged, platform.GetPlatformState(PlatformStates.PS_Plugged));
        }
    }
}
