/*
 * Declares a COM-visible managed view of an unmanaged interface whose members pass integer image
 * ids, enum-typed formats and algorithms, BSTR paths, IUnknown objects and VARIANT values. Every
 * member returns the native HRESULT as an int instead of turning failures into exceptions, so
 * callers must check each result themselves. The members form one IUnknown-based vtable, so their
 * declared order, not their names, decides which native slot each call reaches. Several members
 * take an int image id of the kind that AddMemoryImage, GetActiveMemoryImage and GetMemoryImageId
 * hand out through out parameters.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using torneTec.Common.InterfaceDefinitions;
using DeviceInterfacesEnums = torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;

namespace torneTec.PlatformAdapterObjects.Interfaces
{
    /// <summary>
    /// InterfaceIsIUnknown means no IDispatch slots come before these members, so the first method
    /// maps to the slot right after AddRef and Release. Reordering, inserting or removing a member
    /// shifts every later call onto the wrong native function. The Guid must equal the native
    /// interface id, or QueryInterface for this interface fails.
    /// </summary>
    [ComVisible(true)]
    [Guid("DEFCA53F-B4A8-438B-81C4-5362F57CBDFE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Description(@"IDeviceCalibration2 Interface")]
    public interface IDeviceCalibration2ReDef
    {

        /// <summary>
        /// PreserveSig returns a failing HRESULT as a negative int rather than throwing
        /// COMException. The second argument is an IUnknown passed in both directions, so the
        /// callee may replace the object the caller supplied.
        /// </summary>
        [PreserveSig]
        [Description(@"method Read")]
        [return: MarshalAs(UnmanagedType.Error)]
        int Read([MarshalAs(UnmanagedType.IUnknown)][In]Object punkVDERead, [MarshalAs(UnmanagedType.IUnknown)][In][Out]ref Object ppunkVSReadData);

        /// <summary>
        /// Both objects go in only, as IUnknown pointers; unlike Read, nothing but the HRESULT
        /// comes back.
        /// </summary>
        [PreserveSig]
        [Description(@"method Write")]
        [return: MarshalAs(UnmanagedType.Error)]
        int Write([MarshalAs(UnmanagedType.IUnknown)][In]Object punkVDEWrite, [MarshalAs(UnmanagedType.IUnknown)][In]Object punkVSWrite);

        /// <summary>
        /// The enum is marshalled as its underlying integer, so its values must line up with the
        /// native enumeration.
        /// </summary>
        [PreserveSig]
        [Description(@"method CalculateCheckSum")]
        [return: MarshalAs(UnmanagedType.Error)]
        int CalculateCheckSum([In]int lMemoryImage, [In]DeviceInterfacesEnums.CheckSumAlgorithm chsualCheckAlgorithm);

        [PreserveSig]
        [Description(@"method GetMemoryImageCount")]
        [return: MarshalAs(UnmanagedType.Error)]
        int GetMemoryImageCount(out int plImageCount);

        [PreserveSig]
        [Description(@"method GetActiveMemoryImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        int GetActiveMemoryImage(out int plImageId);

        [PreserveSig]
        [Description(@"method SetActiveMemoryImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        int SetActiveMemoryImage([In]int lImageId);

        /// <summary>
        /// Because of Optional, a C# caller may leave out the format, and the enum's zero value is
        /// passed in its place.
        /// </summary>
        [PreserveSig]
        [Description(@"method LoadHexFile")]
        [return: MarshalAs(UnmanagedType.Error)]
        int LoadHexFile([MarshalAs(UnmanagedType.BStr)][In]String bstrPathName, [Optional][In]DeviceInterfacesEnums.HexFileFormats hefifoFormat);

        /// <summary>
        /// The id written to plImageId is the handle the other image members expect in their
        /// lImageId argument.
        /// </summary>
        [PreserveSig]
        [Description(@"method AddMemoryImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        int AddMemoryImage([In]DeviceInterfacesEnums.MemoryImageType meimtyType, [In]int lSourceImage, out int plImageId);

        [PreserveSig]
        [Description(@"method RemoveMemoryImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        int RemoveMemoryImage([In]int lImageId);

        [PreserveSig]
        [Description(@"method ExportMemoryImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        int ExportMemoryImage([In]int lImageId, [MarshalAs(UnmanagedType.BStr)][In]String bstrPathName, [In]DeviceInterfacesEnums.HexFileFormats hefifoFileFormat);

        /// <summary>
        /// MarshalAs Struct on an object means a VARIANT; passing it by ref with In and Out lets
        /// the callee replace the array the caller passed.
        /// </summary>
        [PreserveSig]
        [Description(@"method ReadDirect")]
        [return: MarshalAs(UnmanagedType.Error)]
        int ReadDirect([MarshalAs(UnmanagedType.Struct)][In][Out]ref Object pvaMemoryContentArray);

        /// <summary>
        /// The VARIANT goes in only, so changes the callee makes to it are not copied back.
        /// </summary>
        [PreserveSig]
        [Description(@"method WriteDirect")]
        [return: MarshalAs(UnmanagedType.Error)]
        int WriteDirect([MarshalAs(UnmanagedType.Struct)][In]Object vaMemoryContentArray);

        [PreserveSig]
        [Description(@"method ApplyAdjustment")]
        [return: MarshalAs(UnmanagedType.Error)]
        int ApplyAdjustment([In]int lImageId);

        [PreserveSig]
        [Description(@"method CancelAdjustment")]
        [return: MarshalAs(UnmanagedType.Error)]
        int CancelAdjustment([In]int lImageId);

        [PreserveSig]
        [Description(@"method Upload")]
        [return: MarshalAs(UnmanagedType.Error)]
        int Upload();

        [PreserveSig]
        [Description(@"method Download")]
        [return: MarshalAs(UnmanagedType.Error)]
        int Download();

        /// <summary>
        /// Despite its name, the third argument is passed by value and in only, unlike the by-ref
        /// data argument of ReadFromImage.
        /// </summary>
        [PreserveSig]
        [Description(@"method WriteToImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        int WriteToImage([In]int lImageId, [MarshalAs(UnmanagedType.IUnknown)][In]Object punkVDEWrite, [MarshalAs(UnmanagedType.IUnknown)][In]Object ppunkVSWrite);

        [PreserveSig]
        [Description(@"method ReadFromImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        int ReadFromImage([In]int lImageId, [MarshalAs(UnmanagedType.IUnknown)][In]Object punkVDERead, [MarshalAs(UnmanagedType.IUnknown)][In][Out]ref Object ppunkVSReadData);

        [PreserveSig]
        [Description(@"method GetMemoryImageId")]
        [return: MarshalAs(UnmanagedType.Error)]
        int GetMemoryImageId([In]int lImageType, out int plImageId);

        [PreserveSig]
        [Description(@"method RequestPermission")]
        [return: MarshalAs(UnmanagedType.Error)]
        int RequestPermission([In]int lRequestType, [In]int lParameter);

        [PreserveSig]
        [Description(@"method ReturnPermission")]
        [return: MarshalAs(UnmanagedType.Error)]
        int ReturnPermission([In]int lRequestType, [In]int lParameter);

        /// <summary>
        /// The path is a BSTR passed by ref, so after the call pbstrPathName holds whatever string
        /// the native side left there.
        /// </summary>
        [PreserveSig]
        [Description(@"method SaveMemoryImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        int SaveMemoryImage([In]int lImageId, [MarshalAs(UnmanagedType.BStr)][In][Out]ref String pbstrPathName, [In]DeviceInterfacesEnums.HexFileFormats hefifoFileFormat);

        /// <summary>
        /// The returned VARIANT is converted to a managed object, and lAttribute selects which
        /// attribute is read.
        /// </summary>
        [PreserveSig]
        [Description(@"method GetMemoryImageAttribute")]
        [return: MarshalAs(UnmanagedType.Error)]
        int GetMemoryImageAttribute([In]int lImageId, [In]int lAttribute, [MarshalAs(UnmanagedType.Struct)]out Object pvaAttribute);

        [PreserveSig]
        [Description(@"method SetMemoryImageAttribute")]
        [return: MarshalAs(UnmanagedType.Error)]
        int SetMemoryImageAttribute([In]int lImageId, [In]int lAttribute, [MarshalAs(UnmanagedType.Struct)][In]Object vaAttribute);

        [PreserveSig]
        [Description(@"method DeleteCacheFile")]
        [return: MarshalAs(UnmanagedType.Error)]
        int DeleteCacheFile([In]int lImageId);

        /// <summary>
        /// Without In attributes, these by-value arguments still marshal in only, the same as those
        /// that carry the attribute.
        /// </summary>
        [PreserveSig]
        [Description(@"method LoadMemoryImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        int LoadMemoryImage(int lImageId, [MarshalAs(UnmanagedType.BStr)]String bstrPathName, DeviceInterfacesEnums.HexFileFormats hefifoFormat);

        /// <summary>
        /// A by-ref VARIANT with no explicit direction marshals both in and out.
        /// </summary>
        [PreserveSig]
        [Description(@"method CheckConsistency")]
        [return: MarshalAs(UnmanagedType.Error)]
        int CheckConsistency([MarshalAs(UnmanagedType.Struct)]ref Object pvaResult);

        [PreserveSig]
        [Description(@"method UploadMemoryImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        int UploadMemoryImage(int lImageId, [MarshalAs(UnmanagedType.Struct)]ref Object pvaInfo);

        [PreserveSig]
        [Description(@"method DownloadMemoryImage")]
        [return: MarshalAs(UnmanagedType.Error)]
        int DownloadMemoryImage(int lImageId, [MarshalAs(UnmanagedType.Struct)]ref Object pvaInfo);
    }
}
