using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.Container.Foundation;
using torneTec.Common.Container.Foundation.Commands;
using torneTec.Common.Container.Rta;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.MeasurementConfiguration;
using torneTec.ControlDesk.DataLogging;
using torneTec.ControlDesk.VariablesManagementInterfaces.Model;

namespace torneTec.PlatformAdapterExample
{
    public static partial class Program
    {
        /// <summary>
        /// Set by configure; it stays null until then, or when the platform returns no
        /// configuration.
        /// </summary>
        private static IDataLoggerTemplateConfiguration loggerConfiguration;

        static partial void AddDataLoggingCommands()
        {
            Commands["logger"] = Logger;
        }

        /// <summary>logger &lt;step&gt; [args]: the platform's data logging as the host drives it, one step a command.</summary>
        private static void Logger(string[] args)
        {
            // rest holds the words after the step name and is what each step reads its arguments
            // from.
            string[] rest = args.Skip(1).ToArray();
            switch (Arg(args, 0, "logger step"))
            {
                case "app":
                    LoggerApplication(rest);
                    break;
                case "check":
                    // The three out flags are printed next to the overall answer to show which
                    // condition decided it.
                    bool supported = platform.CheckIfDataLoggingIsSupported(out bool type, out bool ready, out bool system);
                    Console.WriteLine($"supported: {supported} (type {type}, ready {ready}, system {system})");
                    break;
                case "configure":
                    ConfigureLogger(Arg(rest, 0, "logger file"));
                    break;
                case "prepare":
                    string template = Path.GetFullPath(Arg(rest, 0, "template file"));
                    // The template lists the configured raster names, or none before configure;
                    // rasters fast and slow give "MDF template of fast, slow".
                    File.WriteAllText(template, "MDF template of " + string.Join(", ", loggerConfiguration?.DataLoggerRasterConfigurations.Select(r => r.Raster.Name) ?? new string[0]));
                    Console.WriteLine("prepared: " + platform.PrepareToActivateDataLogger(template));
                    PrintLoggerLayout();
                    break;
                case "finalize":
                    // A second word of "off" passes false; anything else, or no word, passes true.
                    Console.WriteLine("finalized: " + platform.FinalizeDataLoggerActivation(Arg(rest, 0, "configuration id"), rest.ElementAtOrDefault(1) != "off"));
                    PrintLoggerDevice();
                    break;
                case "json":
                    PrintContainer();
                    break;
                case "id":
                    Console.WriteLine("in container: " + platform.GetConfigurationIDinRTA() + ", on platform: " + platform.GetConfigurationIDonPlatform());
                    break;
                case "download":
                    Console.WriteLine("downloaded: " + platform.DownloadDataLoggerConfigurationFromRta(Arg(rest, 0, "configuration id")));
                    PrintLoggerDevice();
                    break;
                case "start":
                    Console.WriteLine("started: " + platform.StartAllDataLoggers());
                    break;
                case "stop":
                    Console.WriteLine("stopped: " + platform.StopAllDataLoggers());
                    break;
                case "deactivate":
                    // "platform" passes false then true, "container" passes true then false, and
                    // anything else, including the default "both", passes true twice.
                    string where = rest.ElementAtOrDefault(0) ?? "both";
                    Console.WriteLine("deactivated: " + platform.DeactivateDataLogger(where != "platform", where != "container"));
                    PrintLoggerDevice();
                    break;
                default:
                    throw new ArgumentException("logger steps: app, check, configure, prepare, finalize, json, id, download, start, stop, deactivate");
            }
        }

