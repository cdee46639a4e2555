// Stand-in for host types of torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib (skeleton; members are added as the library uses them).
using System;

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib
{
    public interface ICaptureCapabilities
    {
    }

    public interface IDeviceCalibration
    {
    }

    public interface IDeviceCalibration2
    {
    }

    public interface IDeviceCalibration3
    {
    }

    public interface IDeviceCalibration4
    {
    }

    public interface IDeviceDataSink
    {
        int StateChanged(int lState, object vaParam1, object vaParam2, object vaParam3);
        int Update(int lParameter);
    }

    public interface IDeviceDataSink2
    {
        int StateChanged(int lState, object vaParam1, object vaParam2, object vaParam3);
        int Update(int lParameter);
    }

    public interface IDeviceFlashManagement
    {
    }

    public interface IDeviceMeasurement
    {
    }

    public interface IDeviceMeasurement2
    {
    }

    public interface IDeviceMeasurement3
    {
    }

    public interface IDeviceMemorySegments
    {
    }

    public interface IDevicePlatformNG
    {
    }

    public interface IDevicePrerequisites
    {
    }

    public interface IDeviceProperties
    {
    }

    public interface IDeviceProperties2
    {
    }

    public interface IDeviceRealtimeApplication
    {
    }

    public interface IDeviceState
    {
    }

    public interface IDeviceState2
    {
    }

    public interface IMeasurementConfiguration
    {
    }

    public interface IMeasurementDeviceEvents
    {
    }

    public interface IReferenceClock
    {
        bool ConversionParametersUsable { get; }
        double MacroTickMeaning { get; }
        double MicroTickMeaning { get; }
        int GetConversionParameters(out double dSlope, out double dIntercept, out double dOffsetX);
        int GetCurrentInterval(out long maxVal, out long minVal);
        int GetOldConversionParameters(out double dSlope, out double dIntercept, out double dOffsetX);
        int RecalcTargetStartTime(int reason, long firstCandidate, long lastCandidate);
        long CalibrationOffsetTargetTime { get; }
        long CurrentIntervalMaxValue { set; }
        long MeasurementOffsetPCTime { get; }
        long MeasurementOffsetTargetTime { get; }
        long TargetFrequency { get; }
    }

    public interface IStateTransitionSupervision
    {
    }

    public interface ITimeStampConverter
    {
        bool IsConvertTimeStampsCalibrationAllowed { get; }
        bool IsConvertTimeStampsMeasurementAllowed { get; }
        int AdviseForEarlySynchronization();
        int AdviseToTimeStampConverter(object timeStampConverterConfiguration, out uint pdwCookie);
        int ConvertTargetTimeStampsWithMeasurementOffset(ref Int64[] timeStamps, int count, uint cookie);
        int ConvertTargetTimeStampsWithoutOffset(ref Int64[] timeStamps, int count, uint cookie);
        int UnadviseForEarlySynchronization();
        int UnadviseFromTimeStampConverter(uint dwCookie);
    }

    public interface IVariableObserver
    {
    }

    public class MultipleConnectionEventArgs : EventArgs
    {
    }

    public interface _Device
    {
        string DisplayName { get; set; }
    }

}
