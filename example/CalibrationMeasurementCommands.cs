using System;
using System.Linq;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.DAQServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformAdapterExample
{
    public static partial class Program
    {
        /// <summary>
        /// The platform whose events Run last subscribed to, compared by reference with the current
        /// platform.
        /// </summary>
        private static ExamplePlatform watched;

        static partial void AddCalibrationMeasurementCommands()
        {
            // online and offline go through the host; upload, download and transition call the
            // platform directly.
            Commands["online"] = _ => Run(host.GoOnline);
            Commands["offline"] = _ => Run(host.GoOffline);
            Commands["upload"] = _ => Run(platform.Upload);
            Commands["download"] = _ => Run(platform.Download);
            Commands["transition"] = _ => Run(platform.PredefinedOnlineTransition);
            // Any word other than "locked" sets the Online state, so "ready" and every other word
            // go online.
            Commands["calstate"] = args => Run(() => platform.SetCalibrationState(
                Arg(args, 0, "locked|ready") == "locked" ? PlatformCalibrationState.Locked : PlatformCalibrationState.Online));
            Commands["images"] = _ => PrintImages();
            Commands["image"] = Image;
            Commands["measure"] = Measure;
            // Synchronize is reached through the IPlatformMeasurement interface the platform
            // implements.
            Commands["sync"] = _ => Run(((IPlatformMeasurement)platform).Synchronize);
            Commands["syncgroup"] = SyncGroup;
        }

        /// <summary>Runs a host action on the platform, printing its events as they come and the states after it.</summary>
        private static void Run(Action action)
        {
            // Subscribing only when the platform differs from watched means each event prints once
            // per occurrence across many Run calls on the same platform.
            if (watched != platform)
            {
                watched = platform;
                platform.PlatformOnlineCalibrationStarting += (s, e) => Console.WriteLine("[event] online calibration starting");
                platform.PlatformOnlineCalibrationStarted += (s, e) => Console.WriteLine("[event] online calibration started");
                platform.PlatformOnlineCalibrationStartingFailed += (s, e) => Console.WriteLine("[event] online calibration starting failed");
                platform.PlatformOnlineCalibrationStopped += (s, e) => Console.WriteLine("[event] online calibration stopped");
                platform.PlatformMeasurementStarting += (s, e) => Console.WriteLine("[event] measurement starting");
                platform.PlatformMeasurementStarted += (s, e) => Console.WriteLine("[event] measurement started");
                platform.PlatformMeasurementStartingFailed += (s, e) => Console.WriteLine("[event] measurement starting failed");
                platform.PlatformMeasurementStopped += (s, e) => Console.WriteLine("[event] measurement stopped");
                platform.PlatformMeasurementDataLost += (s, e) => Console.WriteLine("[event] measurement data lost");
                platform.PlatformMeasurementDataLossDetected += (s, e) => Console.WriteLine("[event] data loss detected at " + e.Timestamp);
            }
            int progress = host.Progress.Log.Count;
            // Only substitutes whose device is a StandInDevice are recorded, keyed by substitute,
            // with their log length at that moment.
            var devices = platform.Substitutes.Where(s => s.ComDevice is StandInDevice).ToDictionary(s => s, s => ((StandInDevice)s.ComDevice).Log.Count);
            action();
            host.Progress.Log.Skip(progress).ToList().ForEach(line => Console.WriteLine("[progress] " + line));
            foreach (var device in devices)
            {
                ((StandInDevice)device.Key.ComDevice).Log.Skip(device.Value).ToList().ForEach(line => Console.WriteLine("[device " + device.Key.PoDisplayName + "] " + line));
            }
            // The platform-level calibration and measurement states are printed first, then each
            // device's own view.
            Console.WriteLine("calibration " + platform.GetCalibrationState() + ", measurement " + platform.GetMeasurementState()
                + ", platform state " + platform.StatePlatform);
            // For each substitute with a device, the calibration and measurement state
            // descriptions are read, and the second out value is discarded.
            foreach (PlatformBaseSubstitute substitute in platform.Substitutes.Where(s => s.ComDevice != null))
            {
                ((StandInDevice)substitute.ComDevice).GetStateDescription((int)DeviceCalibrationStateID.DSDEVICE_STATE_CALIBRATION, out string calibration, out _);
                ((StandInDevice)substitute.ComDevice).GetStateDescription((int)DeviceStateType.MEASUREMENTSTATUS, out string measurement, out _);
                Console.WriteLine("  " + substitute.PoDisplayName + ": " + calibration + ", " + measurement);
            }
        }

        /// <summary>images: each device's memory images (the active one marked) and the values in its memory.</summary>
        private static void PrintImages()
        {
            // The platform's active image id is printed above the per-device listings for
            // comparison.
            Console.WriteLine("active image: " + platform.GetActiveMemoryImage());
            foreach (PlatformBaseSubstitute substitute in platform.Substitutes)
            {
                StandInDevice device = (StandInDevice)substitute.ComDevice;
                Console.WriteLine("  " + substitute.PoDisplayName + ": memory " + string.Join(" ", device.Memory.Select(v => v.Key + "=" + v.Value)));
                foreach (StandInDevice.MemoryImage image in device.Images)
                {
                    // The device's active image is marked "* "; the others get two spaces, so the
                    // ids line up.
                    Console.WriteLine("    " + (image.Id == device.ActiveImage ? "* " : "  ") + image.Id + " type " + image.Type + " " + image.Path
                        + " " + string.Join(" ", image.Values.Select(v => v.Key + "=" + v.Value)));
                }
            }
        }

        /// <summary>
        /// image add &lt;type&gt; [source id] | remove &lt;id&gt; | load &lt;id&gt; &lt;file&gt; | export &lt;id&gt; &lt;file&gt; | activate &lt;id&gt;
        /// | id &lt;type&gt; | attribute &lt;id&gt; &lt;attribute&gt; | cmd &lt;command&gt; &lt;page type&gt; | verify &lt;command&gt;
        /// </summary>
        private static void Image(string[] args)
        {
            // Number parses the argument at the given position as an int.
            int Number(int index, string name) => int.Parse(Arg(args, index, name));
            switch (Arg(args, 0, "add|remove|load|export|activate|id|attribute|cmd|verify"))
            {
                case "add":
                    // Without a third word the source id is -1. The new image's id comes back
                    // through the out parameter and is printed after Add's result.
                    Console.WriteLine("added: " + platform.AddMemoryImage(Number(1, "type"), args.Length > 2 ? Number(2, "source") : -1, out int id) + ", id " + id);
                    break;
                case "remove":
                    Console.WriteLine("removed: " + platform.RemoveMemoryImage(Number(1, "id")));
                    break;
                case "load":
                    // Loading and exporting both use the Motorola hex format.
                    Console.WriteLine("loaded: " + platform.LoadMemoryImage(Number(1, "id"), Arg(args, 2, "file"), HexFileFormats.Motorola));
                    break;
                case "export":
                    platform.ExportMemoryImage(Number(1, "id"), Arg(args, 2, "file"), HexFileFormats.Motorola);
                    Console.WriteLine("exported: " + args[2]);
                    break;
                case "activate":
                    // Activation goes through the IDeviceCalibration4 interface in
                    // PoInternalInterfaces rather than through the platform object.
                    Console.WriteLine("result: " + ((IDeviceCalibration4)platform.PoInternalInterfaces).SetActiveMemoryImage(Number(1, "id")));
                    break;
                case "id":
                    Console.WriteLine("image id: " + platform.GetMemoryImageId(Number(1, "type")));
                    break;
                case "attribute":
                    // A null attribute prints as none.
                    Console.WriteLine("attribute: " + (platform.GetMemoryImageAttribute(Number(1, "id"), Number(2, "attribute")) ?? "none"));
                    break;
                case "cmd":
                    platform.ExecuteCalibrationMemoryCmd(Number(1, "command"), Number(2, "page type"));
                    Console.WriteLine("sent command " + args[1]);
                    break;
                case "verify":
                    Console.WriteLine("predefined command: " + platform.VerifyCalibrationMemoryCmd(Number(1, "command")));
                    break;
                default:
                    // The unknown word is reported as given.
                    throw new ArgumentException("unknown image command " + args[0]);
            }
            // Every subcommand that does not throw, including id and verify, ends with the full
            // image listing.
            PrintImages();
        }

        /// <summary>
        /// measure prepare [raster] | start | fetch | stop | state | set &lt;active|pending&gt; | lose &lt;time stamp&gt;
        /// (lose: the DAQ system of a multi-processor platform, or the variable set of a single system, reports lost data, as a full buffer would).
        /// </summary>
        private static void Measure(string[] args)
        {
            // The platform is used through its IPlatformMeasurement interface for these calls.
            IPlatformMeasurement measurement = platform;
            switch (Arg(args, 0, "prepare|start|fetch|stop|state|set|lose"))
            {
                case "prepare":
                    // Without a raster argument, an empty string is passed.
                    Run(() => measurement.PreStartMeasurement(args.ElementAtOrDefault(1) ?? string.Empty));
                    break;
                case "start":
                    // start and stop go through the host; prepare, fetch and set call the
                    // platform; all of them run inside Run, so events and logs are printed.
                    Run(host.StartMeasurement);
                    break;
                case "fetch":
                    Run(measurement.FetchData);
                    break;
                case "stop":
                    Run(host.StopMeasurement);
                    break;
                case "state":
                    Console.WriteLine("measurement state: " + measurement.GetMeasurementState());
                    break;
                case "set":
                    // Only "active" gives Active; "pending" or any other word sets Inactive.
                    Run(() => measurement.SetMeasurementState(Arg(args, 1, "active|pending") == "active" ? MeasurementState.Active : MeasurementState.Inactive));
                    break;
                case "lose":
                    // The time stamp is parsed in the invariant culture, so "1.5" means 1.5 under
                    // every locale.
                    double timestamp = double.Parse(Arg(args, 1, "time stamp"), System.Globalization.CultureInfo.InvariantCulture);
                    // A multi-processor platform's DAQ system reports the loss itself. Otherwise
                    // the variable set whose DeviceName equals the experiment name signals a
                    // buffer overflow, and with no such set the command throws.
                    if (platform.MembersDaqSystem is DSCDaqMpSystem daq)
                    {
                        daq.ReportDataLoss(timestamp);
                    }
                    else
                    {
                        // A single system's variable set is the one the host made for the platform's description.
                        (host.Coordinator.Sets.Items.FirstOrDefault(s => s.DeviceName == platform.PoExperimentName)
                            ?? throw new InvalidOperationException("no variable set: the platform has no variable description")).SignalBufferOverflow(timestamp);
                    }
                    Console.WriteLine("data lost at " + args[1]);
                    break;
                default:
                    throw new ArgumentException("unknown measure command " + args[0]);
            }
        }

        /// <summary>syncgroup [master|member|rounding on|off]: sets a sync group setting, then prints them.</summary>
        private static void SyncGroup(string[] args)
        {
            IPlatformSyncGroupMember member = platform;
            // Only "on" enables an option; a missing or any other second word turns it off.
            bool on = args.ElementAtOrDefault(1) == "on";
            // A missing or unknown first word changes nothing, so "syncgroup" alone only prints
            // the current settings.
            switch (args.ElementAtOrDefault(0))
            {
                case "master": member.SyncGroupMaster = on; break;
                case "member": member.SyncGroupMember = on; break;
                case "rounding": member.UseTimeStampRounding = on; break;
            }
            // HasMasterReferenceClock is only read here; it is printed alongside the three
            // settings.
            Console.WriteLine("sync group master " + member.SyncGroupMaster + ", member " + member.SyncGroupMember + ", time stamp rounding "
                + member.UseTimeStampRounding + ", master reference clock " + member.HasMasterReferenceClock);
        }
    }
}