        /// <summary>
        /// logger app &lt;container.rta&gt; [new]: the application container of the platform's description (new writes an
        /// empty one); a description already put is put again, as the host reloads it.
        /// </summary>
        private static void LoggerApplication(string[] args)
        {
            // The path is made absolute, so the same full path is stored on the platform and
            // checked on disk.
            string file = Path.GetFullPath(Arg(args, 0, "container file"));
            if (args.ElementAtOrDefault(1) == "new")
            {
                // With "new", an empty RTA container document is created and saved to the file
                // before the platform is pointed at it.
                ISaveCommand save = ContainerFoundationFactory.CreateContainerDocument<RtaContainerDocument>(file).GetCommand<ISaveCommand>();
                save.ContainerPath = file;
                save.Execute();
            }
            platform.ApplicationFile = file;
            // The pattern match also skips a null description or one of another type, in which
            // case nothing is put again.
            if (host.VariablesManagement.ActiveExperiment.Platforms[platform.PoExperimentName].ActiveVariableDescription is VariableDescription description)
            {
                host.PutVariableDescription(platform, description);
            }
            // "(missing)" marks a file that does not exist. Each substitute's application path is
            // listed to show whether the change reached it.
            Console.WriteLine("application: " + file + (File.Exists(file) ? string.Empty : " (missing)") + "; substitutes: "
                + string.Join(", ", platform.Substitutes.Select(s => s.PoDisplayName + " " + s.ApplicationPath)));
        }

        /// <summary>
        /// logger configure &lt;file&gt;: a data logger from the lines "raster &lt;name&gt; &lt;seconds&gt; [autorepeat]",
        /// "signal &lt;variable&gt; &lt;raster&gt; ...", "trigger &lt;raster&gt; start|stop [delay &lt;s&gt;] [timeout &lt;s&gt;]" and
        /// "duration &lt;raster&gt; &lt;s&gt;"; the host sets the triggers and durations on the configuration it gets back.
        /// </summary>
        private static void ConfigureLogger(string file)
        {
            Dictionary<string, Raster> rasters = new Dictionary<string, Raster>();
            DataLogger logger = new DataLogger();
            List<string[]> settings = new List<string[]>();
            // Lines are split on spaces with empty entries dropped; blank lines and lines starting
            // with # are skipped.
            foreach (string[] words in File.ReadAllLines(file).Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).Where(w => w.Length > 0 && !w[0].StartsWith("#")))
            {
                // raster and signal lines are applied while reading; every other line is kept
                // until the platform has built its configuration.
                if (words[0] == "raster")
                {
                    // A repeated raster name replaces the earlier raster, and "autorepeat" counts
                    // anywhere on the line.
                    rasters[words[1]] = new Raster { Name = words[1], SamplingPeriod = Number(words[2]), AutoRepeatEnabled = words.Contains("autorepeat") };
                }
                else if (words[0] == "signal")
                {
                    SignalOrigin origin = new SignalOrigin { DisplayName = words[1], VarDescVariable = new VDVariableClass { Name = words[1] } };
                    foreach (string raster in words.Skip(2))
                    {
                        // A signal may name only rasters defined on earlier lines; an unknown one
                        // throws ArgumentException and stops the configuration.
                        origin.AddSignal(rasters.TryGetValue(raster, out Raster known) ? known : throw new ArgumentException("no raster " + raster));
                    }
                    logger.OriginList.Add(origin);
                }
                else
                {
                    settings.Add(words);
                }
            }
            loggerConfiguration = platform.ConfigureDataLogger(logger);
            // If the platform returns no configuration, the kept trigger and duration lines are
            // not applied at all.
            foreach (string[] words in loggerConfiguration == null ? new List<string[]>() : settings)
            {
                // The second word must name a raster in the returned configuration, matched
                // exactly.
                IDataLoggerRasterConfiguration raster = loggerConfiguration.DataLoggerRasterConfigurations.FirstOrDefault(r => r.Raster.Name == words.ElementAtOrDefault(1))
                    ?? throw new ArgumentException("no configured raster for: " + string.Join(" ", words));
                if (words[0] == "duration")
                {
                    raster.MeasurementDuration = Number(words[2]);
                }
                else if (words[0] == "trigger")
                {
                    IDataLoggerTriggerConfiguration trigger = words[2] == "start" ? raster.StartTrigger : raster.StopTrigger;
                    // The keywords are found by position, and a missing keyword gives -1. "trigger
                    // fast start delay 0.5" sets a delay of 0.5 and leaves the timeout disabled
                    // with value -1.
                    int delay = Array.IndexOf(words, "delay"), timeout = Array.IndexOf(words, "timeout");
                    trigger.Enabled = true;
                    trigger.TriggerDelay = delay < 0 ? 0 : Number(words[delay + 1]);
                    trigger.TriggerTimeoutEnabled = timeout >= 0;
                    trigger.TriggerTimeout = timeout < 0 ? -1 : Number(words[timeout + 1]);
                }
                else
                {
                    // Lines before an unknown one have already been applied when this throws, and
                    // the layout is then not printed.
                    throw new ArgumentException("unknown line: " + string.Join(" ", words));
                }
            }
            PrintLoggerLayout();
        }

