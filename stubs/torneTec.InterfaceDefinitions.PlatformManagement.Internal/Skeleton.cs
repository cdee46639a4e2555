// Stand-in for host types of torneTec.InterfaceDefinitions.PlatformManagement.Internal: the members the library uses.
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
        bool EnablePlatform { get; set; }
        bool EnablePlatformEditable { get; }
    }

    public interface IPlatformFacade
    {
    }

    public interface IAdvancedProgressProvider
    {
        int AttachToGlobalActivity(int arg0, int arg1, string arg2, int arg3);
        void ChangeDescription(int cookie, string description);
        void DetachFromGlobalActivity(int arg0);
        void Step(int cookie, int iSteps);
    }

    public interface IProgressSupport
    {
        void RegisterActivityHandler(ProgressSupportActivityHandler arg0, ProgressSupportActivity arg1);
        void UnregisterActivityHandler(ProgressSupportActivityHandler RegisteredHandler, ProgressSupportActivity ProgressSourceActivity);
    }

    public class ProgressSupportEventArgs : EventArgs
    {
        public ProgressSupportEventArgs(int progressPercent, string description)
        {
            ProgressPercent = progressPercent;
            Description = description;
        }

        public int ProgressPercent { get; }
        public string Description { get; }
    }

    public delegate void ProgressSupportActivityHandler(object sender, ProgressSupportEventArgs e);

    /// <summary>Answers the questions a download asks on its way (reload? overwrite? ...).</summary>
    public interface IDownloadSteerer
    {
        Func<string, IPlatformObject> PlatformObjectGetterFunctor { get; set; }
        DownloadResult DownloadResult { get; }
        object Query(string name, params object[] args);
    }

    public interface IDownloadSteererFactory
    {
        IDownloadSteerer NewAutomationDownloadSteerer(object owner);
        IDownloadSteerer NewInteractiveDownloadSteerer(object owner);
    }

    public interface IProductSettingsProviderInternal
    {
        /// <summary>A product setting of a section; the default when it is not set.</summary>
        object ReadSetting(string section, string name, string defaultValue, Type type);
    }

}
