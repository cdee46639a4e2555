/*
 * Console commands that inspect and change the members of a multi-processor platform and its I/O
 * platforms, and that show or set properties the way a property grid would. Member commands take a
 * position or a name through Index. They reach members both through the host's collection (the
 * platform cast to IMultiprocessorPlatform) and through the automation facade, and print the two
 * side by side. All of them use the shared platform field, so a platform must exist first; only
 * mphardware is let through by the main loop without one.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PlatformAdapterExample
{
    public static partial class Program
    {
        /// <summary>
        /// Each entry goes into the shared Commands table, where a key already present is
        /// overwritten. rename reprints the list so the new name shows at once. mphardware adds a
        /// board as the hardware command does and then gives it an MpSystem node.
        /// </summary>
        static partial void AddMemberCommands()
        {
            Commands["members"] = _ => ListMembers();
            Commands["member"] = ShowMember;
            Commands["rename"] = args => { platform.Platforms.Rename(Index(Arg(args, 0, "member")), Arg(args, 1, "new name")); ListMembers(); };
            Commands["mphardware"] = args => AddHardware(args).AddNode("MpSystem");
            Commands["ioplatform"] = args => Hardware(Arg(args, 0, "hardware name")).IOPlatforms.Items.Add(new IOPlatform(Arg(args, 1, "name"), Arg(args, 2, "type")));
            Commands["ioplatforms"] = _ => ListIOPlatforms();
            Commands["grid"] = args => PrintGrid(GridObject(args.ElementAtOrDefault(0)));
            Commands["gridset"] = SetGridProperty;
        }

        /// <summary>A number is a position, anything else a name.</summary>
        private static object Index(string arg) => int.TryParse(arg, out int index) ? (object)index : arg;

        /// <summary>members: each member by position, as the host's collection and automation give it.</summary>
        private static void ListMembers()
        {
            // Both counts are printed together so a difference between them shows. The loop reads
            // automation by the same position i as the host collection.
            IPlatformCollection members = ((IMultiprocessorPlatform)platform).Platforms;
            IPmPlatforms automation = platform.Platforms;
            Console.WriteLine("members: " + members.Count + ", automation: " + automation.Count);
            for (int i = 0; i < members.Count; i++)
            {
                IPlatformObject member = (IPlatformObject)members.Item(i);
                Console.WriteLine("  [" + i + "] " + member.PoDisplayName + " (" + member.PoExperimentName + ")" + Facade(automation.Item(i)));
            }
            // The automation collection is walked again through its own enumerator, to show what
            // enumeration gives apart from indexed access.
            IEnumerator enumerator = automation.GetEnumerator();
            while (enumerator.MoveNext())
            {
                Console.WriteLine("  automation enumeration:" + Facade(enumerator.Current));
            }
        }

        private static string Facade(object facade)
        {
            // The cast throws InvalidCastException for any other object, which the main loop
            // reports as an error line.
            IPmSubstitutePlatform member = (IPmSubstitutePlatform)facade;
            return " " + member.Name + " [" + member.DisplayName + "], " + member.Type + ", unique name '" + member.UniqueName + "', " + member.Capabilities;
        }

        /// <summary>member &lt;index|name&gt;: one member looked up by position, experiment name or display name.</summary>
        private static void ShowMember(string[] args)
        {
            // For "1" the lookups below get the int 1. For any other word they get the string, and
            // the child lookup by name also runs; for a position the child column prints "-".
            object index = Index(Arg(args, 0, "index or name"));
            IPlatformCollection members = ((IMultiprocessorPlatform)platform).Platforms;
            IPlatformObject member = (IPlatformObject)members.Item(index);
            Console.WriteLine("host: " + (member == null ? "none" : member.PoDisplayName + " (" + member.PoExperimentName + ")")
                + ", child " + (index is string name ? platform.GetChild(name)?.PoDisplayName ?? "none" : "-")
                + ", automation contains " + platform.Platforms.Contains(index));
            // The same key goes to the automation facade, which also gives the active variable
            // description; one that is not an IVDVariableDescription prints none.
            IPmSubstitutePlatform facade = (IPmSubstitutePlatform)platform.Platforms.Item(index);
            Console.WriteLine("automation:" + Facade(facade));
            Console.WriteLine("active variable description: " + ((facade.ActiveVariableDescription as torneTec.Common.BasicVarDesc.IVDVariableDescription)?.Information.Name ?? "none"));
        }

        /// <summary>ioplatforms: the I/O platforms of the assigned platform, as automation gives them.</summary>
        private static void ListIOPlatforms()
        {
            IPmIOPlatforms ioPlatforms = platform.IOPlatforms;
            Console.WriteLine("I/O platforms: " + ioPlatforms.Count);
            IEnumerator enumerator = ioPlatforms.GetEnumerator();
            while (enumerator.MoveNext())
            {
                Console.WriteLine("  " + enumerator.Current);
            }
        }

        /// <summary>
        /// The ?? binds tighter than ?:, so the throw covers only the member lookup. No argument
        /// gives the platform itself, and a position or name for which Item gives null raises
        /// ArgumentException.
        /// </summary>
        private static object GridObject(string member) =>
            member == null ? platform : (object)((IMultiprocessorPlatform)platform).Platforms.Item(Index(member)) ?? throw new ArgumentException("no member " + member);

        /// <summary>The properties the property grid shows for an object: its type converter's, browsable ones.</summary>
        public static PropertyDescriptorCollection GridProperties(object target) =>
            TypeDescriptor.GetConverter(target).GetProperties(null, target, new Attribute[] { BrowsableAttribute.Yes });

        /// <summary>grid [member]: the property grid of the platform or of a member.</summary>
        private static void PrintGrid(object target)
        {
            // Only properties that pass the browsable filter in GridProperties are listed, so
            // Browsable(false) ones such as Reconnect or Substitutes on ExamplePlatform are left
            // out. The header cast needs an IPlatformObject.
            PropertyDescriptorCollection properties = GridProperties(target);
            Console.WriteLine("grid of " + ((IPlatformObject)target).PoDisplayName + ": " + properties.Count + " properties");
            foreach (PropertyDescriptor property in properties)
            {
                string value;
                // A getter that throws does not end the listing; its error takes the place of the
                // value.
                try
                {
                    value = Convert.ToString(property.GetValue(target));
                }
                catch (Exception e)
                {
                    // When the caught exception wraps another, the inner one's message is shown,
                    // because it names the getter's own failure.
                    value = "error: " + (e.InnerException ?? e).Message;
                }
                Console.WriteLine("  " + property.Name + " = " + value + (property.IsReadOnly ? " (read-only)" : string.Empty));
            }
        }

        /// <summary>gridset &lt;property&gt; &lt;value&gt; [member]: sets a property through the grid of the platform or of a member.</summary>
        private static void SetGridProperty(string[] args)
        {
            object target = GridObject(args.ElementAtOrDefault(2));
            string name = Arg(args, 0, "property");
            // Matching is case-sensitive (ignoreCase false) and covers only the browsable
            // properties the grid shows.
            PropertyDescriptor property = GridProperties(target).Find(name, false) ?? throw new ArgumentException("no property " + name);
            if (property.IsReadOnly)
            {
                throw new InvalidOperationException(name + " is read-only");
            }
            // The property's own converter reads the text in the invariant culture, so 1.5 is read
            // with a dot on any locale. The value is then read back to show what the property
            // kept.
            property.SetValue(target, property.Converter.ConvertFromInvariantString(Arg(args, 1, "value")));
            Console.WriteLine(name + " = " + property.GetValue(target));
        }
    }
}
