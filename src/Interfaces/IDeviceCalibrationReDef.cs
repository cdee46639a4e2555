/*
 * Declares a COM interface for calibrating a device's memory images: reading and writing values,
 * loading and exporting hex files, managing memory images and moving data to or from the device.
 * It is exposed through IUnknown only, so native code binds to it by its GUID and by vtable slot
 * order, which follows declaration order. Members must not be reordered, and none may be inserted
 * before existing ones. Every method keeps PreserveSig and returns its HRESULT as an int, so
 * failures come back as codes for the caller to check rather than as exceptions. Results travel
 * back only through out and ref parameters.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using torneTec.PlatformAdapterObjects;
using DeviceInterfacesEnums = torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;

namespace torneTec.PlatformAdapterObjects.Interfaces
{
    /// <summary>
    /// IDeviceCalibration Interface
    /// </summary>	
    [ComVisible(true)]
    [Guid("905C8516-A042-11D5-87FD-00D0B74C25A5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Description("IDeviceCalibration Interface")]
    public interface IDeviceCalibrationReDef
    {
        /// <summary>
        /// The first argument crosses as a raw IUnknown pointer. The second is in/out, so the
        /// caller passes an object and may get a different object back in the same variable, which
        /// is only meaningful when the returned code signals success.
        /// </summary>
        [Description("method Read")]
		[return:MarshalAs(UnmanagedType.Error)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
        int Read(
        [In, MarshalAs(UnmanagedType.IUnknown)] object punkVDERead,
        [In, Out, MarshalAs(UnmanagedType.IUnknown)] ref object ppunkVSReadData);


        /// <summary>
        /// Both arguments are input only, so the returned code is the only result.
        /// </summary>
        [Description("method Write")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Write(
            [In, MarshalAs(UnmanagedType.IUnknown)] object punkVDEWrite,
            [In, MarshalAs(UnmanagedType.IUnknown)] object punkVSWrite);


        /// <summary>
        /// Only a status code comes back here; this signature has no parameter that returns a
        /// checksum value.
        /// </summary>
        [Description("method CalculateCheckSum")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CalculateCheckSum([In] int lMemoryImage, [In] DeviceInterfacesEnums.CheckSumAlgorithm chsualCheckAlgorithm);


        /// <summary>
        /// The out parameter is written by the implementation, and the caller's earlier value is
        /// discarded.
        /// </summary>
        [Description("method GetMemoryImageCount")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetMemoryImageCount(out int plImageCount);


        [Description("method GetActiveMemoryImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetActiveMemoryImage(out int plImageId);


        [Description("method SetActiveMemoryImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetActiveMemoryImage([In] int lImageId);


        /// <summary>
        /// The path is marshalled as a BSTR, and the format is marked optional in the metadata, so
        /// COM clients may leave it out.
        /// </summary>
        [Description("method LoadHexFile")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int LoadHexFile([In, MarshalAs(UnmanagedType.BStr)] string bstrPathName, [In, Optional] DeviceInterfacesEnums.HexFileFormats hefifoFormat);


        /// <summary>
        /// The new image's identifier comes back through the out parameter; it can be passed to the
        /// other methods that take an image identifier.
        /// </summary>
        [Description("method AddMemoryImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int AddMemoryImage([In] DeviceInterfacesEnums.MemoryImageType meimtyType, [In] int lSourceImage, out int plImageId);


        [Description("method RemoveMemoryImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int RemoveMemoryImage([In] int lImageId);


        [Description("method ExportMemoryImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ExportMemoryImage([In] int lImageId, [In, MarshalAs(UnmanagedType.BStr)] string bstrPathName, [In] DeviceInterfacesEnums.HexFileFormats hefifoFileFormat);


        /// <summary>
        /// MarshalAs Struct sends the object as a VARIANT, and ref lets the implementation replace
        /// the array the caller passed.
        /// </summary>
        [Description("method ReadDirect")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ReadDirect([In, Out, MarshalAs(UnmanagedType.Struct)] ref object pvaMemoryContentArray);


        /// <summary>
        /// Unlike ReadDirect, the VARIANT here goes one way only.
        /// </summary>
        [Description("method WriteDirect")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int WriteDirect([In, MarshalAs(UnmanagedType.Struct)] object vaMemoryContentArray);


        [Description("method ApplyAdjustment")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ApplyAdjustment([In] int lImageId);


        [Description("method CancelAdjustment")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CancelAdjustment([In] int lImageId);


        /// <summary>
        /// Takes no arguments, so it works on whatever state earlier calls have left in the
        /// implementing object.
        /// </summary>
        [Description("method Upload")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Upload();


        [Description("method Download")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Download();


        /// <summary>
        /// All three arguments are input only, unlike ReadFromImage, whose last argument is passed
        /// by reference.
        /// </summary>
        [Description("method WriteToImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int WriteToImage([In] int lImageId, [In, MarshalAs(UnmanagedType.IUnknown)] object punkVDEWrite, [In, MarshalAs(UnmanagedType.IUnknown)] object ppunkVSWrite);


        [Description("method ReadFromImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ReadFromImage([In] int lImageId, [In, MarshalAs(UnmanagedType.IUnknown)] object punkVDERead, [In, Out, MarshalAs(UnmanagedType.IUnknown)] ref object ppunkVSReadData);


        [Description("method GetMemoryImageId")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetMemoryImageId([In] int lImageType, out int plImageId);


        /// <summary>
        /// Both permission methods take the same request type and parameter pair, each as a plain
        /// 32-bit integer.
        /// </summary>
        [Description("method RequestPermission")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int RequestPermission([In] int lRequestType, [In] int lParameter);


        [Description("method ReturnPermission")]
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ReturnPermission([In] int lRequestType, [In] int lParameter);
    }
}
