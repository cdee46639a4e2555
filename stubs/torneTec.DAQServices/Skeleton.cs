// Stand-in for host types of torneTec.DAQServices (skeleton; members are added as the library uses them).
using System;

namespace torneTec.DAQServices
{
    public interface IDSDaqMPSystem
    {
    }

    public interface ITransaction
    {
    }

    public delegate void MeasurementEventHandler(object sender, EventArgs e);

}
