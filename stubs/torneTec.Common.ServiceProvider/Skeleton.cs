// Stand-in for the host's service provider (torneTec.Common.ServiceProvider): one registry of services by type,
// shared by every provider object, looked up by type or by the type's GUID.
using System;
using System.Collections.Generic;
using torneTec.Common.ServiceProviderInterfaces;

namespace torneTec.Common.ServiceProvider
{
    public class ServiceProvider : IServiceProvider, ISpServiceProvider
    {
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static ServiceProvider Instance { get; } = new ServiceProvider();

        public object GetService(Type serviceType)
        {
            return services.TryGetValue(serviceType, out object service) ? service : null;
        }

        public object GetService(Guid serviceId)
        {
            foreach (KeyValuePair<Type, object> service in services)
            {
                if (service.Key.GUID == serviceId)
                {
                    return service.Value;
                }
            }
            return null;
        }

        public T GetService<T>() where T : class => GetService(typeof(T)) as T;

        public void RegisterService<TService, TImplementation>(TImplementation service) where TImplementation : TService
        {
            services[typeof(TService)] = service;
        }

        public void RegisterService<TService>(TService service)
        {
            services[typeof(TService)] = service;
        }

        /// <summary>Forgets every service; a new host session starts empty.</summary>
        public static void Clear()
        {
            services.Clear();
        }
    }
}
