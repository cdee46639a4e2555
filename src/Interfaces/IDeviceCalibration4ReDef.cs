/*
 * Declares a managed binding for an unmanaged COM interface, so that .NET code can call a
 * calibration object through an IUnknown-based vtable. Every method uses PreserveSig, so each call
 * returns its HRESULT as an int instead of throwing, and callers must check every returned value
 * themselves. Arguments cross the boundary as IUnknown pointers, as VARIANTs (object marshaled
 * with UnmanagedType.Struct), as BSTR strings, and as 32-bit integers or shared enums. Many calls
 * take an integer image id, which AddMemoryImage, GetActiveMemoryImage and GetMemoryImageId hand
 * back through out parameters.
 */
namespace torneTec.PlatformAdapterObjects.Interfaces
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid is the interface identifier used by QueryInterface, so it must match the unmanaged
    /// definition exactly. With InterfaceIsIUnknown, the runtime binds each method by its position
    /// after the three IUnknown slots, so inserting, removing or reordering a member shifts every
    /// later call onto the wrong slot. The Description attributes are metadata only and do not
    /// affect marshaling.
    /// </summary>
    [Description("IDeviceCalibration4 Interface"), ComVisible(true), Guid("9EF98837-B5E7-4384-A3EA-D9336C86D3B5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDeviceCalibration4ReDef
    {
        /// <summary>
        /// Because of PreserveSig, the raw HRESULT is returned and nothing is thrown; a negative
        /// value means failure. ppunkVSReadData is in/out, so the callee may replace the object the
        /// caller passed with a different one.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method Read"), MethodImpl(MethodImplOptions.PreserveSig)]
        int Read([MarshalAs(UnmanagedType.IUnknown), In] object punkVDERead, [MarshalAs(UnmanagedType.IUnknown), In, Out] ref object ppunkVSReadData);
        /// <summary>
        /// Both objects go in as input-only IUnknown pointers, and nothing but the HRESULT comes
        /// back.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method Write"), MethodImpl(MethodImplOptions.PreserveSig)]
        int Write([MarshalAs(UnmanagedType.IUnknown), In] object punkVDEWrite, [MarshalAs(UnmanagedType.IUnknown), In] object punkVSWrite);
        /// <summary>
        /// The image is chosen by lMemoryImage and the algorithm by the shared CheckSumAlgorithm
        /// enum, which is sent as its underlying integral value. This signature returns no checksum
        /// value, only the HRESULT.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method CalculateCheckSum"), MethodImpl(MethodImplOptions.PreserveSig)]
        int CalculateCheckSum([In] int lMemoryImage, [In] torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums.CheckSumAlgorithm chsualCheckAlgorithm);
        /// <summary>
        /// By COM convention, the integer written to an out parameter is reliable only when the
        /// returned HRESULT signals success.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method GetMemoryImageCount"), MethodImpl(MethodImplOptions.PreserveSig)]
        int GetMemoryImageCount(out int plImageCount);
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method GetActiveMemoryImage")]
        int GetActiveMemoryImage(out int plImageId);
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method SetActiveMemoryImage"), MethodImpl(MethodImplOptions.PreserveSig)]
        int SetActiveMemoryImage([In] int lImageId);
        /// <summary>
        /// [Optional] lets C# callers leave out the format, in which case the enum's default value
        /// is passed. The path is marshaled as a BSTR.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method LoadHexFile")]
        int LoadHexFile([In, MarshalAs(UnmanagedType.BStr)] string bstrPathName, [Optional, In] torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums.HexFileFormats hefifoFormat);
        /// <summary>
        /// The id of the added image comes back through plImageId. It can then be passed to
        /// id-based calls such as SetActiveMemoryImage, ExportMemoryImage or RemoveMemoryImage.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method AddMemoryImage")]
        int AddMemoryImage([In] torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums.MemoryImageType meimtyType, [In] int lSourceImage, out int plImageId);
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method RemoveMemoryImage"), MethodImpl(MethodImplOptions.PreserveSig)]
        int RemoveMemoryImage([In] int lImageId);
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method ExportMemoryImage"), MethodImpl(MethodImplOptions.PreserveSig)]
        int ExportMemoryImage([In] int lImageId, [In, MarshalAs(UnmanagedType.BStr)] string bstrPathName, [In] torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums.HexFileFormats hefifoFileFormat);
        /// <summary>
        /// An object marked UnmanagedType.Struct is marshaled as a VARIANT. Since this one is ref
        /// with both In and Out, the array variant is sent to the callee and may come back
        /// replaced. WriteDirect, by contrast, sends its variant one way.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method ReadDirect")]
        int ReadDirect([In, MarshalAs(UnmanagedType.Struct), Out] ref object pvaMemoryContentArray);
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method WriteDirect"), MethodImpl(MethodImplOptions.PreserveSig)]
        int WriteDirect([In, MarshalAs(UnmanagedType.Struct)] object vaMemoryContentArray);
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method ApplyAdjustment")]
        int ApplyAdjustment([In] int lImageId);
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method CancelAdjustment"), MethodImpl(MethodImplOptions.PreserveSig)]
        int CancelAdjustment([In] int lImageId);
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method Upload")]
        int Upload();
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method Download"), MethodImpl(MethodImplOptions.PreserveSig)]
        int Download();
        /// <summary>
        /// This has the same pair of input IUnknown pointers as Write, plus the target image id in
        /// front.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method WriteToImage"), MethodImpl(MethodImplOptions.PreserveSig)]
        int WriteToImage([In] int lImageId, [In, MarshalAs(UnmanagedType.IUnknown)] object punkVDEWrite, [In, MarshalAs(UnmanagedType.IUnknown)] object ppunkVSWrite);
        /// <summary>
        /// This mirrors Read but is scoped to one image; the read data again returns through an
        /// in/out IUnknown.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method ReadFromImage"), MethodImpl(MethodImplOptions.PreserveSig)]
        int ReadFromImage([In] int lImageId, [MarshalAs(UnmanagedType.IUnknown), In] object punkVDERead, [MarshalAs(UnmanagedType.IUnknown), Out, In] ref object ppunkVSReadData);
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method GetMemoryImageId")]
        int GetMemoryImageId([In] int lImageType, out int plImageId);
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method RequestPermission"), MethodImpl(MethodImplOptions.PreserveSig)]
        int RequestPermission([In] int lRequestType, [In] int lParameter);
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method ReturnPermission")]
        int ReturnPermission([In] int lRequestType, [In] int lParameter);
        /// <summary>
        /// pbstrPathName is an in/out BSTR, so the string the caller holds afterwards may differ
        /// from the path it supplied.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method SaveMemoryImage")]
        int SaveMemoryImage([In] int lImageId, [MarshalAs(UnmanagedType.BStr), Out, In] ref string pbstrPathName, [In] torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums.HexFileFormats hefifoFileFormat);
        /// <summary>
        /// pvaAttribute is out-only: nothing from the caller is marshaled in, and a new VARIANT
        /// value is returned.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method GetMemoryImageAttribute")]
        int GetMemoryImageAttribute([In] int lImageId, [In] int lAttribute, [Out, MarshalAs(UnmanagedType.Struct)] out object pvaAttribute);
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method SetMemoryImageAttribute"), MethodImpl(MethodImplOptions.PreserveSig)]
        int SetMemoryImageAttribute([In] int lImageId, [In] int lAttribute, [In, MarshalAs(UnmanagedType.Struct)] object vaAttribute);
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method DeleteCacheFile")]
        int DeleteCacheFile([In] int lImageId);
        /// <summary>
        /// Unlike LoadHexFile, these parameters carry no direction attributes, so they are
        /// marshaled by value as inputs. The format here cannot be omitted.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method LoadMemoryImage")]
        int LoadMemoryImage(int lImageId, [MarshalAs(UnmanagedType.BStr)] string bstrPathName, torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums.HexFileFormats hefifoFormat);
        /// <summary>
        /// This ref object has no [In] or [Out]. The interop marshaler treats ref parameters as
        /// in/out by default, so it behaves like the explicitly annotated ref parameters above.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method CheckConsistency")]
        int CheckConsistency([MarshalAs(UnmanagedType.Struct)] ref object pvaResult);
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method UploadMemoryImage")]
        int UploadMemoryImage(int lImageId, [MarshalAs(UnmanagedType.Struct)] ref object pvaInfo);
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method DownloadMemoryImage"), MethodImpl(MethodImplOptions.PreserveSig)]
        int DownloadMemoryImage(int lImageId, [MarshalAs(UnmanagedType.Struct)] ref object pvaInfo);
        /// <summary>
        /// One input IUnknown, two out IUnknown results and a trailing by-value VARIANT are passed
        /// by position. Their order must match the unmanaged signature, or values land in the wrong
        /// slots.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method SetConnections")]
        int SetConnections([In, MarshalAs(UnmanagedType.IUnknown)] object punkVDEs, [MarshalAs(UnmanagedType.IUnknown)] out object punkStates, [MarshalAs(UnmanagedType.IUnknown)] out object punkPurposeStrings, [MarshalAs(UnmanagedType.Struct)] object vaAllConnections);
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method ActivateCalibrationConcept")]
        int ActivateCalibrationConcept();
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method DeactivateCalibrationConcept")]
        int DeactivateCalibrationConcept();
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method ReadFromImageDirect")]
        int ReadFromImageDirect([In] int lImageId, [MarshalAs(UnmanagedType.IUnknown), Out, In] ref object ppunkMemoryContent);
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method WriteToImageDirect")]
        int WriteToImageDirect([In] int lImageId, [In, MarshalAs(UnmanagedType.IUnknown)] object punkMemoryContent);
        /// <summary>
        /// Unlike CalculateCheckSum, the algorithm is a plain int here, and the result comes back
        /// as a VARIANT through pvaResult.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method CalculateSegmentCheckSum"), MethodImpl(MethodImplOptions.PreserveSig)]
        int CalculateSegmentCheckSum([In] int lMemoryImage, [In, MarshalAs(UnmanagedType.IUnknown)] object punkSegment, [In] int lCheckAlgorithm, [Out, MarshalAs(UnmanagedType.Struct)] out object pvaResult);
        /// <summary>
        /// The image is returned as a bare IUnknown. Casting it to a specific COM interface type
        /// makes the runtime perform QueryInterface, which fails if the object does not support
        /// that interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [MethodImpl(MethodImplOptions.PreserveSig), Description("method GetMemoryImage")]
        int GetMemoryImage(int lImageId, [MarshalAs(UnmanagedType.IUnknown)] ref object ppmemimIMemoryImage);
        /// <summary>
        /// All three arguments are inputs passed by value: an image id and two IUnknown pointers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method UploadVariableToImage"), MethodImpl(MethodImplOptions.PreserveSig)]
        int UploadVariableToImage(int lImageId, [MarshalAs(UnmanagedType.IUnknown)] object punkVDE, [MarshalAs(UnmanagedType.IUnknown)] object punkVS);
        /// <summary>
        /// Only lImageId and punkVDE are marked [In]. punkVS has no attribute, which for a by-value
        /// object parameter also means input-only.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        [Description("method DownloadVariableFromImage"), MethodImpl(MethodImplOptions.PreserveSig)]
        int DownloadVariableFromImage([In] int lImageId, [In, MarshalAs(UnmanagedType.IUnknown)] object punkVDE, [MarshalAs(UnmanagedType.IUnknown)] object punkVS);
    }
}
