// Stand-in for host types of torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums (skeleton; members are added as the library uses them).
using System;

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums
{
    public enum CaptureCapabilities
    {
    }

    public enum DeviceCalibrationStateValues
    {
    }

    public enum DeviceMeasurementStateValues
    {
    }

    public enum DevicePredefCalMemoryCommands
    {
    }

    public enum ErrorStates
    {
    }

    public enum FileFormats
    {
    }

    public enum FlashOption
    {
    }

    public enum LoadOption
    {
    }

    public enum TriggerCapabilities
    {
    }

}
