using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Serialization;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformAdapterObjects;

namespace torneTec.PlatformAdapterExample
{
    /// <summary>Saves the platform's configuration to a file and loads one into a fresh platform.</summary>
    public static partial class Program
    {
        static partial void AddSaveLoadCommands()
        {
            Commands["save"] = Save;
            Commands["load"] = Load;
        }

        /// <summary>save &lt;file&gt;: the platform serializes itself into a new section stream, which is saved to the file.</summary>
        private static void Save(string[] args)
        {
            DSSerializeExt stream = new DSSerializeExt();
            bool serialized = platform.Serialize(stream);
            stream.Save(Arg(args, 0, "file"));
            Console.WriteLine("saved: " + serialized);
        }

        /// <summary>A stream opened at a platform's section as the library writes it, with the platform's id and name.</summary>
        public static DSSerializeExt PlatformSection(string id, string name)
        {
            DSSerializeExt stream = new DSSerializeExt();
            stream.NewSection(ExtensionNGBase.SerializeSectionFactory);
            stream.NewSection(ExtensionNGBase.SerializeSectionDevice);
            stream.WriteData(ExtensionNGBase.SerializeDeviceName, id);
            stream.WriteData(ExtensionNGBase.SerializeDisplayName, name);
            return stream;
        }

        /// <summary>Loads a configuration file and opens the platform's section in it, as the host does before the platform reads it.</summary>
        public static bool OpenPlatformSection(string file, out DSSerializeExt stream)
        {
            stream = DSSerializeExt.Load(file);
            string factory = ExtensionNGBase.SerializeSectionFactory, device = null;
            return stream.OpenSection(ref factory) == 0 && stream.OpenSection(ref device) == 0;
        }

        /// <summary>load &lt;file&gt;: a fresh platform reads the platform section of the file (the host opens it first).</summary>
        private static void Load(string[] args)
        {
            bool opened = OpenPlatformSection(Arg(args, 0, "file"), out DSSerializeExt stream);
            NewPlatform("Platform");
            Console.WriteLine("loaded: " + (opened && platform.Deserialize(stream)) + ", id " + platform.PoExperimentName + ", name " + platform.PoDisplayName);
            IAssignmentInfo a = platform.AssignmentInfo;
            Console.WriteLine("assignment: board " + a.BoardName + ", alias " + a.AliasName + ", serial " + a.SerialNumber + ", type " + a.PlatformType
                + ", mode " + a.Mode + ", connection " + a.ConnectionType + ", port " + a.PortAddress + ", MAC " + a.MACAddress
                + ", net client " + a.NetClient + ", topology check " + a.TopologyCheck);
            GeneralSettings s = platform.GeneralSettings;
            Console.WriteLine("settings: start " + s.StartOnlineCalibrationBehavior + ", resume " + s.ResumeOnlineCalibrationBehavior
                + ", reconnect " + s.AutomaticReconnectBehavior + ", measurement service " + s.MeasurementServiceType
                + ", status information " + s.DisplayStatusInformation + ", resynchronize " + s.EnableResynchronizePlatform + ", enabled " + s.EnablePlatform);
            foreach (IExperimentNode node in platform.Root.Children.Where(n => n.NodeType == "LoadableApplication"))
            {
                Console.WriteLine("application: " + node.UniqueID + " " + node.GetProperty("FilePath")?.Value);
            }
            PlatformBaseSubstitute single = platform.SubstituteSingle;
            IEnumerable<PlatformBaseSubstitute> members = ((IMultiprocessorPlatform)platform).Platforms.FindAll(p => true).OfType<PlatformBaseSubstitute>();
            foreach (PlatformBaseSubstitute member in members.Prepend(single).Where(m => m != null))
            {
                Console.WriteLine((member == single ? "single substitute" : "member") + ": id " + member.PoExperimentName + ", name " + member.PoDisplayName
                    + ", type " + member.PlatformType + ", part " + member.VariableDescriptionPartName);
            }
        }
    }
}
