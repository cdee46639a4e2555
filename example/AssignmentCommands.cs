/*
 * Registers commands for the platform's assignment info, its assignment wizard page and its
 * general settings. Values are set by property name through SetByName, which converts the text to
 * the property's type by reflection. The setting and assignwizard commands run inside
 * WithDirtyNotices, so every OnPlatformDirty event raised meanwhile is printed. Before a general
 * setting changes, the host is given a measurement configuration for the platform if it lacks one.
 * The wizard command enters the page, sets fields, then finishes or cancels it, and the resulting
 * assignment is printed as a tree by PrintAssignment.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using torneTec.Common.MeasurementConfiguration;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.PlatformAdapterObjects;

namespace torneTec.PlatformAdapterExample
{
    /// <summary>The assignment info, the assignment wizard page, and the general settings.</summary>
    public static partial class Program
    {
        static partial void AddAssignmentCommands()
        {
            Commands["assignment"] = _ => PrintAssignment(platform.AssignmentInfo, string.Empty);
            Commands["registerinfo"] = args =>
            {
                var hardware = Hardware(Arg(args, 0, "hardware name"));
                // The mode is parsed from the second word, ignoring case, and defaults to Online,
                // so "registerinfo hw" and "registerinfo hw online" give the same mode.
                platform.AssignFromRegisterInfo((PfmAssignmentMode)Enum.Parse(typeof(PfmAssignmentMode), args.ElementAtOrDefault(1) ?? "Online", true), hardware.RegisterInfo);
                PrintAssignment(platform.AssignmentInfo, string.Empty);
            };
            Commands["assignwizard"] = AssignmentWizard;
            Commands["settings"] = _ => PrintSettings();
            Commands["setting"] = args => WithDirtyNotices(() =>
            {
                // The host keeps a measurement configuration for each platform of the experiment.
                if (host.Acquisition.Configuration.Item(platform.PoExperimentName) == null)
                {
                    // A single system gets a plain PlatformConfig added to Platforms; any other
                    // platform goes through AddMPPlatform. Both use the default raster
                    // capabilities.
                    if (platform.IsSingleSystem)
                    {
                        host.Acquisition.Configuration.Platforms.Add(new PlatformConfig { Name = platform.PoExperimentName, Capabilities = RasterCapabilities.Default });
                    }
                    else
                    {
                        host.Acquisition.Configuration.AddMPPlatform(platform.PoExperimentName, RasterCapabilities.Default);
                    }
                }
                // The configuration check runs before the set, so PrintSettings afterwards finds a
                // configuration and prints its raster capabilities.
                SetByName(platform.GeneralSettings, Arg(args, 0, "setting name"), Arg(args, 1, "value"));
                PrintSettings();
            });
            Commands["hostsetting"] = args =>
            {
                // The value must parse as an int; otherwise int.Parse throws FormatException
                // before Set is reached.
                host.Settings.Set(GeneralSettings.SectionPlatformsCommon, Arg(args, 0, "name"), int.Parse(Arg(args, 1, "value")));
                Console.WriteLine("host setting " + args[0] + " = " + args[1] + " (read by the next create)");
            };
        }

        /// <summary>assignwizard &lt;field&gt; &lt;value&gt; ... finish|cancel: the assignment page of the configure wizard; a field is one of the page's or of the general settings.</summary>
        private static void AssignmentWizard(string[] args)
        {
            // Only the first page provided for the Assignment purpose is used. If it is not an
            // AssignmentFacade<AssignmentInfo>, the cast throws InvalidCastException.
            var page = (AssignmentFacade<AssignmentInfo>)platform.ProvideWizardPages(WizardPurpose.Assignment, 0)[0];
            WithDirtyNotices(() =>
            {
                // The page is entered before any field is set.
                page.PaneEntered();
                Console.WriteLine("wizard entered: " + page.CaptionString);
                // The words are read as field/value pairs, with i advanced once more for each
                // value. So "A 1 B 2 finish" sets A, then B, then finishes.
                for (int i = 0; i < args.Length; i++)
                {
                    // finish or cancel ends the loop at once, and any later words are ignored.
                    // Without either word the page is left entered.
                    if (args[i] == "finish" || args[i] == "cancel")
                    {
                        if (args[i] == "finish")
                        {
                            page.WizardFinished();
                        }
                        else
                        {
                            page.WizardCanceled();
                        }
                        Console.WriteLine("wizard " + args[i] + "ed");
                        break;
                    }
                    string field = args[i];
                    string value = Arg(args, ++i, "value of " + field);
                    try
                    {
                        // A property declared on the page's own type takes precedence. Otherwise
                        // the name is looked up on the general settings, so a name present on both
                        // is set on the page.
                        SetByName(page.GetType().GetProperty(field) != null ? page : (object)platform.GeneralSettings, field, value);
                        Console.WriteLine(field + " = " + value);
                    }
                    catch (Exception e)
                    {
                        // An error for one field is printed, and the loop continues with the next
                        // pair.
                        Console.WriteLine(field + " refused: " + e.GetType().Name + ": " + e.Message);
                    }
                }
            });
            // The assignment is printed after the dirty handler has been removed.
            PrintAssignment(platform.AssignmentInfo, string.Empty);
        }

        private static void WithDirtyNotices(Action action)
        {
            // The handler prints every name in the event followed by its description.
            EventHandler<PlatformDirtyEventArgs> print = (sender, e) => Console.WriteLine("dirty: " + string.Join(", ", e.Names) + " | " + e.Description);
            platform.OnPlatformDirty += print;
            try
            {
                action();
            }
            finally
            {
                // Removing the handler in finally keeps it from staying subscribed after the
                // action throws.
                platform.OnPlatformDirty -= print;
            }
        }

        /// <summary>Sets a public property by name from text; the library's own exception comes through.</summary>
        private static void SetByName(object target, string name, string text)
        {
            PropertyInfo property = target.GetType().GetProperty(name) ?? throw new ArgumentException("no field " + name);
            // Enums are parsed by member name, ignoring case. Other types go through their
            // TypeDescriptor converter in the invariant culture, so "1.5" becomes a double the
            // same way under every locale.
            object value = property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, text, true)
                : TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(text);
            try
            {
                property.SetValue(target, value);
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps an exception thrown by a setter in TargetInvocationException.
                // Rethrowing the inner one lets callers print the setter's own exception type and
                // message.
                throw e.InnerException;
            }
        }

        private static void PrintAssignment(IAssignmentInfo info, string indent)
        {
            Console.WriteLine(indent + "mode " + info.Mode + ", type " + info.PlatformType + ", connection " + info.ConnectionType + ", board '" + info.BoardName
                + "', ip '" + info.NetClient + "', mac '" + info.MACAddress + "', serial '" + info.SerialNumber + "', processor '" + info.ProcessorName
                + "', topology check " + info.TopologyCheck);
            // Children are printed recursively, with "child: " appended to the indent each level,
            // so a grandchild's line carries the prefix twice.
            foreach (IAssignmentInfo child in info.Children)
            {
                PrintAssignment(child, indent + "  child: ");
            }
        }

        private static void PrintSettings()
        {
            GeneralSettings settings = platform.GeneralSettings;
            Console.WriteLine("StartOnlineCalibrationBehavior " + settings.StartOnlineCalibrationBehavior + ", ResumeOnlineCalibrationBehavior " + settings.ResumeOnlineCalibrationBehavior
                + ", AutomaticReconnectBehavior " + settings.AutomaticReconnectBehavior + ", DisplayStatusInformation " + settings.DisplayStatusInformation
                + ", EnablePlatform " + settings.EnablePlatform + ", DynamicProperties " + settings.DynamicProperties
                + ", ModelIsExecutedInRealTime " + settings.ModelIsExecutedInRealTime + ", EnableResynchronizePlatform " + settings.EnableResynchronizePlatform
                + ", MeasurementService " + settings.MeasurementService);
            // The "as" cast gives null when there is no configuration or the item is not a
            // PlatformConfig, and then the no-configuration text is printed.
            var config = host.Acquisition.Configuration.Item(platform.PoExperimentName) as PlatformConfig;
            Console.WriteLine("raster capabilities: " + (config?.Capabilities.ToString() ?? "(no measurement configuration)"));
        }
    }
}
