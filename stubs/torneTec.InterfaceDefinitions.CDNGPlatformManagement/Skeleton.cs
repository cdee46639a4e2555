// Stand-in for host types of torneTec.InterfaceDefinitions.CDNGPlatformManagement: the members the library uses.
using System;
using System.Collections.Generic;
using torneTec.InterfaceDefinitions.PlatformManagement;

namespace torneTec.InterfaceDefinitions.CDNGPlatformManagement
{
    public interface IPlatformApplicationImageAccess
    {
        bool ReloadApplication(object item);
        bool ReplaceApplication(object node, string fileName);
        IEnumerable<object> GetAllApplications();
        object AddApplication(string filePath, bool suppressDialog = false);
        void ActivateApplication(object item);
        void RemoveApplication(object item);
    }

    public interface IPlatformSpecificFileDialogWrapper
    {
        PlatformSpecificFileDialogResult ShowDialog(PfmPlatformType[] platformTypes, object arg1, IntPtr parentHandle, bool arg3, object arg4, object arg5);
    }

    public class PlatformSpecificFileDialogResult
    {
        public string[] SelectedFiles { get; set; }
        public PlatformSpecificFileDialogResultType DialogResult { get; set; }
    }

    public interface IPlatformSystemProvider
    {
        bool IsSystemMember(IPlatformObject owner);
        bool IsSystemReloadNeeded(IPlatformObject owner);
        object GetAccordingSystem(IPlatformObject owner);
        void Reload(object arg0);
    }

    public interface IXGridProvider
    {
        void BringToFront();
    }

}
