/*
 * Creates a fresh example platform for each test, registers it with the host's acquisition
 * configuration and records every name the platform reports as dirty. It then edits the platform's
 * GeneralSettings either directly or around the configure wizard. The host setting written before
 * the platform is created decides whether the measurement service is forced to the host. An edit
 * shows up in three places: the setting itself, the dirty list, and the raster capabilities of the
 * platform's measurement configuration.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.MeasurementConfiguration;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Host;
using torneTec.PlatformObjects.Common.Resources;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // The general settings, edited directly and around the configure wizard.
    public class GeneralSettingsTests
    {
        /// <summary>
        /// xUnit constructs the class once per test, so each test gets its own host and an empty
        /// dirty list.
        /// </summary>
        private readonly StandInHost host = StandInHost.Start();
        private readonly List<string> dirty = new List<string>();
        private ExamplePlatform platform;
        private PlatformConfig measurement;

        /// <summary>
        /// The forced-service setting is stored before the platform is created so that it is
        /// already in place when the platform is set up. The value 1 forces the host service and 0
        /// leaves the choice open.
        /// </summary>
        private GeneralSettings Create(bool forceHostService = false)
        {
            host.Settings.Set(GeneralSettings.SectionPlatformsCommon, GeneralSettings.KeyTypeDS1401MeasurementService, forceHostService ? 1 : 0);
            platform = host.AddPlatform(new ExamplePlatform(), "Platform");
            platform.Create(host.FeatureManager, null);
            // Subscribes before any edit, so every name the platform reports lands in dirty.
            platform.OnPlatformDirty += (sender, e) => dirty.AddRange(e.Names);
            // The measurement configuration starts with RasterCapabilities.Default, which later
            // assertions compare against.
            host.Acquisition.Configuration.AddMPPlatform(platform.PoExperimentName, RasterCapabilities.Default);
            measurement = (PlatformConfig)host.Acquisition.Configuration.Item(platform.PoExperimentName);
            return platform.GeneralSettings;
        }

        [Fact]
        public void Editing_ChangesTheSetting_NotifiesIt_AndTheMeasurementServiceSetsTheRasterCapabilities()
        {
            GeneralSettings settings = Create();

            settings.StartOnlineCalibrationBehavior = OnlineCalibrationBehavior.LoadWP;
            settings.MeasurementService = MeasurementServiceType.MeasurementDevice;

            Assert.Equal(DevicePredefCalMemoryCommands.LoadWP, settings.StartBehaviorAsPredefCalCommand);
            Assert.Equal(MeasurementServiceType.MeasurementDevice, settings.MeasurementService);
            // Choosing MeasurementDevice is expected to switch the capabilities to
            // MeasureUsingHost. The two edits report two dirty names in total.
            Assert.Equal(RasterCapabilities.MeasureUsingHost, measurement.Capabilities);
            Assert.Equal(2, dirty.Count);
        }

        [Fact]
        public void AForcedHostService_KeepsTheHostService()
        {
            GeneralSettings settings = Create(forceHostService: true);

            // With the host service forced, the write is ignored rather than refused: nothing is
            // thrown, the service stays Host and the capabilities stay Default.
            settings.MeasurementService = MeasurementServiceType.MeasurementDevice;

            Assert.Equal(MeasurementServiceType.Host, settings.MeasurementService);
            Assert.Equal(RasterCapabilities.Default, measurement.Capabilities);
        }

        [Fact]
        public void ResumeBehaviorOff_IsRefused_AndWritesWhileAssignedAreRefused()
        {
            GeneralSettings settings = Create();

            // Off is rejected as a resume behavior with ArgumentException.
            Assert.Throws<ArgumentException>(() => settings.ResumeOnlineCalibrationBehavior = OnlineCalibrationBehavior.Off);
            platform.SetAssignedPlatform(host.AddHardwarePlatform("ds1401_1", PfmPlatformType.DS1401));
            // Once a board is assigned, writes throw a COMException carrying the resource message
            // for properties that are not writable while connected.
            COMException refused = Assert.Throws<COMException>(() => settings.DisplayStatusInformation = false);
            Assert.Equal(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED, refused.Message);
        }

        [Fact]
        public void FinishingTheWizardWithoutAChange_ReportsNothing_InOfflineMode()
        {
            GeneralSettings settings = Create();
            // One change is made before the wizard, then dirty is cleared, so only what the wizard
            // itself reports counts.
            settings.ModelIsExecutedInRealTime = false;
            dirty.Clear();

            // Finishing without any edit inside the wizard reports no dirty name while unassigned.
            AssignmentTests.EnterWizard(platform).WizardFinished();

            Assert.Empty(dirty);
        }

        [Fact]
        public void CancellingTheWizard_PutsBackResynchronization()
        {
            GeneralSettings settings = Create();
            settings.EnableResynchronizePlatform = false;

            // Cancelling puts back the value from when the wizard was entered: the true set inside
            // the wizard reverts to false.
            var page = AssignmentTests.EnterWizard(platform);
            settings.EnableResynchronizePlatform = true;
            page.WizardCanceled();

            Assert.False(settings.EnableResynchronizePlatform);
        }

        [Fact]
        public void CancellingTheWizard_WhileAssigned_KeepsResynchronizationOff()
        {
            GeneralSettings settings = Create();
            settings.EnableResynchronizePlatform = false;
            // The board is assigned before the wizard opens, and cancelling leaves
            // resynchronization off as it was set.
            platform.SetAssignedPlatform(host.AddHardwarePlatform("ds1401_1", PfmPlatformType.DS1401));

            AssignmentTests.EnterWizard(platform).WizardCanceled();

            Assert.False(settings.EnableResynchronizePlatform);
        }
    }
}
