namespace torneTec.PlatformAdapterObjects.DataLogger
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using torneTec.ControlDesk.DataLogging;
    using torneTec.Common.MeasurementConfiguration;
    using torneTec.PlatformObjects.Common.Resources;
    using torneTec.Common.BasicVarDesc;

    /// <summary>
    /// The data logger configuration object that has to be applied to the platform.
    /// </summary>
    /// <remarks>
    /// Creation date: 12/10/2023
    /// </remarks>
    public class DataLoggerTemplateConfiguration: IDataLoggerTemplateConfiguration
    {

        /// <summary>
        /// Initializes the logger template.
        /// </summary>
        /// <param name="myLogger">The data logger.</param>
        public DataLoggerTemplateConfiguration(IDataLogger myLogger)
        {
            // The list starts empty and non-null, so ConfigureDataLogger can add to it directly
            // and the array view below never returns null unless the setter assigns null.
            DataLoggerRasterConfigurations1 = new List<DataLoggerRasterConfiguration>();
            Logger = myLogger;
        }
        /// <summary>
        /// Gets the logger raster configurations as array.
        /// </summary>
        public IDataLoggerRasterConfiguration[] DataLoggerRasterConfigurations
        {
            get
            {
                // A fresh array on every call; adding to the returned array does not change the
                // list, so callers must use DataLoggerRasterConfigurations1 to modify the
                // configuration.
                return DataLoggerRasterConfigurations1?.ToArray();
            }
        }
        /// <summary>
        /// Gets or sets the DAQ controller clock frequency.
        /// </summary>
        /// <value>The DAQ clock frequency.</value>
        public ulong DAQClockFrequency { get; set; }

        /// <summary>
        /// Gets or sets the logger raster configurations.
        /// </summary>
        public List<DataLoggerRasterConfiguration> DataLoggerRasterConfigurations1 { get; set; }

        /// <summary>
        /// Gets the logger
        /// </summary>
        public IDataLogger Logger { get; }
    }

    /// <summary>
    /// This static helper class provides inplementation details for creation and configuration
    /// of DataLoggerTemplateConfiguration.
    /// </summary>
    /// <remarks>
    /// Creation date: 12/10/2023
    /// </remarks>
    public static class DataLoggerTemplateConfigurator
    {
        /// <summary>
        /// Creates and configures a new data logger configuration template.
        /// </summary>
        /// <param name="dataLogger">The CD data logger with the configuration.</param>
        /// <returns></returns>
        public static IDataLoggerTemplateConfiguration ConfigureDataLogger(IDataLogger dataLogger)
        {
            // Stays null only if the argument check fails, and that path throws, so a returned
            // value is never null.
            DataLoggerTemplateConfiguration dataLoggerTemplate = null;

            // Check parameters
            if ((dataLogger != null) && dataLogger.Origins.Any())
            {
                // A logger with origins always produces a template, even when no origin is active
                // or no signal has a raster; the raster list is then empty.
                dataLoggerTemplate = new DataLoggerTemplateConfiguration(dataLogger);

                foreach (var origin in dataLogger.Origins)
                {
                    // Inactive origins and origins without a signal list are skipped silently
                    // instead of failing.
                    if ((origin.Signals != null) && origin.Active)
                    {
                        // Create all necessary raster and subcriber signals configurations.
                        foreach (var signal in origin.Signals)
                        {
                            // Signals without a raster cannot be grouped and are left out of the
                            // template.
                            if (signal.Raster != null)
                            {
                                // Find raster configuration
                                var rasterConfiguration = dataLoggerTemplate.DataLoggerRasterConfigurations1.FirstOrDefault(s => s.Raster.Name == signal.Raster.Name);
                                DataLoggerSignalConfiguration signalConfiguration = null;

                                // Rasters are matched by name, so two raster objects with the same
                                // name share one configuration.
                                if (rasterConfiguration == null)
                                {
                                    rasterConfiguration = new DataLoggerRasterConfiguration(signal.Raster);
                                    dataLoggerTemplate.DataLoggerRasterConfigurations1.Add(rasterConfiguration);
                                }
                                else
                                {
                                    // Find signal configuration
                                    signalConfiguration = rasterConfiguration.SignalConfigurations1.FirstOrDefault(s => s.Signal.Origin.DisplayName == signal.Origin.DisplayName);
                                }

                                // Also true for a newly created raster, which has no signals yet
                                // to compare against.
                                if (signalConfiguration == null)
                                {
                                    // Can throw ArgumentException when the signal origin has no
                                    // IVDVariable, which aborts the whole template build.
                                    signalConfiguration = CreateSignalConfiguration(signal);
                                    rasterConfiguration.SignalConfigurations1.Add(signalConfiguration);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                throw new ArgumentException(CommonResources.IDS_EXCEPTION_INVALID_PARAMETER);
            }

            return dataLoggerTemplate;
        }

        /// <summary>
        /// Creates a new signal configuration for the given signal.
        /// </summary>
        /// <param name="signal">The logger signal instance. </param>
        public static DataLoggerSignalConfiguration CreateSignalConfiguration(ISignal signal)
        {
            DataLoggerSignalConfiguration signalConfiguration = new DataLoggerSignalConfiguration(signal);

            // Only map and curve variables get subsignals; any other IVDVariable yields a signal
            // configuration with none.
            if (signal.Origin.VarDescVariable is IVDVariable vdVariable)
            {
                if (vdVariable is IVDMap mapVar)
                {
                    // The order X axis, Y axis, function values is the subsignal order; an axis
                    // that is missing or is not an IVDVariable still adds an entry built from
                    // null, so the count stays three.
                    signalConfiguration.AddSubsignalConfiguration(new DataLoggerSubsignalConfiguration(mapVar.XAxis != null ? mapVar.XAxis as IVDVariable : null));
                    signalConfiguration.AddSubsignalConfiguration(new DataLoggerSubsignalConfiguration(mapVar.YAxis != null ? mapVar.YAxis as IVDVariable : null));
                    signalConfiguration.AddSubsignalConfiguration(new DataLoggerSubsignalConfiguration(mapVar.FunctionValues != null ? mapVar.FunctionValues as IVDVariable : null));
                }
                else if (vdVariable is IVDCurve curveVar)
                {
                    // Curves have no Y axis, so their subsignals are X axis and function values,
                    // always two entries.
                    signalConfiguration.AddSubsignalConfiguration(new DataLoggerSubsignalConfiguration(curveVar.XAxis != null ? curveVar.XAxis as IVDVariable : null));
                    signalConfiguration.AddSubsignalConfiguration(new DataLoggerSubsignalConfiguration(curveVar.FunctionValues != null ? curveVar.FunctionValues as IVDVariable : null));
                }
            }
            else
            {
                throw new ArgumentException(CommonResources.IDS_EXCEPTION_INVALID_PARAMETER);
            }

            return signalConfiguration;
        }

        /// <summary>
        /// Filters out the raster configurations that needs a Hardware trigger (DsDaq service).
        /// </summary>
        /// <param name="startTrigger">Indicates if the start trigger or the stop trigger is requested.</param>
        /// <returns>The array of raster configurations with the partizipating Hardware triggers.</returns>
        public static IDataLoggerRasterConfiguration[] GetRasterConfigurationsWithHardwareTriggers(bool startTrigger, IDataLoggerTemplateConfiguration loggerConfiguration)
        {
            List<IDataLoggerRasterConfiguration> rasterConfigurationsWithHardwareTrigger = null;

            // A template with no rasters counts as invalid input here and throws, rather than
            // returning an empty result.
            if ((loggerConfiguration != null) && (loggerConfiguration.DataLoggerRasterConfigurations != null) && loggerConfiguration.DataLoggerRasterConfigurations.Any())
            {
                foreach (var item in loggerConfiguration.DataLoggerRasterConfigurations)
                {
                    var trigger = startTrigger ? item.StartTrigger : item.StopTrigger;
                    // A missing trigger counts as no hardware trigger.
                    if (trigger?.HardwareTrigger == true)
                    {
                        if (rasterConfigurationsWithHardwareTrigger == null)
                        {
                            rasterConfigurationsWithHardwareTrigger = new List<IDataLoggerRasterConfiguration>();
                        }

                        rasterConfigurationsWithHardwareTrigger.Add(item);
                    }
                }
            }
            else
            {
                throw new ArgumentException(CommonResources.IDS_EXCEPTION_INVALID_PARAMETER);
            }

            // Returns null, not an empty array, when no raster uses a hardware trigger, so callers
            // must check for null.
            return rasterConfigurationsWithHardwareTrigger?.ToArray();
        }

        /// <summary>
        /// Transfers the trigger settings from a remote master platform configuration to the given raster configurations.
        /// </summary>
        /// <param name="rasterName">The raster name to access.</param>
        /// <param name="startTrigger">Indicates wether the start trigger or the stop trigger is changed.</param>
        /// <param name="trigger">The remote trigger to transfer</param>
        public static bool SetRemoteTriggerInformationForRaster(string rasterName, bool startTrigger, IDataLoggerTriggerConfiguration trigger, IDataLoggerTemplateConfiguration loggerConfiguration)
        {
            bool success = false;

            // A null trigger, a missing configuration or one with no rasters throws, while an
            // unknown raster name only returns false.
            if ((trigger != null) && (loggerConfiguration != null) && (loggerConfiguration.DataLoggerRasterConfigurations != null) && loggerConfiguration.DataLoggerRasterConfigurations.Any())
            {
                var rasterConfiguration = loggerConfiguration.DataLoggerRasterConfigurations.FirstOrDefault(s => s.Raster.Name == rasterName);
                if (rasterConfiguration != null)
                {
                    var routerTrigger = startTrigger ? rasterConfiguration.StartTrigger : rasterConfiguration.StopTrigger;

                    // Only a trigger marked as remote takes the master's values; otherwise nothing
                    // changes and the result is false.
                    if ((routerTrigger != null) && routerTrigger.RemoteTrigger)
                    {
                        // Copies the trigger identity, timing and timeout settings, but not the
                        // Enabled, HardwareTrigger, MasterTrigger, RemoteTrigger or DsDaq
                        // definition values, which stay local.
                        routerTrigger.TriggerId = trigger.TriggerId;
                        routerTrigger.ApplicationSequenceId = trigger.ApplicationSequenceId;
                        routerTrigger.TriggerDelay = trigger.TriggerDelay;
                        routerTrigger.TriggerTimeoutEnabled = trigger.TriggerTimeoutEnabled;
                        routerTrigger.TriggerTimeout = trigger.TriggerTimeout;
                        success = true;
                    }
                }
            }
            else
            {
                throw new ArgumentException(CommonResources.IDS_EXCEPTION_INVALID_PARAMETER);
            }

            return success;
        }

        /// <summary>
        /// Checks if the defined raster configuration configuration has a configured remote 
        /// trigger for the given start or stop configuration.
        /// </summary>
        /// <param name="rasterName">The raster name to access.</param>
        /// <param name="startTrigger">Indicates wether the start trigger or the stop trigger is checked.</param>
        public static bool HasRasterRemoteTrigger(string rasterName, bool startTrigger, IDataLoggerTemplateConfiguration loggerConfiguration)
        {
            bool hasTrigger = false;

            if ((loggerConfiguration != null) && (loggerConfiguration.DataLoggerRasterConfigurations != null) && loggerConfiguration.DataLoggerRasterConfigurations.Any())
            {
                // An unknown raster name returns false, while a configuration without rasters
                // throws.
                var rasterConfiguration = loggerConfiguration.DataLoggerRasterConfigurations.FirstOrDefault(s => s.Raster.Name == rasterName);
                if (rasterConfiguration != null)
                {
                    var trigger = startTrigger ? rasterConfiguration.StartTrigger : rasterConfiguration.StopTrigger;

                    if ((trigger != null) && trigger.RemoteTrigger)
                    {
                        hasTrigger = true;
                    }
                }
            }
            else
            {
                throw new ArgumentException(CommonResources.IDS_EXCEPTION_INVALID_PARAMETER);
            }

            return hasTrigger;
        }

        /// <summary>
        /// Checks if the defined raster configurations configuration has a start trigger that was configured as master.
        /// </summary>
        public static bool HasMasterStartTrigger(IDataLoggerTemplateConfiguration loggerConfiguration)
        {
            // Unlike the other helpers this one does not throw on null or empty input and returns
            // false instead.
            bool hasTrigger = false;

            if ((loggerConfiguration != null) && (loggerConfiguration.DataLoggerRasterConfigurations != null) && loggerConfiguration.DataLoggerRasterConfigurations.Any())
            {
                foreach (var item in loggerConfiguration.DataLoggerRasterConfigurations)
                {
                    if (item.StartTrigger?.MasterTrigger ?? false)
                    {
                        hasTrigger = true;
                        break;
                    }

                }
            }

            return hasTrigger;
        }
    }
}
