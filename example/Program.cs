using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Host;
using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PlatformAdapterExample
{
    /// <summary>
    /// The host's part: starts a host session, creates a platform and runs one command a line from standard input
    /// (the command line, when given, is the first), printing what the library gives back.
    /// </summary>
    public static partial class Program
    {
        private static StandInHost host;
        private static ExamplePlatform platform;

        /// <summary>
        /// Static field initializers run before the static constructor's body, so this table exists
        /// when the Add methods put their entries into it. In close, Arg checks that a first word
        /// exists before it is compared again. The (Action) cast gives both branches of the
        /// conditional one delegate type.
        /// </summary>
        private static readonly Dictionary<string, Action<string[]>> Commands = new Dictionary<string, Action<string[]>>
        {
            ["create"] = Create,
            ["tree"] = _ => PrintNode(platform.Root, string.Empty),
            ["dispose"] = _ => Dispose(),
            ["hardware"] = args => AddHardware(args),
            ["assign"] = Assign,
            ["close"] = args => Run(Arg(args, 0, "experiment|project") == "project" ? host.Experiment.CloseProject
                : args[0] == "experiment" ? (Action)host.Experiment.CloseExperiment : throw new ArgumentException("close experiment or project")),
        };

        /// <summary>The commands of each job stand in a file of their own.</summary>
        static Program()
        {
            // Order matters only where two parts use the same key, because a later Add overwrites
            // an earlier entry.
            AddVariableDescriptionCommands();
            AddSaveLoadCommands();
            AddStateCommands();
            AddAssignmentCommands();
            AddCalibrationMeasurementCommands();
            AddApplicationCommands();
            AddDataLoggingCommands();
            AddMemberCommands();
            AddReconnectCommands();
            AddInitialDataCommands();
        }

        static partial void AddVariableDescriptionCommands();
        static partial void AddSaveLoadCommands();
        static partial void AddStateCommands();
        static partial void AddAssignmentCommands();
        static partial void AddCalibrationMeasurementCommands();
        static partial void AddApplicationCommands();
        static partial void AddDataLoggingCommands();
        static partial void AddMemberCommands();

        /// <summary>
        /// The attribute puts the main thread into a single-threaded COM apartment.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            host = StandInHost.Start(Directory.GetCurrentDirectory());
            // Arguments a and b are joined into the one line "a b", which runs before anything
            // read from standard input. With no arguments, input alone drives the session.
            IEnumerable<string> lines = args.Length > 0 ? new[] { string.Join(" ", args) } : Enumerable.Empty<string>();
            int failures = 0;
            foreach (string line in lines.Concat(ReadLines()))
            {
                // RemoveEmptyEntries folds runs of spaces, so a blank or space-only line gives no
                // words and is skipped without being echoed.
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                try
                {
                    if (!Commands.TryGetValue(words[0], out Action<string[]> command))
                    {
                        throw new ArgumentException("unknown command; commands: " + string.Join(", ", Commands.Keys));
                    }
                    // Without a platform, only commands that make one (create, load) or that work
                    // on the host alone get through.
                    if (platform == null && !new[] { "create", "load", "hardware", "mphardware", "hostsetting", "substitute", "initialdata" }.Contains(words[0]))
                    {
                        throw new InvalidOperationException("no platform; begin with: create <name> or load <file>");
                    }
                    // The command sees only the words after its name; for "rename 0 Slave" that is
                    // ["0", "Slave"].
                    command(words.Skip(1).ToArray());
                }
                catch (Exception e)
                {
                    // Any exception from the lookup, the guard or the command is counted and
                    // printed, and the next line still runs.
                    failures++;
                    Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
                }
            }
            // The platform left at the end is removed from the host. The exit code is 1 when any
            // line failed, else 0.
            Dispose();
            return failures == 0 ? 0 : 1;
        }

        /// <summary>
        /// Lines are read lazily, so each command runs before the next line is read, and the
        /// session ends at end of input.
        /// </summary>
        private static IEnumerable<string> ReadLines()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                yield return line;
            }
        }

        /// <summary>
        /// A missing positional argument becomes an ArgumentException that names it; Arg(new
        /// string[0], 0, "name") throws "missing name".
        /// </summary>
        private static string Arg(string[] args, int index, string name)
        {
            return index < args.Length ? args[index] : throw new ArgumentException("missing " + name);
        }

        /// <summary>hardware &lt;name&gt; [ip] [serial] [mac]: a DS1401 board the host finds plugged.</summary>
        private static HardwarePlatform AddHardware(string[] args) =>
            host.AddHardwarePlatform(Arg(args, 0, "name"), PfmPlatformType.DS1401, args.ElementAtOrDefault(2), args.ElementAtOrDefault(1), args.ElementAtOrDefault(3));

        /// <summary>Disposes the platform and puts a new one into the experiment under that name.</summary>
        private static bool NewPlatform(string name)
        {
            // The old platform is removed from the host before the new one is added and created
            // with the host's feature manager, so only one exists at a time.
            Dispose();
            platform = host.AddPlatform(new ExamplePlatform(), name);
            return platform.Create(host.FeatureManager, null);
        }

        /// <summary>create &lt;name&gt;: a new platform in the experiment under that name.</summary>
        private static void Create(string[] args)
        {
            bool created = NewPlatform(Arg(args, 0, "name"));
            Console.WriteLine("created: " + created + ", id " + platform.PoExperimentName + ", name " + platform.PoDisplayName);
        }

        /// <summary>
        /// Does nothing without a platform, so Main can call it at the end whatever came before.
        /// The name is read before removal. Setting platform to null makes later commands hit the
        /// guard in Main.
        /// </summary>
        private static void Dispose()
        {
            if (platform != null)
            {
                string name = platform.PoDisplayName;
                host.RemovePlatform(platform);
                platform = null;
                Console.WriteLine("disposed: " + name);
            }
        }

        /// <summary>assign &lt;hardware name&gt;: assigns the platform to a hardware platform the host knows; assign - takes it away.</summary>
        private static void Assign(string[] args)
        {
            string name = Arg(args, 0, "hardware name");
            // The dash sends null, which takes the assignment away. Any other name must be a board
            // the host knows, or Hardware throws before anything changes.
            platform.SetAssignedPlatform(name == "-" ? null : Hardware(name));
            Console.WriteLine("assigned platform: " + platform.AssignedPlatformInternal?.PoName);
        }

        /// <summary>A hardware platform the host knows, by name.</summary>
        private static HardwarePlatform Hardware(string name) =>
            host.HardwarePlatforms.FirstOrDefault(h => h.PoName == name) ?? throw new ArgumentException("no hardware platform " + name);

        /// <summary>
        /// Prints the tree depth first, two spaces deeper for each level, with each node's context
        /// menu under it marked by a bar.
        /// </summary>
        private static void PrintNode(IExperimentNode node, string indent)
        {
            Console.WriteLine(indent + node.NodeDisplayText + " (" + node.NodeType + ", icon " + node.NodeIcon + ", state " + node.StateIcon
                + (node.EnabledState ? string.Empty : ", disabled") + ")");
            PrintMenu(node.ContextMenu?.MenuItems, indent + "  | ");
            foreach (IExperimentNode child in node.Children)
            {
                PrintNode(child, indent + "  ");
            }
        }

        private static void PrintMenu(IEnumerable<IExperimentNodeContextMenuItem> items, string indent)
        {
            // A missing menu or missing sub-items count as empty, which is where the recursion
            // stops.
            foreach (IExperimentNodeContextMenuItem item in items ?? Enumerable.Empty<IExperimentNodeContextMenuItem>())
            {
                Console.WriteLine(indent + "[" + item.CommandID + "] " + item.DisplayText + (item.Enabled ? string.Empty : " (disabled)"));
                PrintMenu(item.SubItems, indent + "  ");
            }
        }
    }
}
