/*
 * Checks that a platform written with Serialize and read back into a fresh platform with
 * Deserialize keeps its names, assignment, settings, application node and members. It also checks
 * two older or partial layouts. Streams are round-tripped through a temporary file by Reload,
 * which opens the platform's section as the host does. Describe flattens a platform into one
 * string so that two platforms compare as a whole. Every test makes its own host.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.Common.Serialization;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Host;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // The host saves a platform's configuration to a file and loads it into a fresh platform.
    public class SaveLoadTests
    {
        [Fact]
        public void SaveAndLoad_GiveAFreshPlatformTheSameNamesAssignmentSettingsApplicationAndMembers()
        {
            StandInHost host = StandInHost.Start();
            // The host lets a DS1401 measure through the measurement device, so that setting is not forced to the host's service.
            host.Settings.Set(GeneralSettings.SectionPlatformsCommon, GeneralSettings.KeyTypeDS1401MeasurementService, 0);
            ExamplePlatform saved = NewPlatform(host, "Saved");
            // An application node and members come into a platform only by loading: a section as the library writes it.
            DSSerializeExt seed = Program.PlatformSection(saved.PoExperimentName, saved.PoDisplayName);
            // The seed holds an empty assignment section, an applications section with one ID and
            // path pair, and a substitute factory section holding two serialized members.
            seed.NewSection(ExtensionNGBase.SerializeSectionAssignment);
            seed.CloseSection();
            seed.NewSection("applications");
            seed.NewSection("UniqueIDFilePathPair");
            seed.WriteData("UniqueID", "7");
            seed.WriteData("FilePath", "app.rta");
            seed.CloseSection();
            seed.CloseSection();
            seed.NewSection(ExtensionNGBase.SerializeSubstituteFactory);
            SubstituteFactory.CreatePlatformSubstitute(typeof(ExampleSubstitute), saved, "ID_M1", "Member 1", false).Serialize(seed);
            SubstituteFactory.CreatePlatformSubstitute(typeof(ExampleSubstitute), saved, "ID_M2", "Member 2", false).Serialize(seed);
            // Loading the seed gives the saved platform its application node and two members. Only
            // then are the assignment and settings set, so they are not overwritten by the load.
            Assert.True(saved.Deserialize(Reload(seed)));

            // Each value set here appears in the Describe string checked after the load.
            IAssignmentInfo assignment = saved.AssignmentInfo;
            assignment.BoardName = "ds1401_1";
            assignment.SerialNumber = "12345";
            assignment.MACAddress = "00-11-22-33-44-55";
            assignment.NetClient = "192.168.140.5";
            assignment.PortAddress = 769;
            assignment.Mode = PfmAssignmentMode.Online;
            assignment.ConnectionType = PfmInterfaceConnectionType.pmConnNet;
            assignment.PlatformType = PfmPlatformType.DS1401;
            assignment.TopologyCheck = true;
            GeneralSettings settings = saved.GeneralSettings;
            settings.StartOnlineCalibrationBehavior = OnlineCalibrationBehavior.LoadWP;
            settings.ResumeOnlineCalibrationBehavior = OnlineCalibrationBehavior.AlwaysCopyOverwrite;
            settings.AutomaticReconnectBehavior = AutomaticReconnectBehavior.Reconnect;
            settings.MeasurementServiceType = MeasurementServiceType.MeasurementDevice;
            settings.DisplayStatusInformation = false;
            settings.EnableResynchronizePlatform = false;
            settings.EnablePlatform = false;
            // The expected description is taken before saving, so it reflects the platform as it
            // was written.
            string expected = Describe(saved);

            DSSerializeExt stream = new DSSerializeExt();
            Assert.True(saved.Serialize(stream));
            // The new platform is added under another name, yet the expected text says "Saved
            // (ID_1)", so the names must come from the file.
            host.RemovePlatform(saved);
            ExamplePlatform loaded = NewPlatform(host, "Platform");
            Assert.True(loaded.Deserialize(Reload(stream)));

            Assert.Equal(expected, Describe(loaded));
            Assert.Contains("Saved (ID_1), single substitute Saved (ID_1)", expected);
            // The double space after the board name is the alias, which was never set and joins as
            // empty.
            Assert.Contains("ds1401_1  12345 00-11-22-33-44-55 192.168.140.5 769 Online pmConnNet DS1401 True", expected);
            Assert.Contains("LoadWP AlwaysCopyOverwrite Reconnect MeasurementDevice False False False", expected);
            // The members are listed as experiment name then display name, joined with ", ", in
            // the order they were serialized.
            Assert.Contains("application 7 app.rta, members ID_M1 Member 1, ID_M2 Member 2", expected);
        }

        [Fact]
        public void Load_AMemberSavedWithoutADescription_TakesNoPartName()
        {
            StandInHost host = StandInHost.Start();
            ExamplePlatform saved = NewPlatform(host, "Saved");
            // The description with two parts is put and then cleared with null before saving, so
            // the members are saved while having no description.
            host.PutVariableDescription(saved, host.VariablesManagement.CreateVariableDescription("Mp", "DS1401", new[] { "a", "b" }, new (string, double)[0]));
            host.PutVariableDescription(saved, null);
            DSSerializeExt stream = new DSSerializeExt();
            Assert.True(saved.Serialize(stream));
            host.RemovePlatform(saved);
            ExamplePlatform loaded = NewPlatform(host, "Platform");

            Assert.True(loaded.Deserialize(Reload(stream)));

            // IsProperty must return 0 for "VARDESCPARTNAME" on each of the two loaded members.
            Assert.Equal(new[] { 0, 0 }, loaded.Substitutes.Select(member => member.IsProperty("VARDESCPARTNAME")));
        }

        [Fact]
        public void Load_OldFormat_ReadsAssignmentSettingsAndMembers()
        {
            StandInHost host = StandInHost.Start();
            ExamplePlatform platform = NewPlatform(host, "Old");
            DSSerializeExt old = OldFormat(true, true);

            Assert.True(platform.Deserialize(Reload(old)));

            IAssignmentInfo assignment = platform.AssignmentInfo;
            // The old layout's AssignmentMode "0" must load as Offline, and PredefinedBehavior "1"
            // as LoadWP.
            Assert.Equal(("ds1401_1", "bench", "12345", PfmAssignmentMode.Offline), (assignment.BoardName, assignment.AliasName, assignment.SerialNumber, assignment.Mode));
            Assert.Equal(OnlineCalibrationBehavior.LoadWP, platform.GeneralSettings.StartOnlineCalibrationBehavior);
            Assert.Equal(new[] { "ID_M1 Member 1", "ID_M2 Member 2" }, Members(platform));
        }

        // A section that a saved platform lacks is not closed: the stream stays at the platform's section, and no member is lost.
        [Theory]
        [InlineData("new format without members")]
        [InlineData("old format without platform properties")]
        [InlineData("old format, member without properties")]
        public void Load_MissingSection_LeavesTheStreamAtThePlatformSection(string saved)
        {
            StandInHost host = StandInHost.Start();
            ExamplePlatform platform = NewPlatform(host, "Platform");
            DSSerializeExt written;
            // Rows: a new-format section with only an opened assignment section and no members
            // loads 0 members. An old-format section without the properties section, or whose
            // first member lacks its properties section, still loads both members.
            if (saved == "new format without members")
            {
                written = Program.PlatformSection("ID_7", "Loaded");
                written.NewSection(ExtensionNGBase.SerializeSectionAssignment);
            }
            else
            {
                written = OldFormat(saved != "old format without platform properties", saved != "old format, member without properties");
            }
            DSSerializeExt stream = Reload(written);

            platform.Deserialize(stream);

            Assert.Equal(ExtensionNGBase.SerializeSectionDevice, stream.SectionName);
            Assert.Equal(saved == "new format without members" ? 0 : 2, Members(platform).Count());
        }

        private static ExamplePlatform NewPlatform(StandInHost host, string name)
        {
            ExamplePlatform platform = host.AddPlatform(new ExamplePlatform(), name);
            // Create must succeed, or the rest of the test would act on a half-made platform.
            Assert.True(platform.Create(host.FeatureManager, null));
            return platform;
        }

        /// <summary>The old layout: the platform's properties, one section each with its value, and a device factory of member devices.</summary>
        private static DSSerializeExt OldFormat(bool platformProperties, bool firstMemberProperties)
        {
            // The flags drop the platform's properties section or the first member's empty
            // properties section; member 2 always has one. The returned stream is still inside the
            // platform section opened by PlatformSection.
            DSSerializeExt stream = Program.PlatformSection("ID_7", "Old");
            if (platformProperties)
            {
                stream.NewSection(ExtensionNGBase.SerializeSectionProperties);
                foreach (string[] property in new[] { new[] { "AssignmentBoardName", "ds1401_1" }, new[] { "AssignmentAliasName", "bench" },
                    new[] { "AssignmentSerialNumber", "12345" }, new[] { "AssignmentMode", "0" }, new[] { "PredefinedBehavior", "1" } })
                {
                    stream.NewSection(property[0]);
                    stream.WriteData(ExtensionNGBase.SerializeValue, property[1]);
                    stream.CloseSection();
                }
                stream.CloseSection();
            }
            stream.NewSection(ExtensionNGBase.SerializeSectionFactory);
            for (int member = 1; member <= 2; member++)
            {
                stream.NewSection(ExtensionNGBase.SerializeSectionDevice);
                stream.WriteData(ExtensionNGBase.SerializeDeviceName, "ID_M" + member);
                stream.WriteData(ExtensionNGBase.SerializeDeviceType, "1");
                stream.WriteData(ExtensionNGBase.SerializeDisplayName, "Member " + member);
                if (member == 2 || firstMemberProperties)
                {
                    stream.NewSection(ExtensionNGBase.SerializeSectionProperties);
                    stream.CloseSection();
                }
                stream.CloseSection();
            }
            stream.CloseSection();
            return stream;
        }

        /// <summary>Saves the stream to a file and loads it; the host opens the platform's section before the platform reads it.</summary>
        private static DSSerializeExt Reload(DSSerializeExt written)
        {
            // GetTempFileName creates the file and Save writes into it. The file is deleted once
            // OpenPlatformSection has returned, and the tests then read only the returned stream.
            string file = Path.GetTempFileName();
            written.Save(file);
            Assert.True(Program.OpenPlatformSection(file, out DSSerializeExt stream));
            File.Delete(file);
            return stream;
        }

        private static IEnumerable<string> Members(ExamplePlatform platform)
        {
            // FindAll with an always-true predicate takes every member in collection order.
            return ((IMultiprocessorPlatform)platform).Platforms.FindAll(p => true).Select(p => ((IPlatformObject)p).PoExperimentName + " " + ((IPlatformObject)p).PoDisplayName);
        }

        private static string Describe(ExamplePlatform platform)
        {
            IAssignmentInfo a = platform.AssignmentInfo;
            GeneralSettings s = platform.GeneralSettings;
            // Single throws unless the root has exactly one LoadableApplication child, so every
            // described platform needs the application node that the seeded section provides.
            IExperimentNode application = platform.Root.Children.Single(n => n.NodeType == "LoadableApplication");
            return string.Join(" ", platform.PoDisplayName, "(" + platform.PoExperimentName + "), single substitute", platform.SubstituteSingle.PoDisplayName,
                "(" + platform.SubstituteSingle.PoExperimentName + "), assignment", a.BoardName, a.AliasName, a.SerialNumber, a.MACAddress, a.NetClient, a.PortAddress, a.Mode,
                a.ConnectionType, a.PlatformType, a.TopologyCheck, "settings", s.StartOnlineCalibrationBehavior, s.ResumeOnlineCalibrationBehavior, s.AutomaticReconnectBehavior,
                s.MeasurementServiceType, s.DisplayStatusInformation, s.EnableResynchronizePlatform, s.EnablePlatform,
                "application", application.UniqueID, application.GetProperty("FilePath").Value + ", members", string.Join(", ", Members(platform)));
        }
    }
}
