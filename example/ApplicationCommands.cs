/*
 * Registers console commands for the platform's loadable applications and its experiment-tree
 * nodes in the shared Commands table, each handler taking the command's argument array.
 * Application commands reach the automation collection through the Applications property. Automate
 * wraps those calls so that a COMException is printed instead of ending the command, and then
 * prints the collection's count. LoadApps writes a configuration with ApplicationsConfiguration
 * and then deserialises the platform from that same file. Node commands call ShowTree first, so
 * the host shows the platform's tree before its nodes are searched. Invoke sends a command id
 * either through the platform or through the node's flattened context menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.Common.Serialization;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterObjects;
using torneTec.ToolAutomation.ControlDeskNG;

namespace torneTec.PlatformAdapterExample
{
    /// <summary>The platform's applications and its experiment tree with the menus.</summary>
    public static partial class Program
    {
        /// <summary>
        /// Each entry maps a command word to a handler. Most handlers find their target through
        /// App, ActiveApp or Node, which throw ArgumentException when a name matches nothing.
        /// </summary>
        static partial void AddApplicationCommands()
        {
            Commands["loadapps"] = LoadApps;
            // ShowTree returns the platform it has just shown, so its result feeds PrintApps
            // directly.
            Commands["apps"] = _ => PrintApps(ShowTree());
            // Print takes an IXaActiveLoadableApplication, so whatever Add returns is printed that
            // way, and a null result prints as none.
            Commands["addapp"] = args => Automate(() => Print("added", Applications.Add(Arg(args, 0, "file"))));
            Commands["activateapp"] = args => Automate(() => Print("active", App(args).Activate()));
            Commands["removeapp"] = args => Automate(() => App(args).Remove());
            // The name is optional here; with none, ActiveApp falls back to the platform's active
            // application.
            Commands["reloadapp"] = args => Automate(() => ActiveApp(args.ElementAtOrDefault(0)).Reload());
            // The file comes first and the optional application second. So "replaceapp new.file"
            // replaces in the active application, and "replaceapp new.file 1" replaces in the
            // application at index 1.
            Commands["replaceapp"] = args => Automate(() => ActiveApp(args.ElementAtOrDefault(1)).Replace(Arg(args, 0, "file")));
            // A node without a context menu passes null items to PrintMenu.
            Commands["menu"] = args => PrintMenu(Node(args).ContextMenu?.MenuItems, "| ");
            Commands["invoke"] = Invoke;
            Commands["find"] = args =>
            {
                string text = args.FirstOrDefault();
                // With no argument the predicate is null. With one, a node matches when its shown
                // name contains the text, ignoring case, so "app" matches a node shown as "MyApp".
                foreach (IExperimentNode node in ShowTree().FindNodes(text == null ? null : (Predicate<IExperimentNode>)(n => NodeName(n).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)))
                {
                    // Both the shown name and the internal Name are printed, so the two can be
                    // told apart when they differ.
                    Console.WriteLine(node.NodeType + ": " + NodeName(node) + " [" + node.Name + "]");
                }
            };
        }

        /// <summary>Runs an automation call; an error the library turns into a COM exception is printed with the count of applications after it.</summary>
        private static void Automate(Action call)
        {
            // Only COMException is caught. ArgumentException from App or ActiveApp, or any other
            // error, passes through and skips the count line.
            try
            {
                call();
            }
            catch (COMException e)
            {
                Console.WriteLine("refused: " + e.Message);
            }
            // The count is printed after both a successful call and a refused one, so the effect
            // of add or remove shows either way.
            Console.WriteLine("applications: " + Applications.Count);
        }

        /// <summary>
        /// The getter casts the platform's collection on every read, so it follows whatever the
        /// platform field holds at that moment.
        /// </summary>
        private static IXaLoadableApplications Applications => (IXaLoadableApplications)platform.LoadableApplications;

        /// <summary>loadapps &lt;configuration file&gt; &lt;application file&gt;...: saves a configuration of the platform with these
        /// applications to the file, then loads the platform from it.</summary>
        private static void LoadApps(string[] args)
        {
            // The first word is the configuration file and every later word is an application
            // file. Skip(1) keeps those files in order, so they get ids 1, 2, ... in that order.
            ApplicationsConfiguration(platform, args.Skip(1)).Save(Arg(args, 0, "configuration file"));
            // The && short-circuits: if the platform section cannot be opened, Deserialize is
            // never called and loaded is false.
            bool loaded = OpenPlatformSection(args[0], out DSSerializeExt read) && platform.Deserialize(read);
            // The tree is shown again after loading so the new application nodes are named before
            // they are counted.
            ShowTree();
            Console.WriteLine("loaded: " + loaded + ", applications " + platform.GetAllApplications().Count());
        }

        /// <summary>A configuration of the platform as the library writes it: its names, no assignment, and these applications,
        /// each an id (1, 2, ...) and its file path.</summary>
        public static DSSerializeExt ApplicationsConfiguration(IPlatformObject platform, IEnumerable<string> applicationFiles)
        {
            // The configuration starts from a platform section holding the experiment name and the
            // display name.
            DSSerializeExt written = PlatformSection(platform.PoExperimentName, platform.PoDisplayName);
            // An assignment section is opened and closed at once, so the file holds an empty
            // assignment.
            written.NewSection(ExtensionNGBase.SerializeSectionAssignment);
            written.CloseSection();
            written.NewSection("applications");
            // The id is incremented before it is written, so the first file gets UniqueID 1. With
            // no files, the applications section holds no pairs.
            int id = 0;
            foreach (string file in applicationFiles)
            {
                written.NewSection("UniqueIDFilePathPair");
                written.WriteData("UniqueID", (++id).ToString());
                written.WriteData("FilePath", file);
                written.CloseSection();
            }
            return written;
        }

        /// <summary>The host shows the platform's tree (as after loading an experiment), which names its application nodes.</summary>
        private static ExamplePlatform ShowTree()
        {
            host.Navigator.Show(platform);
            return platform;
        }

        private static void PrintApps(ExamplePlatform platform)
        {
            Console.WriteLine("applications: " + Applications.Count);
            // The collection is walked with a non-generic IEnumerator, so each Current must be
            // cast.
            IEnumerator apps = Applications.GetEnumerator();
            while (apps.MoveNext())
            {
                IXaLoadableApplication app = (IXaLoadableApplication)apps.Current;
                // The file date is printed in the "u" sortable format, and only the active
                // application gets the ", active" suffix.
                Console.WriteLine("  " + app.Name + ": " + app.FullName + ", source " + app.SourceFullName + ", date " + app.FileDateTime.ToString("u") + (app.Active ? ", active" : string.Empty));
            }
            // The platform may have no active application, which Print shows as none.
            Print("active", (IXaActiveLoadableApplication)platform.ActiveLoadableApplication);
            Console.WriteLine("active needs reload: " + platform.ActiveApplicationNeedsToBeReloaded());
        }

        private static void Print(string what, IXaActiveLoadableApplication app)
        {
            Console.WriteLine(what + ": " + (app == null ? "none" : app.Name + " (" + app.FullName + ")"));
        }

        /// <summary>
        /// The automation wrapper of the active application; of the named one (name or index) the wrapper the platform gives
        /// an active application, since the licence lets none become active.
        /// </summary>
        private static IXaActiveLoadableApplication ActiveApp(string name)
        {
            if (name == null)
            {
                // With no name the platform's active application is used; if there is none, the
                // command fails with InvalidOperationException.
                return (IXaActiveLoadableApplication)platform.ActiveLoadableApplication ?? throw new InvalidOperationException("no active application; name one");
            }
            IExperimentNode[] nodes = platform.GetAllApplications().Cast<IExperimentNode>().ToArray();
            // Numeric text is a zero-based index into all applications, and an index out of range
            // gives null. Any other text must equal a node's Name exactly, case-sensitive. So "0"
            // always picks the first application, even if some application is named "0".
            IExperimentNode node = int.TryParse(name, out int index) ? nodes.ElementAtOrDefault(index) : nodes.FirstOrDefault(n => n.Name == name);
            // A new wrapper is built around the found node on each call.
            return new XaActiveLoadableApplication(platform, node ?? throw new ArgumentException("no application " + name));
        }

        private static IXaLoadableApplication App(string[] args)
        {
            string name = Arg(args, 0, "application name");
            // Numeric text reaches Item as an int index and other text as a name. A null result
            // becomes ArgumentException.
            return Applications.Item(int.TryParse(name, out int index) ? (object)index : name) ?? throw new ArgumentException("no application " + name);
        }

        /// <summary>
        /// An empty or null display text falls back to the node's Name.
        /// </summary>
        private static string NodeName(IExperimentNode node) => string.IsNullOrEmpty(node.NodeDisplayText) ? node.Name : node.NodeDisplayText;

        private static IExperimentNode Node(string[] args)
        {
            string name = Arg(args, 0, "node name");
            // A node matches when its shown name starts with the text, ignoring case, or when its
            // Name equals the text exactly. The first match in FindNodes order wins, so a short
            // prefix can select an earlier node than intended.
            return ShowTree().FindNodes(n => NodeName(n).StartsWith(name, StringComparison.OrdinalIgnoreCase) || n.Name == name).FirstOrDefault()
                ?? throw new ArgumentException("no node " + name);
        }

        /// <summary>invoke &lt;node name&gt; &lt;command id&gt;: the host invokes that item of the node's context menu.</summary>
        private static void Invoke(string[] args)
        {
            IExperimentNode node = Node(args);
            int id = int.Parse(Arg(args, 1, "command id"));
            // For a node whose Source is a platform object, the id goes through the platform's
            // InvokeMenuCommand, which returns a result. For any other node, the matching menu
            // item is invoked itself.
            if (node.Source is IPlatformObject)
            {
                object result = platform.InvokeMenuCommand(node, id);
                // A dictionary result prints as key=value pairs joined by commas, for example
                // "a=1, b=2". A null result prints none.
                Console.WriteLine("result: " + (result is IDictionary values ? string.Join(", ", values.Keys.Cast<object>().Select(k => k + "=" + values[k])) : result ?? "none"));
                return;
            }
            // Submenus are searched too, and the first item in pre-order with the id wins.
            IExperimentNodeContextMenuItem item = Flatten(node.ContextMenu?.MenuItems).FirstOrDefault(i => i.CommandID == id) ?? throw new ArgumentException("no menu item " + id);
            item.Invoke();
            Console.WriteLine("invoked: " + item.DisplayText);
        }

        /// <summary>
        /// Each item is yielded before its sub-items, recursively. A null list, at the top or in
        /// any SubItems, yields nothing.
        /// </summary>
        private static IEnumerable<IExperimentNodeContextMenuItem> Flatten(IEnumerable<IExperimentNodeContextMenuItem> items) =>
            (items ?? Enumerable.Empty<IExperimentNodeContextMenuItem>()).SelectMany(i => new[] { i }.Concat(Flatten(i.SubItems)));
    }
}
