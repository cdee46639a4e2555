/*
 * Builds a JSON data-logging configuration from raster, trigger and signal settings, stores it
 * with a reference to a template file as parts of an RTA container file, and can read those parts
 * back, check for them or remove them. MakeConfiguration must run before SaveConfiguration, and
 * before RemoveConfiguration if the template file is to be deleted, because those calls read the
 * jsonContent and templateFile fields it sets. Serialization runs MakeConfiguration, then
 * CreateDaqLists, then CreateDaq for each raster, which combines CreateVariables with the start
 * and stop trigger helpers. Every RTA method creates a fresh container document for the given
 * path, and all but IsValidRtaFile also run its load command. The three public classes at the end
 * are mutable holders of the settings that the configurator reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using torneTec.Common.Container.Foundation;
using torneTec.Common.Container.Foundation.Commands;
using torneTec.Common.Container.Rta;
using torneTec.Common.Container.Rta.Implementation;
using torneTec.ControlDesk;
using torneTec.ControlDesk.DataLogging;
using torneTec.PlatformAdapterObjects.DataLogger.Configuration;
using Newtonsoft.Json;

namespace torneTec.PlatformAdapterObjects.DataLogger
{
    /// <summary>
    /// Holds state between calls: the JSON text and template path from the last MakeConfiguration
    /// stay here until RemoveConfiguration clears them.
    /// </summary>
    internal class DataLoggerJSONConfigurator
    {

        /// <summary>
        /// Extension used in RemoveLocalFiles to rebuild the template file name that belongs to
        /// each configuration file it finds.
        /// </summary>
        private static readonly string TemplateFileExtention = ".MF4";

        /// <summary>
        /// A double extension, so RemoveLocalFiles strips the file name twice: "Run1.DLC.JSON"
        /// becomes "Run1.DLC", then "Run1", then "Run1.MF4".
        /// </summary>
        private static readonly string JsonFileExtention = ".DLC.JSON";
        /// <summary>
        /// Written by MakeConfiguration, read by SaveConfiguration and set to empty by
        /// RemoveConfiguration.
        /// </summary>
        private string jsonContent;

        /// <summary>
        /// Full template path: only its file name goes into the JSON, while the whole path goes
        /// into the RTA template part and is the file RemoveConfiguration deletes.
        /// </summary>
        private string templateFile;

        /// <summary>
        /// Property contains the json configuration
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string JsonContent { get => jsonContent; set => jsonContent = value; }

        /// <summary>
        /// Replaces any earlier result and writes nothing to disk; SaveConfiguration is what puts
        /// the JSON into an RTA file.
        /// </summary>
        public void MakeConfiguration(IDataLoggerTemplateConfiguration data_Logger_Template_Configuration, string configurationID, string template_file)
        {
            // Template
            templateFile = template_file;

            var daqs = CreateDaqLists(data_Logger_Template_Configuration);

            // Only the file name of the template is embedded, for example "Run1.MF4" from
            // "C:\logs\Run1.MF4".
            var template = new DataLoggerConfiguration(configurationID, System.IO.Path.GetFileName(templateFile), daqs);

            // serialize template
            var jsonSerializerSettings = new JsonSerializerSettings
            {
                // escape non-ASCII characters in strings
                StringEscapeHandling = StringEscapeHandling.EscapeNonAscii,
                // ignore null values
                NullValueHandling = NullValueHandling.Ignore
            };

            // With these settings the output has no raw non-ASCII characters, and every DAQ field
            // the helpers below leave null is left out of the JSON entirely rather than written as
            // null.
            this.jsonContent = JsonConvert.SerializeObject(template, Formatting.Indented, jsonSerializerSettings);

        }

        /// <summary>
        /// Produces one DAQ per raster configuration, in array order; an empty array gives an empty
        /// list and so an empty DAQ list in the JSON.
        /// </summary>
        private static List<DAQ> CreateDaqLists(IDataLoggerTemplateConfiguration data_Logger_Template_Configuration)
        {
            List<DAQ> daqs = new List<DAQ>();
            for (int i = 0; i < data_Logger_Template_Configuration.DataLoggerRasterConfigurations.Length; i++)
            {
                DAQ daq = CreateDaq(data_Logger_Template_Configuration.DataLoggerRasterConfigurations[i]);
                daqs.Add(daq);
            }
            return daqs;
        }

        private static DAQ CreateDaq(IDataLoggerRasterConfiguration rasterConfiguration)
        {
            //Variables
            List<uint[]> vars = CreateVariables(rasterConfiguration);

            // Measurement
            var (trigger1, triggerRemote1, startTriggerDetection, startTriggerOffset, startTriggerTimeOut) = GetStartTriggerDefinitions(rasterConfiguration);
            var (trigger2, triggerRemote2, stopTriggerOffset, stopTriggerTimeOut, autoRepeat) = GetStopTriggerDefinitions(rasterConfiguration);
            // Comes out as 0 when either the start or the stop trigger is enabled and 1 when
            // neither is; the converted value is the DAQ constructor's second argument.
            int dataReductionMode = rasterConfiguration.StartTrigger.Enabled || rasterConfiguration.StopTrigger.Enabled ? 0 : 1;
            uint triggerMode = (uint)dataReductionMode;

            // A down-sampling rate of 1, the default, becomes null so it is omitted, while 4 stays
            // 4; a negative sampling period such as -1 is written as 0.
            return new DAQ(rasterConfiguration.RasterID, triggerMode, rasterConfiguration.DGBlockOffset,
                                    (uint)rasterConfiguration.Unit, rasterConfiguration.DownSamplingRate != 1 ? rasterConfiguration.DownSamplingRate : (uint?)null,
                                    rasterConfiguration.Raster.SamplingPeriod < 0 ? 0 : rasterConfiguration.Raster.SamplingPeriod,
                                    rasterConfiguration.Raster.MinimumSamplingPeriod, vars)
            {
                MeasurementDuration = rasterConfiguration.MeasurementDuration,
                StartTriggerOffset = startTriggerOffset,
                StopTriggerOffset = stopTriggerOffset,
                StartTrigger = trigger1,
                StartTriggerRemote = triggerRemote1,
                StartTriggerDetection = startTriggerDetection,
                StartTriggerTimeOut = startTriggerTimeOut,
                TriggerMode = autoRepeat,
                StopTrigger = trigger2,
                StopTriggerRemote = triggerRemote2,
                StopTriggerTimeOut = stopTriggerTimeOut
            };
        }

        /// <summary>
        /// Returns the stop-trigger fields; when the stop trigger is disabled, every value except
        /// the trigger definition stays null and is therefore omitted from the JSON.
        /// </summary>
        private static (uint[], long?, double?, double?, uint?) GetStopTriggerDefinitions(IDataLoggerRasterConfiguration rasterConfiguration)
        {
            long? triggerRemote2 = null;
            double? stopTriggerOffset = null;
            double? stopTriggerTimeOut = null;

            // The definition array is taken whether or not the trigger is enabled, so a disabled
            // trigger can still carry one.
            uint[] trigger2 = rasterConfiguration.StopTrigger.TriggerDefinitionForDsDaq;
            if (rasterConfiguration.StopTrigger.Enabled)
            {
                // A remote trigger id is written only for a master trigger that is not itself
                // remote; any other enabled trigger gets no remote id.
                if (rasterConfiguration.StopTrigger.MasterTrigger && !rasterConfiguration.StopTrigger.RemoteTrigger)
                {
                    triggerRemote2 = rasterConfiguration.StopTrigger.TriggerId;
                }
                stopTriggerOffset = rasterConfiguration.StopTrigger.TriggerDelay;
                // The timeout is kept only when its enable flag is set, so a configured timeout
                // value is dropped while the flag is off.
                stopTriggerTimeOut = !rasterConfiguration.StopTrigger.TriggerTimeoutEnabled ? null : rasterConfiguration.StopTrigger.TriggerTimeout;
            }
            uint? autoRepeat;
            // Auto-repeat is omitted when the raster is a triggered raster with auto repeat on, or
            // when there is neither a stop trigger nor a positive duration; otherwise it is 1. For
            // example, stop trigger off with duration 0 gives null, and duration 5 gives 1. A NaN
            // duration also fails the positive test.
            if ((rasterConfiguration.Raster as Common.MeasurementConfiguration.ITriggeredRaster)?.AutoRepeatEnabled == true ||
                !rasterConfiguration.StopTrigger.Enabled && !(rasterConfiguration.MeasurementDuration > 0))
            {
                autoRepeat = null;
            }
            else
            {
                autoRepeat = 1;
            }

            return (trigger2, triggerRemote2, stopTriggerOffset, stopTriggerTimeOut, autoRepeat);
        }

        /// <summary>
        /// Mirrors the stop-trigger helper for the start trigger and adds a detection value; when
        /// the trigger is disabled, only the definition array is returned.
        /// </summary>
        private static (uint[], long?, int?, double?, double?) GetStartTriggerDefinitions(IDataLoggerRasterConfiguration rasterConfiguration)
        {
            long? triggerRemote1 = null;
            int? startTriggerDetection = null;
            double? startTriggerOffset = null;
            double? startTriggerTimeOut = null;
            uint[] trigger1 = rasterConfiguration.StartTrigger.TriggerDefinitionForDsDaq;
            if (rasterConfiguration.StartTrigger.Enabled)
            {
                if (rasterConfiguration.StartTrigger.MasterTrigger && !rasterConfiguration.StartTrigger.RemoteTrigger)
                {
                    triggerRemote1 = rasterConfiguration.StartTrigger.TriggerId;
                }
                // Detection is fixed at 1 for any enabled start trigger; it is null, and omitted,
                // otherwise.
                startTriggerDetection = 1;
                startTriggerOffset = rasterConfiguration.StartTrigger.TriggerDelay;
                startTriggerTimeOut = !rasterConfiguration.StartTrigger.TriggerTimeoutEnabled ? null : rasterConfiguration.StartTrigger.TriggerTimeout;
            }

            return (trigger1, triggerRemote1, startTriggerDetection, startTriggerOffset, startTriggerTimeOut);
        }

        /// <summary>
        /// Flattens the raster's signals into a list of definition arrays, each signal's own
        /// definition followed by its subsignals' definitions. For example, signal A with
        /// subsignals B and C, then signal D, gives [A, B, C, D]. Signals that are not device
        /// configurations, null definitions and null subsignal entries add nothing.
        /// </summary>
        private static List<uint[]> CreateVariables(IDataLoggerRasterConfiguration rasterConfiguration)
        {
            List<uint[]> vars = new List<uint[]>();
            foreach (var signalConfiguration in rasterConfiguration.SignalConfigurations)
            {
                // The cast yields null for signals that do not implement the device interface, so
                // such signals are skipped rather than causing an error.
                uint[] signalDefinition = (signalConfiguration as IDataLoggerSignalConfiguration_Device)?.SignalDefinitionForDsDaq;
                if (signalDefinition != null)
                {
                    vars.Add(signalDefinition);
                }

                IDataLoggerSubsignalConfiguration_Device[] subConfs = (signalConfiguration as IDataLoggerSignalConfiguration_Device)?.SubsignalConfigurations;
                if (subConfs != null)
                {
                    foreach (var subsignalConfiguration in subConfs)
                    {
                        if (subsignalConfiguration != null)
                        {
                            uint[] subdDefinition = subsignalConfiguration.SignalDefinitionForDsDaq;
                            if (subdDefinition != null)
                            {
                                vars.Add(subdDefinition);
                            }
                        }
                    }
                }
            }

            return vars;
        }


        /// <summary>
        /// Deletes local files first and changes the RTA file afterwards, so if the RTA step
        /// throws, the files are already gone and the fields keep their old values.
        /// </summary>
        public void RemoveConfiguration(string rtaFile)
        {
            if (string.IsNullOrEmpty(rtaFile))
            {
                throw new System.ArgumentException("RTA file not specified");
            }
            if (!System.IO.File.Exists(rtaFile))
            {
                throw new ArgumentException("File " + rtaFile + " does not exist");
            }
            // templateFile is null or empty if MakeConfiguration was never called;
            // RemoveLocalFiles then skips the template and only scans the RTA file's folder.
            RemoveLocalFiles(templateFile, System.IO.Path.GetDirectoryName(rtaFile));
            RemoveFromRTA(rtaFile);
            jsonContent = string.Empty;
            templateFile = string.Empty;
        }

        /// <summary>
        /// Deletes the given template file if it exists, then every configuration file directly in
        /// the folder (subfolders are not searched) together with the template of the same base
        /// name next to it; a missing folder makes the enumeration throw.
        /// </summary>
        public void RemoveLocalFiles(string template_File, string folder)
        {

            if (!string.IsNullOrEmpty(template_File) && System.IO.File.Exists(template_File))
            {
                System.IO.File.Delete(template_File);

            }

            if (!string.IsNullOrEmpty(folder))
            {
                foreach (var df in System.IO.Directory.EnumerateFiles(folder, "*" + JsonFileExtention))
                {
                    System.IO.File.Delete(df);
                    // Builds the sibling template path from the configuration file name, for
                    // example "Run1.DLC.JSON" gives "Run1.MF4" in the same directory.
                    string template = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(df), System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetFileNameWithoutExtension(df)) + TemplateFileExtention);
                    if (System.IO.File.Exists(template))
                    {
                        System.IO.File.Delete(template);
                    }
                }

            }
        }

        /// <summary>
        /// Loads the container, removes every part the data-logging find command returns and saves;
        /// when nothing is found, the file is not saved at all. If one removal fails, it throws
        /// before saving, so the file on disk is unchanged.
        /// </summary>
        private void RemoveFromRTA(string rtaFile)
        {
            // load data logging config file
            RtaContainerDocument rtaDoc = ContainerFoundationFactory.CreateContainerDocument<RtaContainerDocument>(rtaFile);
            var loadCommand = rtaDoc.GetCommand<ILoadCommand>();
            loadCommand.ContainerPath = rtaFile;
            if (!loadCommand.Execute())
            {
                throw new InvalidOperationException("Could not execute ILoadCommand for " + rtaFile);
            }

            var findCommandConfig = rtaDoc.GetCommand<IDataLoggingFindCommand>();
            if (!findCommandConfig.Execute())
            {
                throw new InvalidOperationException("Could not execute IDataLoggingFindCommand for " + rtaFile);
            }

            if (findCommandConfig.FoundParts.Count > 0)
            {
                foreach (var dataLoggingContainerPart in findCommandConfig.FoundParts)
                {
                    if (!rtaDoc.Parts.Remove(dataLoggingContainerPart))
                    {
                        throw new InvalidOperationException($"Could not remove {dataLoggingContainerPart} from {rtaFile}");
                    }
                }

                if (!rtaDoc.GetCommand<ISaveCommand>().Execute())
                {
                    throw new InvalidOperationException("Could not execute ISaveCommand for " + rtaFile);
                }
            }

        }

        /// <summary>
        /// Requires a prior MakeConfiguration, since it reads jsonContent and templateFile; it adds
        /// a configuration part holding the JSON and a template part pointing to the template file,
        /// both named after the template's base name.
        /// </summary>
        [SuppressMessage("Design", "CA1304:Specify CultureInfo", Justification = "<Pending>")]
        public void SaveConfiguration(string applicationId, string rtaFile)
        {
            if (string.IsNullOrEmpty(rtaFile))
            {
                throw new System.ArgumentException("RTA file not specified");
            }

            if (!System.IO.File.Exists(rtaFile))
            {
                throw new ArgumentException("File " + rtaFile + " does not exist");
            }
            // load data logging config file
            RtaContainerDocument rtaDoc = ContainerFoundationFactory.CreateContainerDocument<RtaContainerDocument>(rtaFile);
            var loadCommand = rtaDoc.GetCommand<ILoadCommand>();
            loadCommand.ContainerPath = rtaFile;
            if (!loadCommand.Execute())
            {
                throw new InvalidOperationException("Could not execute ILoadCommand for " + rtaFile);
            }

            string template_File_path = templateFile;

            // add generated information to data logging config file
            string confname = System.IO.Path.GetFileNameWithoutExtension(template_File_path);
            var rtaConfig = RtaContainerFactory.CreateDataLoggingConfigContainerPart(rtaDoc, applicationId, confname, "");
            // The JSON is passed as a stream built from the string, not as a file path.
            rtaConfig.ContentAccessor.Load(GenerateStreamFromString(jsonContent));
            var rtaTemplate = RtaContainerFactory.CreateDataLoggingTemplateContainerPart(rtaDoc, applicationId, confname, "");
            // The template part only refers to the file on disk through its path; its bytes are
            // not loaded here.
            rtaTemplate.ExternalPath = template_File_path;


            // Save the file
            var saveCommand = rtaDoc.GetCommand<ISaveCommand>();
            saveCommand.ContainerPath = rtaFile;
            if (!saveCommand.Execute())
            {
                throw new InvalidOperationException("Could not execute ISaveCommand for " + rtaFile);
            }
        }

        /// <summary>
        /// The writer uses its default UTF-8 encoding. Position is reset so the reader starts at
        /// the first byte, and the writer is not disposed because disposing it would also close the
        /// stream being returned.
        /// </summary>
        private static System.IO.Stream GenerateStreamFromString(string s)
        {
            var stream = new System.IO.MemoryStream();
            var writer = new System.IO.StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Checks if there is a valid RTA file
        /// </summary>
        /// <param name="rtaFile">Path to the RTA file</param>
        /// <returns>true if a RTA file is available</returns>
        public bool IsValidRtaFile(string rtaFile)
        {
            if (string.IsNullOrEmpty(rtaFile))
            {
                throw new System.ArgumentException("RTA file not specified");
            }
            if (!System.IO.File.Exists(rtaFile))
            {
                throw new ArgumentException("File " + rtaFile + " does not exist");
            }
            var rtaDoc = ContainerFoundationFactory.CreateContainerDocument<RtaContainerDocument>(rtaFile);
            var loadCommand = rtaDoc.GetCommand<ILoadCommand>();
            loadCommand.ContainerPath = rtaFile;
            return loadCommand.CanExecute(true);
        }
        /// <summary>
        /// Checks if the RTA file contains a data logging configuration for the application
        /// </summary>
        /// <param name="applicationNumber">application number</param>
        /// <param name="rtaFile">Path to the RTA file</param>
        /// <returns>true if exactly one configuration is available</returns>
        public bool IsConfigurationAvailable(long applicationNumber, string rtaFile)
        {
            if (string.IsNullOrEmpty(rtaFile))
            {
                throw new System.ArgumentException("RTA file not specified");
            }
            if (!System.IO.File.Exists(rtaFile))
            {
                throw new ArgumentException("File " + rtaFile + " does not exist");
            }
            // load data logging config file
            var rtaDoc = ContainerFoundationFactory.CreateContainerDocument<RtaContainerDocument>(rtaFile);
            var loadCommand = rtaDoc.GetCommand<ILoadCommand>();
            loadCommand.ContainerPath = rtaFile;
            if (loadCommand.CanExecute(true))
            {

                if (!loadCommand.Execute())
                {
                    throw new InvalidOperationException("Could not execute ILoadCommand for " + rtaFile);
                }

                var findCommand = rtaDoc.GetCommand<IFindCommand>();
                // Only configuration parts are matched, not template parts, so the count below is
                // of JSON parts for this application.
                findCommand.PartFilter = part => part is IDataLoggingConfigContainerPart dataLoggingConfig && (long?)dataLoggingConfig.ApplicationNumber == applicationNumber;
                if (!findCommand.Execute())
                {
                    throw new InvalidOperationException("Could not execute IFindCommand for IDataLoggingConfigContainerPart of " + rtaFile);
                }
                if (findCommand.FoundParts.Count > 1)
                {
                    throw new InvalidOperationException($"There must be no more than one JSON file for application part {applicationNumber} in {rtaFile} - {findCommand.FoundParts.Count} files found.");
                }

                return findCommand.FoundParts.Count == 1; //executable and a valid json file

            }
            return false;
        }


        /// <summary>
        /// Reads application part from RTA file
        /// </summary>
        /// <param name="applicationNumber">application number</param>
        /// <param name="rtaFile">the RTA file</param>
        /// <param name="outputFolder">folder for the extracted files, the RTA file's folder if empty</param>
        /// <returns>paths of the extracted configuration and template files</returns>
        public (string configFile, string templateFile) GetConfigurationFilesFromRta(long applicationNumber, string rtaFile, string outputFolder = "")
        {
            if (string.IsNullOrEmpty(rtaFile))
            {
                throw new System.ArgumentException("RTA file not specified");
            }
            if (!System.IO.File.Exists(rtaFile))
            {
                throw new ArgumentException("File " + rtaFile + " does not exist");
            }

            string jsoncontent;
            string config_file_path = string.Empty;
            string template_file_path = string.Empty;

            if (string.IsNullOrEmpty(outputFolder))
            {
                outputFolder = System.IO.Path.GetDirectoryName(rtaFile);
            }


            // load data logging config file
            var rtaDoc = ContainerFoundationFactory.CreateContainerDocument<RtaContainerDocument>(rtaFile);
            var loadCommand = rtaDoc.GetCommand<ILoadCommand>();
            loadCommand.ContainerPath = rtaFile;
            if (!loadCommand.Execute())
            {
                throw new InvalidOperationException("Could not execute ILoadCommand for " + rtaFile);
            }

            var findCommand = rtaDoc.GetCommand<IFindCommand>();
            findCommand.PartFilter = part => part is IDataLoggingConfigContainerPart dataLoggingConfig && (long?)dataLoggingConfig.ApplicationNumber == applicationNumber;
            if (!findCommand.Execute())
            {
                throw new InvalidOperationException("Could not execute IFindCommand for IDataLoggingConfigContainerPart of " + rtaFile);
            }
            if (findCommand.FoundParts.Count != 1)
            {
                throw new InvalidOperationException($"There must be only one JSON file for application part {applicationNumber} in {rtaFile} - {findCommand.FoundParts.Count} files found.");
            }
            var encoding = new UTF8Encoding();
            // The part's bytes are decoded as UTF-8; this decoder replaces invalid byte sequences
            // instead of throwing.
            jsoncontent = encoding.GetString(findCommand.FoundParts[0].ContentAccessor.GetAs<byte[]>());

            config_file_path = System.IO.Path.Combine(outputFolder, System.IO.Path.GetFileName(findCommand.FoundParts[0].ExternalAbsolutePath));
            // The configuration file is written before the template is looked up, so if the
            // template check below throws, this file stays on disk.
            System.IO.File.WriteAllText(config_file_path, jsoncontent);

            // load data logging template file
            var findCommand2 = rtaDoc.GetCommand<IFindCommand>();
            findCommand2.PartFilter = part => part is IDataLoggingTemplateContainerPart dataLoggingConfig && (long?)dataLoggingConfig.ApplicationNumber == applicationNumber;
            if (!findCommand2.Execute())
            {
                throw new InvalidOperationException("Could not execute IFindCommand for IDataLoggingTemplateContainerPart of " + rtaFile);
            }
            if (findCommand2.FoundParts.Count != 1)
            {
                throw new InvalidOperationException($"There must be only one template file for application part {applicationNumber} in {rtaFile} - {findCommand2.FoundParts.Count} files found.");
            }

            byte[] result = findCommand2.FoundParts[0].ContentAccessor.GetAs<byte[]>();

            template_file_path = System.IO.Path.Combine(outputFolder, System.IO.Path.GetFileName(findCommand2.FoundParts[0].ExternalAbsolutePath));
            System.IO.File.WriteAllBytes(template_file_path, result);

            return (config_file_path, template_file_path);
        }

        /// <summary>
        /// Reads application Config partID from RTA file
        /// </summary>
        /// <param name="rtaFile">the RTA file</param>
        /// <returns> tuple with bool and the application ID</returns>
        public (bool apppart, string appId) FindConfigurationIDinRTA(string rtaFile)
        {
            if (string.IsNullOrEmpty(rtaFile))
            {
                throw new System.ArgumentException("RTA file not specified");
            }
            if (!System.IO.File.Exists(rtaFile))
            {
                throw new ArgumentException("File " + rtaFile + " does not exist");
            }
            // load data logging config file
            var rtaDoc = ContainerFoundationFactory.CreateContainerDocument<RtaContainerDocument>(rtaFile);
            var loadCommand = rtaDoc.GetCommand<ILoadCommand>();
            loadCommand.ContainerPath = rtaFile;
            if (loadCommand.CanExecute(true))
            {
                if (!loadCommand.Execute())
                {
                    throw new InvalidOperationException("Could not execute ILoadCommand for " + rtaFile);
                }

                var findCommand = rtaDoc.GetCommand<IFindCommand>();
                findCommand.PartFilter = part => part is IDataLoggingConfigContainerPart;
                if (!findCommand.Execute())
                {
                    throw new InvalidOperationException("Could not execute IFindCommand for IDataLoggingConfigContainerPart of " + rtaFile);
                }
                bool foundApppart = findCommand.FoundParts.Count > 0;
                string configurationId = string.Empty;

                if (foundApppart)
                {
                    byte[] result = findCommand.FoundParts[0].ContentAccessor.GetAs<byte[]>();
                    // The JSON is decoded as UTF-8 and deserialized into the same type
                    // MakeConfiguration serializes.
                    configurationId = JsonConvert.DeserializeObject<DataLoggerConfiguration>(new UTF8Encoding().GetString(result)).PersistenceID;
                }

                return (foundApppart, configurationId);
            }

            return (false, string.Empty);
        }
    }

    /// <summary>
    /// Settings for one raster. The constructor creates an empty signal list and two new trigger
    /// objects, so CreateDaq can read StartTrigger.Enabled and StopTrigger.Enabled without null
    /// checks.
    /// </summary>
    public class DataLoggerRasterConfiguration : IDataLoggerRasterConfiguration
    {
        public DataLoggerRasterConfiguration(Common.MeasurementConfiguration.IRaster myRaster)
        {
            SignalConfigurations1 = new List<DataLoggerSignalConfiguration>();
            this.Raster = myRaster;
            this.StartTrigger = new DataLoggerTriggerConfiguration();
            this.StopTrigger = new DataLoggerTriggerConfiguration();
        }

        /// <summary>
        /// Returns a new array on every read; signals are added through SignalConfigurations1, and
        /// changes to the returned array are not kept.
        /// </summary>
        public IDataLoggerSignalConfiguration[] SignalConfigurations => SignalConfigurations1?.ToArray();

        public uint RasterID { get; set; }

        public IDataLoggerRasterConfiguration.UnitType Unit { get; set; }

        /// <summary>
        /// Starts at 1, the value CreateDaq leaves out of the JSON.
        /// </summary>
        public uint DownSamplingRate { get; set; } = 1;

        public double MeasurementDuration { get; set; }

        public uint TimestampByteOffsetInRecord { get; set; }

        public UInt16 TimestampType { get; set; }

        public uint RecordSize { get; set; }

        public UInt64 DGBlockOffset { get; set; }

        /// <summary>
        /// Set only by the constructor; CreateDaq reads its sampling periods, and
        /// GetStopTriggerDefinitions checks whether it is a triggered raster with auto repeat.
        /// </summary>
        public Common.MeasurementConfiguration.IRaster Raster { get; }
        public IDataLoggerTriggerConfiguration StartTrigger { get; set; }
        public IDataLoggerTriggerConfiguration StopTrigger { get; set; }

        public List<DataLoggerSignalConfiguration> SignalConfigurations1 { get; }
    }

    /// <summary>
    /// Implements the device interface, so CreateVariables includes its definition and its
    /// subsignals' definitions.
    /// </summary>
    public class DataLoggerSignalConfiguration : IDataLoggerSignalConfiguration_Device, IDataLoggerSignalConfiguration
    {
        public DataLoggerSignalConfiguration(Common.MeasurementConfiguration.ISignal mySignal)
        {
            this.Signal = mySignal;
        }

        /// <summary>
        /// Null arguments are ignored and the list is created on the first real add, so a signal
        /// without subsignals keeps a null list.
        /// </summary>
        internal void AddSubsignalConfiguration(IDataLoggerSubsignalConfiguration_Device mySubsignalConfiguration)
        {
            if (mySubsignalConfiguration is not null)
            {
                if (SubsignalConfigurations1 == null)
                {
                    SubsignalConfigurations1 = new List<IDataLoggerSubsignalConfiguration_Device>();
                }
                SubsignalConfigurations1.Add(mySubsignalConfiguration);
            }
        }

        /// <summary>
        /// Null until a subsignal has been added, otherwise a new array copy; CreateVariables
        /// handles both cases.
        /// </summary>
        public IDataLoggerSubsignalConfiguration_Device[] SubsignalConfigurations => SubsignalConfigurations1?.ToArray();

        public Common.MeasurementConfiguration.ISignal Signal { get; }

        public uint ByteOffsetInRecord { get; set; }

        /// <summary>
        /// A null definition is skipped by CreateVariables, so such a signal contributes only its
        /// subsignals.
        /// </summary>
        public uint[] SignalDefinitionForDsDaq { get; set; }

        public List<IDataLoggerSubsignalConfiguration_Device> SubsignalConfigurations1 { get; set; }
    }

    /// <summary>
    /// Settings for one subsignal variable; CreateVariables reads its definition after the parent
    /// signal's definition.
    /// </summary>
    public class DataLoggerSubsignalConfiguration : IDataLoggerSubsignalConfiguration_Device
    {
        public DataLoggerSubsignalConfiguration(Common.BasicVarDesc.IVDVariable myVariable)
        {
            this.Variable = myVariable;
        }

        public Common.BasicVarDesc.IVDVariable Variable { get; }

        public uint ByteOffsetInRecord { get; set; }

        public uint[] SignalDefinitionForDsDaq { get; set; }
    }
}
