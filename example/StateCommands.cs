/*
 * Registers console commands on the shared Commands table that read and change the state of the
 * shared platform object. connect, disconnect and enable call the platform and then print the
 * result they produce. property reads, and optionally writes, a named value through the platform's
 * ExperimentFacade. PrintStates and DeviceProperty are the helpers that these commands and the
 * states command use for their output.
 */
using System;
using torneTec.InterfaceDefinitions.PlatformManagement;

namespace torneTec.PlatformAdapterExample
{
    /// <summary>The platform's states, connect and disconnect, enabling, and the device properties of its facade.</summary>
    public static partial class Program
    {
        static partial void AddStateCommands()
        {
            Commands["states"] = _ => PrintStates();
            Commands["connect"] = _ =>
            {
                platform.Connect();
                Console.WriteLine("connected to: " + platform.AssignedPlatformInternal?.PoName);
            };
            Commands["disconnect"] = _ =>
            {
                platform.Disconnect();
                Console.WriteLine("assigned platform: " + platform.AssignedPlatformInternal?.PoName);
            };
            Commands["enable"] = args =>
            {
                // bool.Parse accepts only "true" or "false", in any letter case, and throws
                // FormatException for anything else. Both PlatformEnabled() and the device
                // property are printed so that the two can be compared.
                platform.EnablePlatform = bool.Parse(Arg(args, 0, "true or false"));
                Console.WriteLine("enabled: " + platform.PlatformEnabled() + ", device property EnablePlatform " + DeviceProperty("EnablePlatform"));
            };
            Commands["property"] = args =>
            {
                string name = Arg(args, 0, "property name");
                if (args.Length > 1)
                {
                    // The type of the value is chosen by trying each parse in turn: "5" gives int
                    // 5, "True" gives bool true, and "1.5" fails both parses and stays the string
                    // "1.5".
                    object value = int.TryParse(args[1], out int number) ? number : bool.TryParse(args[1], out bool flag) ? flag : (object)args[1];
                    Console.WriteLine("set: " + platform.ExperimentFacade.SetProperty(name, value));
                }
                // This read-back runs with or without a value, so "property name" on its own only
                // reads the property.
                Console.WriteLine(name + " = " + DeviceProperty(name) + " (known: " + platform.ExperimentFacade.IsProperty(name) + ")");
            };
        }

        private static object DeviceProperty(string name)
        {
            // Only the out value is used. A null value prints as (none).
            platform.ExperimentFacade.GetProperty(name, out object value);
            return value ?? "(none)";
        }

        private static void PrintStates()
        {
            // Each name is printed for the PlatformStates value equal to its index, so this list
            // has to follow the order of the enum, starting at 0.
            string[] names = { "calibration", "measurement", "connection", "plugged", "proposed calibration", "health" };
            for (int state = 0; state < names.Length; state++)
            {
                // A state whose query throws is reported by its exception type name, and the loop
                // goes on to the next state.
                try
                {
                    Console.WriteLine(names[state] + ": " + (platform.GetPlatformState((PlatformStates)state) ?? "(none)"));
                }
                catch (Exception e)
                {
                    Console.WriteLine(names[state] + ": error: " + e.GetType().Name);
                }
            }
            Console.WriteLine("ConnectionState: " + platform.ConnectionState + ", CalibrationState: " + platform.CalibrationState
                + ", enabled: " + platform.PlatformEnabled() + ", editable: " + platform.EnablePlatformEditable
                + ", must disconnect before a new variable description: " + platform.ExperimentFacade.MustDisconnectBeforeVariableDescriptionReplacement);
        }
    }
}