        /// <summary>
        /// Invariant-culture parsing, so "0.01" reads the same under every locale.
        /// </summary>
        private static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>
        /// A null definition prints "-"; an array prints like {1,2,3}.
        /// </summary>
        private static string Definition(uint[] definition) => definition == null ? "-" : "{" + string.Join(",", definition) + "}";

        /// <summary>The DAQ layout the device gave the configuration.</summary>
        private static void PrintLoggerLayout()
        {
            Console.WriteLine("configuration: " + (loggerConfiguration == null ? "none" : loggerConfiguration.DataLoggerRasterConfigurations.Length + " rasters"));
            // With no configuration an empty array is looped, so only the "none" line appears.
            foreach (IDataLoggerRasterConfiguration raster in loggerConfiguration?.DataLoggerRasterConfigurations ?? new IDataLoggerRasterConfiguration[0])
            {
                // Each signal configuration is cast to its device-side interface to show the
                // definition meant for the DAQ.
                Console.WriteLine($"  {raster.Raster.Name}: id {raster.RasterID}, record {raster.RecordSize} bytes, signals "
                    + string.Join(" ", raster.SignalConfigurations.Select(s => s.Signal.Origin.DisplayName + Definition(((IDataLoggerSignalConfiguration_Device)s).SignalDefinitionForDsDaq)))
                    + ", start trigger " + Definition(raster.StartTrigger.TriggerDefinitionForDsDaq) + ", stop trigger " + Definition(raster.StopTrigger.TriggerDefinitionForDsDaq));
            }
        }

        private static void PrintLoggerDevice()
        {
            foreach (PlatformAdapterObjects.PlatformBaseSubstitute substitute in platform.Substitutes.Where(s => s.ComDevice is StandInDevice))
            {
                StandInDevice device = (StandInDevice)substitute.ComDevice;
                // Null identifiers and file names print as none or "-".
                Console.WriteLine($"  device of {substitute.PoDisplayName}: configuration {device.LoggerConfigurationID ?? "none"}, elf file {device.LoggerElfFile ?? "-"}, hex file {device.LoggerHexFile ?? "-"}, running {device.LoggersRunning}");
            }
        }

        /// <summary>logger json: the data logging parts of the application container, the JSON in full, and the files beside it.</summary>
        private static void PrintContainer()
        {
            string file = platform.ApplicationFile;
            // A fresh container document is loaded from the platform's file on every call, so the
            // listing shows what is on disk.
            RtaContainerDocument container = ContainerFoundationFactory.CreateContainerDocument<RtaContainerDocument>(file);
            ILoadCommand load = container.GetCommand<ILoadCommand>();
            load.ContainerPath = file;
            // The result of load.Execute decides which header is printed; the parts are then
            // listed either way.
            Console.WriteLine("container " + file + (load.Execute() ? ": " + container.Parts.Count + " data logging parts" : ": cannot be loaded"));
            foreach (DataLoggingPart part in container.Parts.OfType<DataLoggingPart>())
            {
                Console.WriteLine($"  {part.Kind} of application '{part.ApplicationId}': {part.ExternalPath}");
                // Only configuration parts have their content printed, decoded as UTF-8 text.
                if (part is IDataLoggingConfigContainerPart)
                {
                    Console.WriteLine(Encoding.UTF8.GetString(part.ContentAccessor.GetAs<byte[]>()));
                }
            }
            string folder = Path.GetDirectoryName(file);
            // Files matching *.DLC.JSON and then *.MF4 in the container's folder are listed by
            // file name only.
            Console.WriteLine("files beside it: " + string.Join(" ", Directory.EnumerateFiles(folder, "*.DLC.JSON").Concat(Directory.EnumerateFiles(folder, "*.MF4")).Select(Path.GetFileName)));
        }
    }
}
