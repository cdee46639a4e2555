using System;
using System.Globalization;
using System.Linq;
using torneTec.Common.BasicVarDesc;
using torneTec.PlatformAdapterObjects;

namespace torneTec.PlatformAdapterExample
{
    public static partial class Program
    {
        static partial void AddVariableDescriptionCommands()
        {
            Commands["vardesc"] = PutVariableDescription;
        }

        /// <summary>
        /// vardesc &lt;name&gt; &lt;sdf platform type&gt; [part ...] [raster@seconds ...]: loads a variable description of one
        /// part (a single system) or several (one member each); vardesc - takes it away.
        /// </summary>
        private static void PutVariableDescription(string[] args)
        {
            if (Arg(args, 0, "name") == "-")
            {
                host.PutVariableDescription(platform, null);
            }
            else
            {
                string[] parts = args.Skip(2).Where(a => !a.Contains("@")).DefaultIfEmpty(args[0]).ToArray();
                var rasters = args.Skip(2).Where(a => a.Contains("@"))
                    .Select(a => (a.Split('@')[0], double.Parse(a.Split('@')[1], CultureInfo.InvariantCulture))).ToList();
                var description = host.VariablesManagement.CreateVariableDescription(args[0], Arg(args, 1, "sdf platform type"), parts, rasters);
                Console.WriteLine("supported: " + host.PutVariableDescription(platform, description));
            }
            Console.WriteLine("variable description: " + (platform.LegacyVariableDescription as IVDVariableDescription)?.Information.Name
                + (platform.LegacyVariableDescription == null ? "none" : platform.IsSingleSystem ? ", single system" : ", multi-processor system")
                + ", measurement service " + platform.GeneralSettings.MeasurementServiceType);
            foreach (PlatformBaseSubstitute substitute in platform.Substitutes)
            {
                Console.WriteLine("  " + substitute.PoDisplayName + " (" + substitute.PoExperimentName + "): "
                    + (substitute.LegacyVariableDescription?.Information.Name ?? "no part"));
            }
        }
    }
}
