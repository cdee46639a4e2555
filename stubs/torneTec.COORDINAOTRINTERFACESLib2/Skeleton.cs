// Stand-in for the host's variable object coordinator (torneTec.COORDINAOTRINTERFACESLib2): the variable sets of the
// experiment's devices, each with a connection point for its events.
using System.Collections;
using System.Runtime.InteropServices;

namespace torneTec.COORDINAOTRINTERFACESLib2
{
    [Guid("9A5F0C3B-2E7D-4B18-8C64-1F2A3B4C5D61")]
    public interface IVariableSetEvents
    {
        void SignalBufferOverflowDetected(double timestamp);
    }

    public interface _VariableSet
    {
        string DeviceName { get; }
    }

    public interface _VariableSets : IEnumerable
    {
    }

    [Guid("9A5F0C3B-2E7D-4B18-8C64-1F2A3B4C5D62")]
    public interface _VariableObjectCoordinator
    {
        _VariableSets VariableSets { get; }
    }

    public interface IVariableObjectCoordinator3
    {
        void GetLatestTimestampSinceMeasurementStart(ref double Timestamp);
    }
}
