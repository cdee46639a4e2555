// Stand-in for host types of torneTec.InterfaceDefinitions.PlatformManagement (skeleton; members are added as the library uses them).
using System;

namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    public enum BoolState
    {
    }

    public enum DeviceTypes
    {
    }

    public class EnablePlatformEventArgs : EventArgs
    {
    }

    public interface IFeatureManager
    {
    }

    public interface IHardwareNode
    {
    }

    public interface IHardwareProperty
    {
    }

    public interface IPlatformRegistrationInfo
    {
    }

    public interface IPlatformTree
    {
    }

    public enum MeasureState
    {
    }

    public enum PfmCapabilities
    {
    }

    public enum PlatformCalibrationState
    {
    }

    public enum PlatformInformation
    {
    }

    public enum PlatformProperty
    {
    }

    public enum PlatformProposedCalibrationState
    {
    }

    public enum PlatformStates
    {
    }

    public class RTPEventArgs : EventArgs
    {
    }

    public enum WizardPurpose
    {
    }

    public class GlobalStateEventArgs : EventArgs
    {
    }

    public class ProjectExperimentEventArgs : EventArgs
    {
    }

}
