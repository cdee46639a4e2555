/*
 * Tests how the host takes the assigned platform of AssignedPlatformTestBase online and offline.
 * Devices(parts) gives one StandInDevice per processor part: a single "App" part, or a master and
 * slave pair. The tests check the platform's calibration state and events, and each device's state
 * array, call log, images and memory. MessageLog is cleared in the base constructor, so any
 * message checked comes from the test itself.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.MessageHandler;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Host;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // The host takes an assigned platform online and offline; calibration memory images reach each processor.
    public class CalibrationTests : AssignedPlatformTestBase
    {
        [Theory]
        [InlineData("App")]
        [InlineData("master", "slave")]
        public void GoOnlineAndOffline_CalibratesEachProcessor_AndMemoryImagesReachEachOne(params string[] parts)
        {
            List<StandInDevice> devices = Devices(parts);
            int started = 0;
            platform.PlatformOnlineCalibrationStarted += (s, e) => started++;

            host.GoOnline();

            Assert.Equal(1, started);
            Assert.Equal(PlatformCalibrationState.Online, platform.GetCalibrationState());
            // Each processor's device hears that the calibration started, through the facade.
            Assert.All(devices, d => Assert.Equal(new object[] { (int)DeviceCalibrationStateValues.CAL_Calibrated, true }, new[] { d.States[(int)DeviceCalibrationStateID.DSDEVICE_STATE_CALIBRATION], d.Log.Contains("OnlineCalibrationStarted") }));

            // The new image's id comes back through the out parameter and is used for all later
            // image calls.
            Assert.True(platform.AddMemoryImage(1, -1, out int id));
            Assert.True(platform.LoadMemoryImage(id, "cal.hex", HexFileFormats.Motorola));
            Assert.All(devices, d => Assert.Equal("cal.hex", d.Images.Single(i => i.Id == id).Path));
            Assert.True(platform.RemoveMemoryImage(id));
            // Removing the image on the platform empties every device's image list.
            Assert.All(devices, d => Assert.Empty(d.Images));

            host.GoOffline();

            Assert.Equal(PlatformCalibrationState.Offline, platform.GetCalibrationState());
            Assert.All(devices, d => Assert.Equal(new object[] { (int)DeviceCalibrationStateValues.CAL_NotCalibrated, true },
                new[] { d.States[(int)DeviceCalibrationStateID.DSDEVICE_STATE_CALIBRATION], d.Log.Contains("OnlineCalibrationStopped") }));
        }

        [Fact]
        public void UploadAndDownload_CopyEachMembersMemoryIntoItsActiveImageAndBack()
        {
            List<StandInDevice> devices = Devices("master", "slave");
            Assert.True(platform.AddMemoryImage(1, -1, out int id));
            // Each device's active image becomes the new one; speed is 1 on the master and 2 on
            // the slave, by list index.
            devices.ForEach(d => { d.SetActiveMemoryImage(id); d.Memory["speed"] = devices.IndexOf(d) + 1; });

            // Upload copies each member's memory into its image, the zeroing wipes memory, and
            // Download must restore it, giving [1, 2] per member, not one value for both.
            platform.Upload();
            devices.ForEach(d => d.Memory["speed"] = 0);
            platform.Download();

            Assert.Equal(new object[] { 1, 2 }, devices.Select(d => d.Memory["speed"]));
        }

        [Fact]
        public void GoOnline_OutsideFullOrOperatorMode_IsRefusedWithTheNotAllowedMessage()
        {
            Devices("App");
            int failed = 0;
            platform.PlatformOnlineCalibrationStartingFailed += (s, e) => failed++;
            // Restricted is outside the full and operator modes the test name allows.
            host.ProductMode.Mode = ProductMode.Restricted;

            host.GoOnline();

            Assert.Contains(MessageLog.Messages, m => m.GetType().Name == "IDS_NOT_ALLOWED");
            Assert.Equal(1, failed);
            Assert.Equal(PlatformCalibrationState.Offline, platform.GetCalibrationState());
            // The platform state stays 0 after the refusal.
            Assert.Equal(0, platform.StatePlatform);
        }

        [Fact]
        public void PredefinedOnlineTransition_PutsTheCalibrationOnline_UnderTheUpdateCalMemoryProgress()
        {
            List<StandInDevice> devices = Devices("master", "slave");

            platform.PredefinedOnlineTransition();

            Assert.All(devices, d => Assert.Equal((int)DeviceCalibrationStateValues.CAL_Calibrated, d.States[(int)DeviceCalibrationStateID.DSDEVICE_STATE_CALIBRATION]));
            // Two "step #" entries naming UpdateCalMemory, one per member, master and slave.
            Assert.Equal(2, host.Progress.Log.Count(l => l.StartsWith("step #") && l.Contains("UpdateCalMemory")));
        }

        [Fact]
        public void PredefinedOnlineTransition_AMemberLeftReadyWithAWarning_IsReported_AndTheNextMemberStillGoesOnline()
        {
            List<StandInDevice> devices = Devices("master", "slave");
            BaseMessage warning = new BaseMessage(Severity.Warning);
            // Failures is keyed by method name, so the master's ExecuteCommand yields this
            // warning.
            devices[0].Failures["ExecuteCommand"] = warning;

            platform.PredefinedOnlineTransition();

            Assert.Contains(warning, MessageLog.Messages);
            // The master stays at calibration-ready while the slave still reaches calibrated.
            Assert.Equal(new object[] { (int)DeviceCalibrationStateValues.DSSTATE_DEVICE_CALIBRATION_READY, (int)DeviceCalibrationStateValues.CAL_Calibrated },
                devices.Select(d => d.States[(int)DeviceCalibrationStateID.DSDEVICE_STATE_CALIBRATION]));
        }
    }
}
