using System;
using System.Linq;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.MessageHandler;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformAdapterObjects.ReconnectConcepts;
using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PlatformAdapterExample
{
    public static partial class Program
    {
        /// <summary>
        /// Number of progress log lines already printed, so each progress command shows only the
        /// new ones.
        /// </summary>
        private static int progressShown;

        static void AddReconnectCommands()
        {
            // plug passes true when its second word is reboot. For unplug and reboot, the board is
            // looked up when the delegate is made, before Report runs, so an unknown name fails
            // before anything is printed. plug looks the board up inside the action.
            Commands["prepare"] = _ => Report("prepared", platform.PreparePlatform);
            Commands["resume"] = Resume;
            Commands["plug"] = args => Report("plugged", () => Hardware(Arg(args, 0, "hardware name")).Plug(args.ElementAtOrDefault(1) == "reboot"));
            Commands["unplug"] = args => Report("unplugged", Hardware(Arg(args, 0, "hardware name")).Unplug);
            Commands["reboot"] = args => Report("rebooted", Hardware(Arg(args, 0, "hardware name")).Reboot);
            // Arg checks that a first word exists before it is compared again. Any other word
            // throws before a call is made.
            Commands["reconnect"] = args => Result("reconnect", Arg(args, 0, "plugged|unplugged") == "plugged" ? platform.ReconnectPlugged()
                : args[0] == "unplugged" ? platform.ReconnectUnplugged() : throw new ArgumentException("plugged or unplugged"));
            Commands["observer"] = args => Result("observer", Arg(args, 0, "start|stop") == "start" ? platform.StartObserver()
                : args[0] == "stop" ? platform.StopObserver() : throw new ArgumentException("start or stop"));
            Commands["restart"] = _ => Result("restart measurement", platform.RestartMeasurement());
            Commands["concept"] = SetConcept;
            Commands["fail"] = Fail;
            Commands["progress"] = _ => PrintProgress();
        }

        /// <summary>progress: what the host's progress bar recorded since the last time.</summary>
        private static void PrintProgress()
        {
            // With 5 log lines and 3 already shown, the last two are printed and the count becomes
            // 5.
            host.Progress.Log.Skip(progressShown).ToList().ForEach(line => Console.WriteLine("  " + line));
            progressShown = host.Progress.Log.Count;
        }

        /// <summary>resume [calibration|measurement]: resumes the platform, or its calibration or measurement on the devices.</summary>
        private static void Resume(string[] args)
        {
            switch (args.ElementAtOrDefault(0))
            {
                // With no word the whole platform resumes. calibration resumes with the predefined
                // command that the general settings give for resuming online calibration.
                case null: Report("resumed", platform.ResumePlatform); break;
                case "calibration": Result("resume calibration", platform.ResumeCalibration(platform.GeneralSettings.ResumeOnlineCalibrationBehaviorAsPredefCalCommand)); break;
                case "measurement": Result("resume measurement", platform.ResumeMeasurement()); break;
                default: throw new ArgumentException("calibration or measurement");
            }
        }

        /// <summary>concept detect|reactivate|reactivatebase [noapp]: the reconnect concept the platform uses from now on.</summary>
        private static void SetConcept(string[] args)
        {
            switch (Arg(args, 0, "detect|reactivate|reactivatebase"))
            {
                case "detect": platform.Reconnect = new DetectDisconnectConcept(platform); break;
                case "reactivate": platform.Reconnect = new ReactivateCalibrationMeasurementConcept(platform); break;
                // reactivatebase passes false only when the second word is noapp; no second word
                // or any other passes true. An unknown word throws and leaves the current concept
                // in place.
                case "reactivatebase": platform.Reconnect = new ReactivateCalibrationMeasurementConceptBase(platform, args.ElementAtOrDefault(1) != "noapp"); break;
                default: throw new ArgumentException("detect, reactivate or reactivatebase");
            }
            Console.WriteLine("reconnect concept: " + platform.Reconnect.GetType().Name);
        }

        /// <summary>fail &lt;call&gt; [substitute]: the device of the substitute (of each when none is named) fails that call with an error.</summary>
        private static void Fail(string[] args)
        {
            string call = Arg(args, 0, "call");
            // With no name, every substitute is taken; with a name, only those whose display name
            // matches. Setting the entry again for the same call replaces the earlier message.
            foreach (PlatformBaseSubstitute substitute in platform.Substitutes.Where(s => args.Length < 2 || s.PoDisplayName == args[1]))
            {
                ((StandInDevice)substitute.ComDevice).Failures[call] = new BaseMessage(Severity.Error) { ModuleName = substitute.PoDisplayName, MessageCode = 1 };
                Console.WriteLine(substitute.PoDisplayName + " fails " + call);
            }
        }

        private static void Result(string what, int result)
        {
            // 0 is success; any other value is printed as an error stack number.
            Console.WriteLine(what + ": " + (result == 0 ? "0 (success)" : "error stack " + result));
        }

        private static void Report(string what, Action action)
        {
            // The action runs first, so the states printed are those after it. If it throws,
            // nothing is printed and Main reports the error.
            action();
            Console.WriteLine(what + ": assigned " + (platform.AssignedPlatformInternal?.PoName ?? "none") + ", calibration " + platform.CalibrationState
                + ", measurement " + platform.MeasurementState + ", start online allowed " + platform.IsStartOnlineCalibrationAllowed);
            foreach (PlatformBaseSubstitute substitute in platform.Substitutes.Where(s => s.ComDevice is StandInDevice))
            {
                StandInDevice device = (StandInDevice)substitute.ComDevice;
                Console.WriteLine("  " + substitute.PoDisplayName + ": " + string.Join(", ", new[] { 2, 3, 7 }.Select(id => { device.GetStateDescription(id, out string text, out _); return text; }))
                    + (device.ObserverRunning ? ", observer running" : string.Empty));
            }
            // Applications are listed only when the assigned platform is a HardwarePlatform.
            if (platform.AssignedPlatformInternal is HardwarePlatform hardware)
            {
                Console.WriteLine("  applications on " + hardware.PoName + ": " + string.Join(", ", hardware.RTApplications));
            }
        }
    }
}
