/*
 * Registers the vardesc, rasterservice and raster commands, along with the substitution command.
 * vardesc builds a description through host.VariablesManagement, hands it to the platform with
 * host.PutVariableDescription, and then lists the platform's substitutes and their parts.
 * rasterservice and raster work on whatever description the platform then holds in
 * LegacyVariableDescription. raster sends one measurement request for a named member and prints
 * the rasters that the DAQ system and the member's device hold afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.PlatformAdapterObjects;

namespace torneTec.PlatformAdapterExample
{
    public static partial class Program
    {
        static partial void AddVariableDescriptionCommands()
        {
            Commands["vardesc"] = PutVariableDescription;
            Commands["rasterservice"] = RasterService;
            Commands["raster"] = Raster;
            AddSubstitutionCommands();
        }

        /// <summary>rasterservice create|remove: the raster service of the platform's variable description.</summary>
        private static void RasterService(string[] args)
        {
            // The as cast gives null when no description is loaded or when it has another type,
            // and that null is passed on.
            IVDVariableDescription description = platform.LegacyVariableDescription as IVDVariableDescription;
            // Any first argument other than "remove" creates the raster service.
            if (Arg(args, 0, "create|remove") == "remove")
            {
                platform.RemoveRasterService(description);
                return;
            }
            // CreateRasterService runs between BeginSequence and EndSequence of a Reload sequence.
            // The context returned by BeginSequence holds the RasterService that is printed
            // afterwards.
            var context = host.Tool.BeginSequence(torneTec.ControlDeskSequenceController.Enums.SequenceTypes.Reload);
            platform.CreateRasterService(description, context);
            host.Tool.EndSequence();
            Console.WriteLine("rasters: " + string.Join(", ", context.RasterService.Rasters.Select(r => r.Name + "@" + r.SamplingPeriod.ToString(CultureInfo.InvariantCulture))));
        }

        /// <summary>
        /// raster &lt;member&gt; add|remove|signal|unsignal|config|unconfig &lt;raster&gt; [key|signal]: what the member's
        /// measurement asks of its raster; the platform routes it to the DAQ system or the member's device (a single system's
        /// through the platform's experiment facade).
        /// </summary>
        private static void Raster(string[] args)
        {
            string name = Arg(args, 0, "member");
            // The member is found by an exact match on PoDisplayName, and the first match wins.
            PlatformBaseSubstitute member = platform.Substitutes.FirstOrDefault(s => s.PoDisplayName == name) ?? throw new ArgumentException("no member " + name);
            // The host addresses a single system through the platform's device, the experiment facade.
            IDeviceMeasurement measurement = platform.IsSingleSystem ? platform.ExperimentFacade : (IDeviceMeasurement)member;
            // The raster name is the third argument, after the member and the action.
            string rasterName = Arg(args, 2, "raster");
            int result;
            // created stays null unless add or signal sets it, and only then is a name printed.
            string created = null;
            // Any action not matched by a case, including "unconfig" or a misspelling, falls to
            // default and removes a raster configuration.
            switch (Arg(args, 1, "add|remove|signal|unsignal|config|unconfig"))
            {
                case "add":
                    // The raster is looked up by name in the member's own part. The throw fires
                    // when the member has no part or no raster of that name.
                    IVDRasterInfo raster = member.LegacyVariableDescription?.RasterInfos.Item(rasterName) ?? throw new ArgumentException("no raster " + rasterName);
                    result = measurement.AddMeasurementRaster(raster, out created);
                    break;
                case "remove":
                    result = measurement.RemoveMeasurementRaster(rasterName);
                    break;
                case "signal":
                    result = measurement.AddMeasurementSignal(null, null, rasterName, Arg(args, 3, "key"), out created);
                    break;
                case "unsignal":
                    result = measurement.RemoveMeasurementSignal(rasterName, Arg(args, 3, "signal"));
                    break;
                case "config":
                    result = ((IMeasurementConfiguration)measurement).AddRasterConfiguration(rasterName, new object());
                    break;
                default:
                    result = ((IMeasurementConfiguration)measurement).RemoveRasterConfiguration(rasterName);
                    break;
            }
            StandInDevice device = (StandInDevice)member.ComDevice;
            // DAQ rasters are listed only when MembersDaqSystem is a DSCDaqMpSystem. The device's
            // rasters are always those of the named member, even for a single system, where the
            // request went to the facade.
            Console.WriteLine("result " + result + (created == null ? string.Empty : ", name " + created)
                + ", DAQ system rasters: " + (platform.MembersDaqSystem is torneTec.DAQServices.DSCDaqMpSystem daq ? Rasters(daq.Rasters)
                + "; members: " + string.Join(", ", daq.Members.Select(m => "'" + m.Key + "' " + m.Value)) : "no DAQ system")
                + ", device rasters: " + Rasters(device.Rasters) + ", configured: " + string.Join(" ", device.RasterConfigurations.Keys));
        }

        /// <summary>
        /// Each raster prints as its key followed by its list in brackets, for example "r1[a b]".
        /// </summary>
        private static string Rasters(IEnumerable<KeyValuePair<string, List<string>>> rasters) =>
            string.Join(", ", rasters.Select(r => r.Key + "[" + string.Join(" ", r.Value) + "]"));

        /// <summary>
        /// vardesc &lt;name&gt; &lt;sdf platform type&gt; [part ...] [raster@seconds[@type] ...]: loads a variable description of one
        /// part (a single system) or several (one member each); vardesc - takes it away.
        /// </summary>
        private static void PutVariableDescription(string[] args)
        {
            if (Arg(args, 0, "name") == "-")
            {
                // Passing null takes the description away.
                host.PutVariableDescription(platform, null);
            }
            else
            {
                string[] parts = args.Skip(2).Where(a => !a.Contains("@")).DefaultIfEmpty(args[0]).ToArray();
                string[][] rasterSpecs = args.Skip(2).Where(a => a.Contains("@")).Select(a => a.Split('@')).ToArray();
                var rasters = rasterSpecs.Select(r => (r[0], double.Parse(r[1], CultureInfo.InvariantCulture))).ToList();
                var description = host.VariablesManagement.CreateVariableDescription(args[0], Arg(args, 1, "sdf platform type"), parts, rasters);
                // A raster given as name@seconds@type has that raster type in every part.
                foreach (string[] spec in rasterSpecs.Where(r => r.Length > 2))
                {
                    foreach (VariableDescriptionClass part in description.Container.VariableDescriptions.Select(p => p.Legacy))
                    {
                        // Enum.Parse takes a member name such as VD_BLOCK_RASTER, is
                        // case-sensitive and throws for any other text.
                        part.RasterInfos.Item(spec[0]).RasterType = (VDRasterTypeConstants)Enum.Parse(typeof(VDRasterTypeConstants), spec[2]);
                    }
                }
                Console.WriteLine("supported: " + host.PutVariableDescription(platform, description));
            }
            // A missing description prints an empty name followed by "none".
            Console.WriteLine("variable description: " + (platform.LegacyVariableDescription as IVDVariableDescription)?.Information.Name
                + (platform.LegacyVariableDescription == null ? "none" : platform.IsSingleSystem ? ", single system" : ", multi-processor system")
                + ", measurement service " + platform.GeneralSettings.MeasurementServiceType);
            foreach (PlatformBaseSubstitute substitute in platform.Substitutes)
            {
                // A substitute without a part of its own prints "no part".
                Console.WriteLine("  " + substitute.PoDisplayName + " (" + substitute.PoExperimentName + "): "
                    + (substitute.LegacyVariableDescription?.Information.Name ?? "no part"));
            }
        }
    }
}
