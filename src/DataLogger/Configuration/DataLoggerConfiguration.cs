/*
 * Bundles a persistence ID, a logging template string and the DAQ lists into one read-only record
 * whose Version is always 1.
 */
namespace torneTec.PlatformAdapterObjects.DataLogger.Configuration
{
    using System.Collections.Generic;

    internal class DataLoggerConfiguration
    {
        public DataLoggerConfiguration(string persistenceID, string dataLoggingTemplate, IReadOnlyList<DAQ> daqLists)
        {
            Version = 1;
            PersistenceID = persistenceID;
            DataLoggingTemplate = dataLoggingTemplate;
            // The DAQ list reference is stored as passed, without a copy.
            DaqLists = daqLists;
        }

        public uint Version { get; }
        public string PersistenceID { get; }
        public string DataLoggingTemplate { get; }
        public IReadOnlyList<DAQ> DaqLists { get; }
    }
}
