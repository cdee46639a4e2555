/*
 * Builds a variable description group in memory from the command arguments, with one part per
 * argument, and runs RasterSubstitutionProcessor over it. The result is printed three ways: the
 * processor's usable and unsuitable raster keys, each part's rasters after substitution, and the
 * measurement rasters that RasterConfigurations makes from MemberRasters. ParseRaster turns each
 * raster text into a RasterInfoClass through the RateUnits table, and FormatRate maps a unit back
 * through the same table. AddVariableDescriptionCommands registers this command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using torneTec.Common.BasicVarDesc;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformAdapterObjects.Substitution;

namespace torneTec.PlatformAdapterExample
{
    public static partial class Program
    {
        /// <summary>Unit suffix to the unit type index of a raster rate.</summary>
        private static readonly Dictionary<string, int> RateUnits = new Dictionary<string, int>
        {
            ["ns"] = -9, ["us"] = -6, ["ms"] = -3, ["s"] = 0, ["min"] = 2, ["h"] = 3, ["d"] = 4, ["w"] = 5, ["mo"] = 6, ["y"] = 7,
        };

        /// <summary>
        /// substitute &lt;member&gt; &lt;member&gt; ...: each member is a comma-separated list of rasters
        /// <c>[name=]rate[:block][:temp]</c> (a rate with its unit, e.g. 10ms; the name defaults to the rate; variant
        /// rasters unless :block; :temp for a raster the host marks temporary). Runs the raster substitution over the
        /// members' parts of a variable description and prints the measurement rasters of the multi-processor system.
        /// </summary>
        static void AddSubstitutionCommands()
        {
            Commands["substitute"] = args =>
            {
                VariableDescriptionGroupClass group = new VariableDescriptionGroupClass();
                // With no arguments, the throw expression raises ArgumentException before any part
                // is built.
                foreach (string member in args.Length > 0 ? args : throw new ArgumentException("missing member rasters"))
                {
                    VariableDescriptionClass part = new VariableDescriptionClass();
                    // Parts are named Member1, Member2 and so on from the group's current count,
                    // which group.Add raises. MemberRasters later uses these names as keys.
                    part.InformationData.Name = "Member" + (group.Parts.Count + 1);
                    foreach (string raster in member.Split(','))
                    {
                        // Raster IDs count from 1 within each part, so "10ms,100ms" gives IDs 1
                        // and 2.
                        part.Rasters.Add(ParseRaster(raster, part.Rasters.Count + 1));
                    }
                    // Add also sets the part's Parent to the group.
                    group.Add(part);
                }

                RasterSubstitutionProcessor processor = new RasterSubstitutionProcessor(group);
                processor.PerformSubstitution();
                Console.WriteLine("usable: " + string.Join(", ", processor.MPRasters.Keys) + "; unsuitable: " + string.Join(", ", processor.UnsuitableRasters.Keys));

                foreach (IVDVariableDescription part in group.Parts)
                {
                    IEnumerable<IVDRasterInfo> infos = part.RasterInfos.Cast<IVDRasterInfo>();
                    // ParseRaster only ever sets Temporary to 0 or -1, so a raster showing 1 here
                    // did not get that value from parsing.
                    Console.WriteLine(part.Information.Name + ": " + string.Join(", ", infos.Select(r => r.Name + " " + FormatRate(r.Rate, r.UnitType) + " " + r.RasterType + (r.Temporary == 1 ? " (substituted)" : string.Empty))));
                }

                foreach (RasterConfiguration raster in new RasterConfigurations(MemberRasters(group)))
                {
                    // Rate is printed in round-trip ("R") format and labelled as seconds.
                    Console.WriteLine("measurement raster " + raster.Name + ": " + raster.Rate.ToString("R", CultureInfo.InvariantCulture) + " s, " + raster.Capabilities + ", members " + string.Join(" ", raster.SupportingMembers));
                }
            };
        }

        /// <summary>The rasters of each member's part, by member name, as the measurement rasters are made from them.</summary>
        public static MCRasterInfos MemberRasters(VariableDescriptionGroupClass group)
        {
            MCRasterInfos rasters = new MCRasterInfos();
            foreach (IVDVariableDescription part in group.Parts)
            {
                // Each part's rasters are copied into SimpleRasterInfo objects under the part's
                // name. RasterID is cast to uint.
                rasters.Add(part.Information.Name, new SCRasterInfos(part.RasterInfos.Cast<IVDRasterInfo>().Select(r => new SimpleRasterInfo(r.Name, (uint)r.RasterID, r.Rate, r.Description, r.RasterType, r.UnitType, false))));
            }
            return rasters;
        }

        private static RasterInfoClass ParseRaster(string text, int id)
        {
            string[] parts = text.Split(':');
            // The rate is the text after the first '='. With no '=', IndexOf returns -1, so the
            // Substring starts at 0 and takes the whole segment. For example, "fast=10ms:block"
            // gives the segments "fast=10ms" and "block", the rate "10ms" and the name "fast".
            string rate = parts[0].Substring(parts[0].IndexOf('=') + 1);
            // The pattern is digits and dots followed by lowercase letters: "10ms" splits into
            // "10" and "ms", and "1.5h" gives 1.5 with unit 3. Text such as "10 ms" or "10MS" does
            // not match.
            Match match = Regex.Match(rate, @"^([0-9.]+)([a-z]+)$");
            // The suffix must also be a key of RateUnits, so "10x" is rejected even though it
            // matches the pattern.
            if (!match.Success || !RateUnits.TryGetValue(match.Groups[2].Value, out int unit))
            {
                throw new ArgumentException("not a rate with a unit (" + string.Join(" ", RateUnits.Keys) + "): " + rate);
            }
            // The flags are found by whole-segment matching in any order, so "10ms:temp:block" and
            // "10ms:block:temp" are the same. Without a name, the rate text itself ("10ms")
            // becomes the name.
            return new RasterInfoClass
            {
                Name = parts[0].Contains("=") ? parts[0].Substring(0, parts[0].IndexOf('=')) : rate,
                Rate = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture),
                UnitType = (VDUnitTypeConstants)unit,
                RasterType = parts.Contains("block") ? VDRasterTypeConstants.VD_BLOCK_RASTER : VDRasterTypeConstants.VD_VARIANT_RASTER,
                RasterID = id,
                Temporary = parts.Contains("temp") ? -1 : 0,
            };
        }

        private static string FormatRate(double rate, VDUnitTypeConstants unit)
        {
            // The suffix is found by searching RateUnits for the unit's value, so 10 with unit -3
            // prints "10ms". A unit missing from the table gives a null key, and the rate then
            // prints with no suffix.
            return rate.ToString(CultureInfo.InvariantCulture) + RateUnits.FirstOrDefault(u => u.Value == (int)unit).Key;
        }
    }
}
