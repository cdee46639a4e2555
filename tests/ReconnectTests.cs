/*
 * Exercises prepare, reconnect and resume on a platform assigned through AssignedPlatformTestBase,
 * driving the hardware's Unplug, Plug, Reboot and Terminate. The effects are read from the logged
 * messages, the application's state, the platform's calibration state and the device's plug state
 * and observer. Each test gets an empty temporary application file, which Dispose deletes. Dispose
 * also sets the dialog answer back to OK. The reconnect concept is swapped per test through
 * platform.Reconnect.
 */
using System;
using System.IO;
using System.Linq;
using torneTec.Common.DSERRORMODULEWRAPPERLib3;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.MessageHandler;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformAdapterObjects.Messages;
using torneTec.PlatformAdapterObjects.ReconnectConcepts;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Host;
using torneTec.PlatformManagement.PlatformObjects;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // Prepare, the assigned board's plug, unplug and reboot through the reconnect concepts, reconnect and resume.
    public class ReconnectTests : AssignedPlatformTestBase, IDisposable
    {
        public ReconnectTests()
        {
            // GetTempFileName creates an empty file, so the application file exists until a test
            // deletes it or Dispose runs.
            platform.ApplicationFile = Path.GetTempFileName();
        }

        public void Dispose()
        {
            // Some tests change the answer the message log gives to dialogs; setting it back to OK
            // means no test's answer outlives that test.
            MessageLog.Answer = DialogResultCode.OK;
            // File.Delete does not throw when the file is already gone, which happens when a test
            // has deleted the application file itself.
            File.Delete(platform.ApplicationFile);
        }

        private StandInDevice Device => (StandInDevice)platform.SubstituteSingle.ComDevice;

        /// <summary>
        /// Single throws unless the hardware holds exactly one real-time application.
        /// </summary>
        private RealTimeApplication Application => (RealTimeApplication)hardware.RTApplications.Single();

        private Type[] Messages => MessageLog.Messages.Select(m => m.GetType()).ToArray();

        [Fact]
        public void Prepare_LoadsTheApplication_AndAnUnplugOfTheBoardEndsTheAssignment()
        {
            Devices("App");

            platform.PreparePlatform();
            Assert.Equal(PfmApplicationState.Running, Application.State);

            // Unplugging must log IDS_ASSIGNED_UNPLUG and clear the platform's assignment.
            hardware.Unplug();
            Assert.Contains(typeof(IDS_ASSIGNED_UNPLUG), Messages);
            Assert.Null(platform.AssignedPlatformInternal);
        }

        [Fact]
        public void APrepareThatGoesAhead_AllowsWhatARefusedOneRefused()
        {
            // The first prepare runs before any devices exist and logs IDS_NO_VARDESC. The second,
            // after Devices, must allow both online calibration and measuring.
            platform.PreparePlatform();
            Assert.Contains(typeof(IDS_NO_VARDESC), Messages);
            Devices("App");

            platform.PreparePlatform();

            Assert.True(platform.IsStartOnlineCalibrationAllowed && platform.IsMeasuringAllowed);
        }

        /// <summary>
        /// Each row plants an error on the last member's device under the call's name. The switch
        /// maps that name to the platform method, which differs for the observer calls and for
        /// PostStartMeasurement, reached through RestartMeasurement.
        /// </summary>
        [Theory]
        [InlineData("ReconnectPlugged")]
        [InlineData("ReconnectUnplugged")]
        [InlineData("ResumeCalibration")]
        [InlineData("ResumeMeasurement")]
        [InlineData("StopVariableObserver")]
        [InlineData("StartVariableObserver")]
        [InlineData("PostStartMeasurement")]
        public void AMultiProcessorCall_ReportsTheErrorOfAMember(string call)
        {
            Devices("master", "slave");
            BaseMessage failure = new BaseMessage(Severity.Error);
            ((StandInDevice)platform.Substitutes.Last().ComDevice).Failures[call] = failure;

            int result;
            switch (call)
            {
                case "ReconnectPlugged": result = platform.ReconnectPlugged(); break;
                case "ReconnectUnplugged": result = platform.ReconnectUnplugged(); break;
                case "ResumeCalibration": result = platform.ResumeCalibration(null); break;
                case "ResumeMeasurement": result = platform.ResumeMeasurement(); break;
                case "StopVariableObserver": result = platform.StopObserver(); break;
                case "StartVariableObserver": result = platform.StartObserver(); break;
                default: result = platform.RestartMeasurement(); break;
            }

            // The returned int is read as the number of message stacks to take, and the planted
            // error must be among them.
            Assert.Contains(failure, MessageStacks.Take(result));
        }

        /// <summary>
        /// Rebooting while online asks a Yes/No question; offline it only shows OK.
        /// </summary>
        [Theory]
        [InlineData(true, DialogFormat.YesNo)]
        [InlineData(false, DialogFormat.OK)]
        public void ARebootOfTheBoard_AsksOnlyWhileOnline(bool online, DialogFormat expected)
        {
            Devices("App");
            if (online)
            {
                host.GoOnline();
            }

            hardware.Reboot();

            Assert.Equal(expected, MessageLog.Messages.OfType<IDS_ASSIGNED_REBOOT>().Single().DialogFormat);
        }

        /// <summary>
        /// If the application file is kept, the reboot reloads and restarts the measurement: the
        /// platform ends Online with one application. If the file was deleted, the resume-failed
        /// message is logged, calibration ends Offline and no application remains.
        /// </summary>
        [Theory]
        [InlineData(true, typeof(IDS_RESUMED_MEASUREMENT), PlatformCalibrationState.Online)]
        [InlineData(false, typeof(IDS_RESUME_MEASUREMENT_FAILED), PlatformCalibrationState.Offline)]
        public void AfterAReboot_TheReactivateConceptReloadsAndRestarts_OrCleansUpWhenTheApplicationIsGone(bool keepFile, Type expected, PlatformCalibrationState calibration)
        {
            Devices("App");
            platform.Reconnect = new ReactivateCalibrationMeasurementConcept(platform);
            host.StartMeasurement();
            if (!keepFile)
            {
                File.Delete(platform.ApplicationFile);
            }

            hardware.Reboot();

            Assert.Contains(expected, Messages);
            Assert.Equal(calibration, platform.CalibrationState);
            Assert.Equal(keepFile, hardware.RTApplications.Count == 1);
        }

        /// <summary>
        /// Rows: an unplug then a plug resumes, as calibration when not measuring or as measurement
        /// when measuring, with the observer running in both cases. A plug without a preceding
        /// unplug resumes nothing.
        /// </summary>
        [Theory]
        [InlineData(true, false, true)]
        [InlineData(true, true, true)]
        [InlineData(false, false, false)]
        public void TheReactivateBaseConcept_ResumesAPlugOnlyAfterTheUnplugItSaw(bool unplugFirst, bool measuring, bool resumed)
        {
            Devices("App");
            platform.Reconnect = new ReactivateCalibrationMeasurementConceptBase(platform, true);
            host.GoOnline();
            if (measuring)
            {
                host.StartMeasurement();
            }
            if (unplugFirst)
            {
                hardware.Unplug();
                // The unplug must reach the device as the unplugged plug status before the plug is
                // tried.
                Assert.Equal((int)DevicePluggedStateValues.dsUnplugged, Device.States[(int)DeviceStateType.PLUGSTATUS]);
            }

            hardware.Plug();

            Assert.Equal(resumed && !measuring, Messages.Contains(typeof(IDS_RESUMED_CALIBRATION)));
            Assert.Equal(resumed, Device.ObserverRunning);
            Assert.Equal(resumed && measuring, Messages.Contains(typeof(IDS_RESUMED_MEASUREMENT)));
        }

        [Fact]
        public void WithAutomaticReconnectDisabled_AnUnplugStopsTheOnlineCalibration()
        {
            // The setting is changed between unassigning and reassigning the hardware; with
            // Disable, an unplug takes the platform Offline instead of reconnecting.
            platform.SetAssignedPlatform(null);
            platform.GeneralSettings.AutomaticReconnectBehavior = AutomaticReconnectBehavior.Disable;
            platform.SetAssignedPlatform(hardware);
            Devices("App");
            platform.Reconnect = new ReactivateCalibrationMeasurementConceptBase(platform, false);
            host.GoOnline();

            hardware.Unplug();

            Assert.Equal(PlatformCalibrationState.Offline, platform.CalibrationState);
        }

        /// <summary>
        /// Rows: offline, after a first prepare and a terminate, the user is asked, and Yes reloads
        /// to Running while No leaves the application Crashed. Online, nobody is asked and the
        /// application stays Crashed even with Yes.
        /// </summary>
        [Theory]
        [InlineData(false, DialogResultCode.Yes, PfmApplicationState.Running, true)]
        [InlineData(false, DialogResultCode.No, PfmApplicationState.Crashed, true)]
        [InlineData(true, DialogResultCode.Yes, PfmApplicationState.Crashed, false)]
        public void APrepareOverACrashedApplication_ReloadsItAsTheUserAnswers_ButNeverWhileCalibrating(bool online, DialogResultCode answer, PfmApplicationState expected, bool asked)
        {
            Devices("App");
            if (online)
            {
                host.GoOnline();
            }
            else
            {
                platform.PreparePlatform();
            }
            hardware.Terminate(Application);
            MessageLog.Answer = answer;
            // Clearing the log leaves only the second prepare's messages to check for the reload
            // question.
            MessageLog.Clear();

            platform.PreparePlatform();

            Assert.Equal(expected, Application.State);
            Assert.Equal(asked, Messages.Contains(typeof(torneTec.PlatformManagement.PlatformObjects.Messages.QuestReloadTerminated)));
        }
    }
}
