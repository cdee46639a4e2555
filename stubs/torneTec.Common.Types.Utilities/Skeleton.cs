// Stand-in for the host's service access and object factories (torneTec.Common.Types.Utilities).
using System;

namespace torneTec.Common.Types.Utilities
{
    /// <summary>Reaches the host's services through its one service provider.</summary>
    public static class ServiceAccess
    {
        public static T GetService<T>() where T : class => torneTec.Common.ServiceProvider.ServiceProvider.Instance.GetService<T>();
    }

    /// <summary>Creates host objects by their registered type name.</summary>
    public class TypeFactory
    {
        public T CreateObjectQualified<T>(string typeName, bool throwOnError) where T : class
        {
            object created = typeName == ObjectFactoryTypeNames.ServiceProvider ? new torneTec.Common.ServiceProvider.ServiceProvider() : null;
            if (created == null && throwOnError)
            {
                throw new InvalidOperationException(typeName);
            }
            return created as T;
        }
    }

    public static class TypeFactories
    {
        public static TypeFactory Factory { get; } = new TypeFactory();
    }

    public static class ObjectFactoryTypeNames
    {
        public const string ServiceProvider = "ServiceProvider";
    }
}
