/*
 * Builds a data logger in memory, turns it into a template with DataLoggerTemplateConfigurator,
 * fills in the raster and signal IDs that the template leaves open, and checks the JSON that
 * DataLoggerJSONConfigurator writes from it. The template step groups the active signals by
 * raster, and the JSON step turns each raster into one DAQ list. A logger with no origins is
 * expected to be refused at the template step.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.MeasurementConfiguration;
using torneTec.ControlDesk.DataLogging;
using torneTec.PlatformAdapterObjects.DataLogger;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    public class DataLoggerConfigurationTests
    {
        /// <summary>
        /// Three origins: speed is sampled in both rasters, torque only in fast, and the inactive
        /// origin in fast. The fast raster therefore holds three signals, two of them active, and
        /// the slow raster holds one.
        /// </summary>
        private static DataLogger Logger(Raster fast, Raster slow)
        {
            SignalOrigin speed = new SignalOrigin { DisplayName = "speed", VarDescVariable = new VDVariableClass { Name = "speed" } };
            speed.AddSignal(fast);
            speed.AddSignal(slow);
            SignalOrigin torque = new SignalOrigin { DisplayName = "torque", VarDescVariable = new VDVariableClass { Name = "torque" } };
            torque.AddSignal(fast);
            SignalOrigin inactive = new SignalOrigin { DisplayName = "off", VarDescVariable = new VDVariableClass { Name = "off" }, Active = false };
            inactive.AddSignal(fast);
            DataLogger logger = new DataLogger();
            logger.OriginList.AddRange(new[] { speed, torque, inactive });
            return logger;
        }

        [Fact]
        public void Template_GroupsTheActiveSignalsByRaster_AndBecomesOneDaqListPerRaster()
        {
            Raster fast = new Raster { Name = "10ms", SamplingPeriod = 0.01, MinimumSamplingPeriod = 0.001 };
            Raster slow = new Raster { Name = "100ms", SamplingPeriod = 0.1, MinimumSamplingPeriod = 0.001 };

            IDataLoggerTemplateConfiguration template = DataLoggerTemplateConfigurator.ConfigureDataLogger(Logger(fast, slow));

            // Rasters come out in the order they were first added. The inactive origin's signal is
            // left out, so the fast raster lists only speed and torque.
            Assert.Equal(new[] { "10ms", "100ms" }, template.DataLoggerRasterConfigurations.Select(r => r.Raster.Name));
            Assert.Equal(new[] { "speed", "torque" }, template.DataLoggerRasterConfigurations[0].SignalConfigurations.Select(s => s.Signal.Origin.DisplayName));
            // The IDs are numbered by hand because the template does not assign them. id++ runs
            // before the signals are filled, so the 10ms raster gets RasterID 1 and signals {2,4},
            // and the 100ms raster gets RasterID 2 and signal {3,4}.
            uint id = 1;
            foreach (IDataLoggerRasterConfiguration raster in template.DataLoggerRasterConfigurations)
            {
                raster.RasterID = id++;
                foreach (IDataLoggerSignalConfiguration_Device signal in raster.SignalConfigurations.Cast<IDataLoggerSignalConfiguration_Device>())
                {
                    signal.SignalDefinitionForDsDaq = new uint[] { id, 4 };
                }
            }
            // Only the slow raster gets a down-sampling rate, so the first DAQ list is expected to
            // carry no DownSamplingRate key at all.
            template.DataLoggerRasterConfigurations[1].DownSamplingRate = 5;

            DataLoggerJSONConfigurator configurator = new DataLoggerJSONConfigurator();
            // Only the file name of the given path is expected to end up as DataLoggingTemplate.
            configurator.MakeConfiguration(template, "config-7", "C:/logs/run.MF4");
            JObject json = JObject.Parse(configurator.JsonContent);

            Assert.Equal("config-7", (string)json["PersistenceID"]);
            Assert.Equal("run.MF4", (string)json["DataLoggingTemplate"]);
            JArray daqs = (JArray)json["DaqLists"];
            Assert.Equal(2, daqs.Count);
            // ServiceInstance carries the RasterID set above, and ReferencePeriod carries the
            // raster's SamplingPeriod.
            Assert.Equal(1u, (uint)daqs[0]["ServiceInstance"]);
            Assert.Equal(0.01, (double)daqs[0]["ReferencePeriod"]);
            Assert.Null(daqs[0]["DownSamplingRate"]);
            Assert.Equal(5u, (uint)daqs[1]["DownSamplingRate"]);
            // The first DAQ list has two variables, because the inactive origin is still left out.
            Assert.Equal(2, ((JArray)daqs[0]["Variables"]).Count);
        }

        [Fact]
        public void Template_OfALoggerWithoutVariables_IsRefused()
        {
            // An empty OriginList throws ArgumentException instead of giving an empty template.
            Assert.Throws<System.ArgumentException>(() => DataLoggerTemplateConfigurator.ConfigureDataLogger(new DataLogger()));
        }
    }
}
