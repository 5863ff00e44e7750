using System.Runtime.InteropServices;

// The native records of twwinsup.dll that the wrapper reaches only by pointer. Each has the
// layout of its managed twin where there is one (all Pack=1, as the managed classes are).

/// <summary>
/// The 16-byte variant payload: VariantDataHi and VariantDataLo of DtbLoader.csVariant. A native
/// pointer stored in a variant takes the whole 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public unsafe struct _tagVariantValue
{
    public uint dataHi;
    public uint dataLo;
}

/// <summary>
/// = DtbLoader.csVariant: type at 0, filler at 4, data at 8, 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public unsafe struct _tagVariant
{
    public uint type;
    public uint filler;
    public _tagVariantValue data;
}

/// <summary>
/// The native form of DtbLoader.cDTB_DCSOPHDR, 21600 bytes, at the offsets that
/// LclConvertCSDcsOpHdr and LclConvertCDcsOpHdr read and write. Op-specific data follows at 21600.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public unsafe struct _tagDCSOPHDR
{
    public uint elementCount;
    public fixed uint elements[666];
    public fixed uint destElements[666];
    public uint destCount;
    public fixed uint elementOpStatus[666];
    public fixed uint elementErrorCode[666];
    public fixed uint elementOtherInfo[666];
    public fixed uint elementActionCode[666];
    public fixed uint moveInf[1332];           // 666 source/dest pairs
    public fixed byte pParams[128];            // 8 variants
    public fixed byte workSpace[128];          // 8 variants
    public uint devElementId;
    public uint moves;
    public uint options;
    public uint maxStrLen;
    public uint opType;
    public uint opSize;
}

/// <summary>
/// The 716-byte element record that Module.EnumLdrElementsCallback reads by offset.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public unsafe struct _tagELEMINFO
{
    public uint value;
    public byte status;
    public byte type;
    public fixed byte filler[2];
    public uint displayIndex;
    public fixed sbyte header[64];
    public fixed sbyte statusText[128];
    public fixed sbyte statusDesc[256];
    public fixed sbyte statusDetl[256];
}

/// <summary>
/// = Dtb2.cDTB_PRP_LOADER_STATUS, 3996 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public unsafe struct _tagPRP_LOADER_STATUS
{
    public fixed uint cValue[666];
    public fixed byte status[666];
    public fixed byte type[666];
}

/// <summary>
/// = Dtb2.cDTB_PRP_LOADER_GEOMETRY, 76 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public unsafe struct _tagPRP_LOADER_GEOMETRY
{
    public uint numberDeviceElements;
    public uint numberStorageElements;
    public uint numberImpExpElements;
    public fixed uint deviceObjectId[16];
}

/// <summary>
/// = Dtb.cDTB_JSTINF, 232 bytes: summary (21 uints), device (9), media (14), stream (14).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public unsafe struct _tagJSTINF
{
    public fixed uint summary[21];
    public fixed uint device[9];
    public fixed uint media[14];
    public fixed uint stream[14];
}

/// <summary>
/// What DtbGetContextInfo reports of an object: a byte per context menu item (indexed by the
/// Dtb.cCM_* values, up to cMAX_CONTEXT_ITEMS), and the 0-terminated list of classes that may be
/// created under it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public unsafe struct tagCONTEXTINFO
{
    public fixed byte menuBits[128];
    public fixed uint newClassIds[32];
}

/// <summary>
/// What DtbGetClassInfo reports of a class.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public unsafe struct _tagDBCLASSINFO
{
    public uint classId;
    public fixed sbyte className[33];
}

/// <summary>
/// What DtbGetReportInfo reports of a report.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public unsafe struct _tagDBRPTINF
{
    public uint reportId;
    public uint baseObjectId;
    public fixed sbyte description[256];
}

/// <summary>
/// The print control block of DtbPrintReport: the report's range and base object, the five
/// print callbacks, the output FILE at 0x34 (Module.PrintAbortCallback) and the file name that
/// the open callback opens.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public unsafe struct _tagDBPRN
{
    public uint baseObjectId;
    public uint rangeMin;
    public uint rangeMax;
    public System.IntPtr openCallback;
    public System.IntPtr lineCallback;
    public System.IntPtr pageCallback;
    public System.IntPtr closeCallback;
    public System.IntPtr abortCallback;        // ends at 0x34 with 8-byte pointers
    public _iobuf* file;
    public fixed sbyte fileName[260];
}

/// <summary>
/// The C runtime FILE, used only through a pointer.
/// </summary>
public struct _iobuf
{
}
