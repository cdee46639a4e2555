// Stand-in for the host's service access of the infrastructure (torneTec.ControlDesk.Infrastructure.ServiceProvider).
namespace torneTec.ControlDesk.Infrastructure.ServiceProvider
{
    public static class ServiceProviderAccess
    {
        /// <summary>The registered service of a type; null when there is none.</summary>
        public static T GetType<T>() where T : class => torneTec.Common.ServiceProvider.ServiceProvider.Instance.GetService<T>();
    }
}
