/*
 * Declares a managed view of an unmanaged COM interface so .NET code can call an existing
 * calibration component through its vtable. Every method hands back its HRESULT as a plain int
 * instead of throwing, so callers must test each result themselves. Arguments cross the boundary
 * in three forms: interface pointers typed as object, VARIANTs marked Struct, and BSTR strings.
 * Integer image ids link the image-related calls to one another. The type holds no state of its
 * own; any state lives in the COM object behind it.
 */
namespace torneTec.PlatformAdapterObjects.Interfaces
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;

    /// <summary>
    /// The Guid must match the IID the unmanaged object answers to in QueryInterface, or casting a
    /// COM object to this interface fails. Because the interface derives from IUnknown only, the
    /// order of the methods below fixes their vtable slots. Inserting, removing or reordering a
    /// method sends every later call to the wrong native function.
    /// </summary>
    [Description("IDeviceCalibration3 Interface"), ComVisible(true), Guid("3E7D3DD7-F52B-4B69-B5CF-D0CEBE72A772"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDeviceCalibration3ReDef
    {
        // Methods
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method Read")]
        int Read([In, MarshalAs(UnmanagedType.IUnknown)] object punkVDERead, [MarshalAs(UnmanagedType.IUnknown), In, Out] ref object ppunkVSReadData);
        /// <summary>
        /// Both pointers are input only, so unlike Read nothing is marshaled back to the caller,
        /// and the outcome is known only through the returned HRESULT.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method Write")]
        int Write([MarshalAs(UnmanagedType.IUnknown), In] object punkVDEWrite, [MarshalAs(UnmanagedType.IUnknown), In] object punkVSWrite);
        /// <summary>
        /// With PreserveSig and an Error return, a failure HRESULT arrives as a negative int rather
        /// than as a COMException. For example, S_OK comes back as 0 and S_FALSE as 1, and both
        /// count as success.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method CalculateCheckSum")]
        int CalculateCheckSum([In] int lMemoryImage, [In] CheckSumAlgorithm chsualCheckAlgorithm);
        /// <summary>
        /// The out value is copied back from what the native side wrote, so it should not be relied
        /// on when the returned HRESULT is negative.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method GetMemoryImageCount")]
        int GetMemoryImageCount(out int plImageCount);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method GetActiveMemoryImage")]
        int GetActiveMemoryImage(out int plImageId);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method SetActiveMemoryImage")]
        int SetActiveMemoryImage([In] int lImageId);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method LoadHexFile")]
        int LoadHexFile([MarshalAs(UnmanagedType.BStr), In] string bstrPathName, [In, Optional] HexFileFormats hefifoFormat);
        /// <summary>
        /// Optional without a default value lets C# callers omit hefifoFormat; the compiler then
        /// passes the enum's zero value.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method AddMemoryImage")]
        int AddMemoryImage([In] MemoryImageType meimtyType, [In] int lSourceImage, out int plImageId);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method RemoveMemoryImage")]
        int RemoveMemoryImage([In] int lImageId);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method ExportMemoryImage")]
        int ExportMemoryImage([In] int lImageId, [MarshalAs(UnmanagedType.BStr), In] string bstrPathName, [In] HexFileFormats hefifoFileFormat);
        /// <summary>
        /// The ref VARIANT travels both ways, so the native side may replace the caller's object,
        /// and the caller must read the variable again after the call.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method ReadDirect")]
        int ReadDirect([MarshalAs(UnmanagedType.Struct), In, Out] ref object pvaMemoryContentArray);
        /// <summary>
        /// The object is marshaled as a VARIANT. A managed array, for example, becomes a SAFEARRAY,
        /// so the argument must be a type the marshaler can convert.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method WriteDirect")]
        int WriteDirect([MarshalAs(UnmanagedType.Struct), In] object vaMemoryContentArray);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method ApplyAdjustment")]
        int ApplyAdjustment([In] int lImageId);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method CancelAdjustment")]
        int CancelAdjustment([In] int lImageId);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method Upload")]
        int Upload();
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method Download")]
        int Download();
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method WriteToImage")]
        int WriteToImage([In] int lImageId, [MarshalAs(UnmanagedType.IUnknown), In] object punkVDEWrite, [MarshalAs(UnmanagedType.IUnknown), In] object ppunkVSWrite);
        /// <summary>
        /// The caller's object goes in through ppunkVSReadData, and whatever interface the
        /// component returns replaces it on the way back.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method ReadFromImage")]
        int ReadFromImage([In] int lImageId, [MarshalAs(UnmanagedType.IUnknown), In] object punkVDERead, [Out, MarshalAs(UnmanagedType.IUnknown), In] ref object ppunkVSReadData);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method GetMemoryImageId")]
        int GetMemoryImageId([In] int lImageType, out int plImageId);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method RequestPermission")]
        int RequestPermission([In] int lRequestType, [In] int lParameter);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method ReturnPermission")]
        int ReturnPermission([In] int lRequestType, [In] int lParameter);
        /// <summary>
        /// The BSTR is marshaled in and out, so the component may rewrite pbstrPathName, and the
        /// caller sees the new path after the call.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method SaveMemoryImage")]
        int SaveMemoryImage([In] int lImageId, [Out, MarshalAs(UnmanagedType.BStr), In] ref string pbstrPathName, [In] HexFileFormats hefifoFileFormat);
        /// <summary>
        /// The attribute comes back as a VARIANT, so its runtime type depends on what the component
        /// stores for lAttribute and must be checked before casting.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method GetMemoryImageAttribute")]
        int GetMemoryImageAttribute([In] int lImageId, [In] int lAttribute, [MarshalAs(UnmanagedType.Struct)] out object pvaAttribute);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method SetMemoryImageAttribute")]
        int SetMemoryImageAttribute([In] int lImageId, [In] int lAttribute, [In, MarshalAs(UnmanagedType.Struct)] object vaAttribute);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method DeleteCacheFile")]
        int DeleteCacheFile([In] int lImageId);
        /// <summary>
        /// No In attributes appear here, but by-value ints, enums and strings are marshaled inward
        /// only, so the behavior matches the other input parameters.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method LoadMemoryImage")]
        int LoadMemoryImage(int lImageId, [MarshalAs(UnmanagedType.BStr)] string bstrPathName, HexFileFormats hefifoFormat);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method CheckConsistency")]
        int CheckConsistency([MarshalAs(UnmanagedType.Struct)] ref object pvaResult);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method UploadMemoryImage")]
        int UploadMemoryImage(int lImageId, [MarshalAs(UnmanagedType.Struct)] ref object pvaInfo);
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method DownloadMemoryImage")]
        int DownloadMemoryImage(int lImageId, [MarshalAs(UnmanagedType.Struct)] ref object pvaInfo);
        /// <summary>
        /// The parameters mix one input pointer, two output pointers and a trailing VARIANT input,
        /// and their order must match the native signature exactly.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method SetConnections")]
        int SetConnections([MarshalAs(UnmanagedType.IUnknown), In] object punkVDEs, [MarshalAs(UnmanagedType.IUnknown)] out object punkStates, [MarshalAs(UnmanagedType.IUnknown)] out object punkPurposeStrings, [MarshalAs(UnmanagedType.Struct)] object vaAllConnections);
        /// <summary>
        /// Without parameters, the returned HRESULT is the only report of the outcome.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method ActivateCalibrationConcept")]
        int ActivateCalibrationConcept();
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method DeactivateCalibrationConcept")]
        int DeactivateCalibrationConcept();
    }
}
