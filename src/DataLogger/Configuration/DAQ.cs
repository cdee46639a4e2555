/*
 * Holds the settings of one DAQ list. The constructor fixes the core values, and callers may
 * assign the trigger and duration values afterwards. In the nullable and list properties, null
 * means the value was never given.
 */
namespace torneTec.PlatformAdapterObjects.DataLogger.Configuration
{
    using System.Collections.Generic;

    internal class DAQ
    {
        public DAQ(uint serviceInstance, uint initialState, ulong dgBlockOffset, uint units, uint? downSamplingRate, double referencePeriod, double minReferencePeriod, IReadOnlyList<uint[]> variables)
        {
            ServiceInstance = serviceInstance;
            InitialState = initialState;
            DGBlockOffset = dgBlockOffset;
            Units = units;
            DownSamplingRate = downSamplingRate;
            ReferencePeriod = referencePeriod;
            MinReferencePeriod = minReferencePeriod;
            Variables = variables;
        }

        public uint ServiceInstance { get; }
        /// <summary>
        /// Fixed at 1 for every instance; no constructor argument or setter can change it.
        /// </summary>
        public uint TimeStampIndex { get { return 1; } }
        public uint InitialState { get; }
        public ulong DGBlockOffset { get; }
        public uint Units { get; }
        /// <summary>
        /// Nullable, so null means no down-sampling rate was supplied, which is distinct from a
        /// rate of zero.
        /// </summary>
        public uint? DownSamplingRate { get; }
        public double? MeasurementDuration { get; set; }
        public double ReferencePeriod { get; }
        public double MinReferencePeriod { get; }
        /// <summary>
        /// Start and stop trigger lists are separate references; setting one leaves the other
        /// untouched.
        /// </summary>
        public IReadOnlyList<uint> StartTrigger { get; set; }
        public long? StartTriggerRemote { get; set; }
        public int? StartTriggerDetection { get; set; }
        public double? StartTriggerOffset { get; set; }
        public double? StartTriggerTimeOut { get; set; }
        public uint? TriggerMode { get; set; }
        public IReadOnlyList<uint> StopTrigger { get; set; }
        public long? StopTriggerRemote { get; set; }
        public double? StopTriggerOffset { get; set; }
        public double? StopTriggerTimeOut { get; set; }
        /// <summary>
        /// Each entry is a uint array. The constructor stores the caller's list reference as given,
        /// so later changes to that list show through here.
        /// </summary>
        public IReadOnlyList<uint[]> Variables { get; }
    }
}
