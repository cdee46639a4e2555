// Stand-in for host types of torneTec.InterfaceDefinitions.PlatformManagement.Internal (skeleton; members are added as the library uses them).
using System;

namespace torneTec.InterfaceDefinitions.PlatformManagement.Internal
{
    public interface IBasePlatform
    {
        PfmCapabilities PoCapabilities { get; }
        void Connect();
    }

    public interface IEnablePlatformProperty
    {
    }

    public interface IPlatformFacade
    {
    }

    public interface IAdvancedProgressProvider
    {
    }

    public interface IProgressSupport
    {
    }

    public enum ProgressSupportActivity
    {
    }

    public class ProgressSupportEventArgs : EventArgs
    {
    }

    public delegate void ProgressSupportActivityHandler(object sender, ProgressSupportEventArgs e);

}
