// Stand-in for host types of torneTec.Common.ServiceProviderInterfaces: the members the library uses.
using System;

namespace torneTec.Common.ServiceProviderInterfaces
{
    public interface ISpServiceProvider
    {
        object GetService(Guid serviceId);
    }

    public interface IComponentServices
    {
        IntPtr ApplicationWindow { get; }
    }

}
