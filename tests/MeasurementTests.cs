/*
 * Runs measurements on the platform from AssignedPlatformTestBase, with one or two processors
 * described through Devices. It checks the platform's measurement state, each processor's device
 * and the data-loss event. The host's start and stop drive the platform, while FetchData and
 * Synchronize are called directly through IPlatformMeasurement in between. With several processors
 * the platform's DaqSystem is a DSCDaqMpSystem and data loss is injected there; with one processor
 * the loss comes through the host's variable set.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.MessageHandler;
using torneTec.DAQServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Host;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // The host starts, fetches, synchronizes and stops a measurement on an assigned platform.
    public class MeasurementTests : AssignedPlatformTestBase
    {
        /// <summary>
        /// One part gives a single-processor platform, and two parts give a multi-processor
        /// platform with one device per part.
        /// </summary>
        [Theory]
        [InlineData("App")]
        [InlineData("master", "slave")]
        public void StartFetchStop_MeasuresOnEachProcessor(params string[] parts)
        {
            List<StandInDevice> devices = Devices(parts);
            IPlatformMeasurement measurement = platform;

            host.StartMeasurement();
            measurement.FetchData();
            measurement.Synchronize();

            Assert.Equal(MeasurementState.Running, measurement.GetMeasurementState());
            Assert.Equal(5, platform.StatePlatform);
            // Each processor's device measures and hears that the measurement started, through the facade.
            Assert.All(devices, d => Assert.Equal(new object[] { (int)DeviceMeasurementStateValues.DEV_InMeasurement, true },
                new[] { d.States[(int)DeviceStateType.MEASUREMENTSTATUS], d.Log.Contains("MeasurementStarted") }));
            // Synchronizing reaches the single processor's device, or the DAQ system of a multi-processor one.
            Assert.Equal(1, platform.DaqSystem is DSCDaqMpSystem daq ? daq.Resynchronizations : devices.Single().Log.Count(l => l == "Synchronize"));

            // Stopping leaves each device in DataCollectionDone rather than idle and logs
            // MeasurementStopped on it.
            host.StopMeasurement();

            Assert.Equal(MeasurementState.Stopped, measurement.GetMeasurementState());
            Assert.Equal(6, platform.StatePlatform);
            Assert.All(devices, d => Assert.Equal(new object[] { (int)DeviceMeasurementStateValues.DEV_InDataCollectionDone, true },
                new[] { d.States[(int)DeviceStateType.MEASUREMENTSTATUS], d.Log.Contains("MeasurementStopped") }));
        }

        [Fact]
        public void FetchData_ReportsLostDataAtMostOnceASecond_AndStopReportsTheLoss()
        {
            Devices("master", "slave");
            DSCDaqMpSystem daq = (DSCDaqMpSystem)platform.DaqSystem;
            List<double> reported = new List<double>();
            platform.PlatformMeasurementDataLossDetected += (s, e) => reported.Add(e.Timestamp);
            host.StartMeasurement();

            // The losses at 1.5 and 1.7 are 0.2 apart, inside one second, so only 1.5 raises the
            // event. Stopping still logs the IDS_DATA_LOST message.
            daq.ReportDataLoss(1.5);
            ((IPlatformMeasurement)platform).FetchData();
            daq.ReportDataLoss(1.7);
            ((IPlatformMeasurement)platform).FetchData();
            host.StopMeasurement();

            Assert.Equal(new[] { 1.5 }, reported);
            Assert.Contains(MessageLog.Messages, m => m.GetType().Name == "IDS_DATA_LOST");

            // A new start opens the one-second window again.
            host.StartMeasurement();
            // 2.5 is also within one second of 1.7, yet it is reported, so the window is reset by
            // the restart and not only by elapsed time.
            daq.ReportDataLoss(2.5);
            ((IPlatformMeasurement)platform).FetchData();

            Assert.Equal(new[] { 1.5, 2.5 }, reported);
        }

        [Fact]
        public void OnASingleSystem_TheVariableSetsBufferOverflow_ReportsLostDataOnlyWhileMeasuring()
        {
            Devices("App");
            // On a single-processor platform, the loss comes from the host's variable set whose
            // device name equals the platform's experiment name.
            VariableSet set = host.Coordinator.Sets.Items.Single(s => s.DeviceName == platform.PoExperimentName);
            List<double> reported = new List<double>();
            platform.PlatformMeasurementDataLossDetected += (s, e) => reported.Add(e.Timestamp);

            host.StartMeasurement();
            set.SignalBufferOverflow(2.5);
            host.StopMeasurement();
            // The overflow at 3.0 arrives after the stop and is dropped, so only 2.5 is reported.
            set.SignalBufferOverflow(3.0);

            Assert.Equal(new[] { 2.5 }, reported);
        }

        [Fact]
        public void StartMeasurement_WithoutVariableDescription_IsRefusedWithItsMessage()
        {
            // Devices was never called, so no description exists. The start logs the
            // missing-description message and then the refusal, and the state stays Stopped.
            host.StartMeasurement();

            Assert.Equal(new[] { "IDS_NO_VARDESC", "IDS_START_MEASUREMENT_NOT_POSSIBLE" }, MessageLog.Messages.Select(m => m.GetType().Name));
            Assert.Equal(MeasurementState.Stopped, platform.GetMeasurementState());
        }
    }
}
