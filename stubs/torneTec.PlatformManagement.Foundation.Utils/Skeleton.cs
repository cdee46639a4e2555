// Stand-in for the host's platform management utilities (torneTec.PlatformManagement.Foundation.Utils).
using System;
using System.Text.RegularExpressions;
using torneTec.Common.Serialization;
using torneTec.InterfaceDefinitions.PlatformManagement;

namespace torneTec.PlatformManagement.Foundation.Utils
{
    /// <summary>Finishes a transaction of the host's transaction state.</summary>
    public class TransactionHelper
    {
        private readonly ITransactionState transactionState;
        private readonly Guid transactionId;

        public TransactionHelper(object featureManager, Guid transactionId)
        {
            transactionState = (ITransactionState)featureManager;
            this.transactionId = transactionId;
        }

        public void FinishTransaction()
        {
            transactionState.SetTransactionState(transactionId, TransactionState.Finished, new string[0]);
        }
    }

    /// <summary>Keeps a platform's configuration in a section stream, to be read back when it is assigned.</summary>
    public class SimplePlatformConfigurationSerializer : IDisposable
    {
        public DSSerializeExt Stream { get; private set; }

        public void Serialize(IPlatformObject platform)
        {
            Stream = new DSSerializeExt();
            (platform as torneTec.PlatformObjects.ControlDeskPlatform.ControlDeskPlatform)?.Serialize(Stream);
        }

        /// <summary>Opens the stream for reading at its top; false when there is nothing to read.</summary>
        public bool OpenDeviceSection(StreamMode mode)
        {
            return Stream != null && mode == StreamMode.StreamModeRead;
        }

        public void Dispose()
        {
            Stream = null;
        }
    }

    public static class NetworkClientsHelper
    {
        private static readonly Regex macAddress = new Regex("^([0-9A-Fa-f]{2}[-:]){5}[0-9A-Fa-f]{2}$");

        /// <summary>A MAC address is six hex byte pairs joined by '-' or ':'.</summary>
        public static bool IsValidMacAddress(string address, bool allowNullOrEmpty)
        {
            return string.IsNullOrEmpty(address) ? allowNullOrEmpty : macAddress.IsMatch(address);
        }
    }
}
