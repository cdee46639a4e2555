// Stand-in for the host's data logging interfaces (torneTec.ControlDesk.DataLogging).
using System.Collections.Generic;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.MeasurementConfiguration;

namespace torneTec.ControlDesk.DataLogging
{
    /// <summary>A data logger of the experiment: the variables it records.</summary>
    public interface IDataLogger
    {
        IEnumerable<ISignalOrigin> Origins { get; }
    }

    public interface IDataLoggerTriggerConfiguration
    {
        bool Enabled { get; set; }
        bool HardwareTrigger { get; set; }
        bool MasterTrigger { get; set; }
        bool RemoteTrigger { get; set; }
        long ApplicationSequenceId { get; set; }
        long TriggerId { get; set; }
        double TriggerDelay { get; set; }
        uint[] TriggerDefinitionForDsDaq { get; set; }
        bool TriggerTimeoutEnabled { get; set; }
        double TriggerTimeout { get; set; }
    }

    public interface IDataLoggerSignalConfiguration
    {
        ISignal Signal { get; }
    }

    public interface IDataLoggerSignalConfiguration_Device
    {
        uint ByteOffsetInRecord { get; set; }
        uint[] SignalDefinitionForDsDaq { get; set; }
        IDataLoggerSubsignalConfiguration_Device[] SubsignalConfigurations { get; }
    }

    public interface IDataLoggerSubsignalConfiguration_Device
    {
        IVDVariable Variable { get; }
        uint ByteOffsetInRecord { get; set; }
        uint[] SignalDefinitionForDsDaq { get; set; }
    }

    public interface IDataLoggerRasterConfiguration
    {
        enum UnitType : uint { Seconds, Milliseconds, Microseconds }

        IRaster Raster { get; }
        IDataLoggerSignalConfiguration[] SignalConfigurations { get; }
        uint RasterID { get; set; }
        UnitType Unit { get; set; }
        uint DownSamplingRate { get; set; }
        double MeasurementDuration { get; set; }
        uint TimestampByteOffsetInRecord { get; set; }
        ushort TimestampType { get; set; }
        uint RecordSize { get; set; }
        ulong DGBlockOffset { get; set; }
        IDataLoggerTriggerConfiguration StartTrigger { get; set; }
        IDataLoggerTriggerConfiguration StopTrigger { get; set; }
    }

    public interface IDataLoggerTemplateConfiguration
    {
        IDataLoggerRasterConfiguration[] DataLoggerRasterConfigurations { get; }
        ulong DAQClockFrequency { get; set; }
        IDataLogger Logger { get; }
    }
}

namespace torneTec.ControlDesk.DataLogging
{
    public class DataLogger : IDataLogger
    {
        public List<ISignalOrigin> OriginList { get; } = new List<ISignalOrigin>();
        public IEnumerable<ISignalOrigin> Origins => OriginList;
    }
}
