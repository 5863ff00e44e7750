using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Backup
{
    /// <summary>
    /// The managed-to-native half of the loader element enumeration and of the element status
    /// text. A managed op header crosses only as a native copy made by LclConvertCSDcsOpHdr.
    /// </summary>
    public unsafe partial class DtbLoader
    {
        /// <summary>
        /// Size of the native op header; an op's own fields start here.
        /// </summary>
        internal const int cOPHDR_SIZE = 21600;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint EnumLdrElementsCb(uint elementId, _tagELEMINFO* pElemInfo, _tagVariant* pParams);

        static readonly EnumLdrElementsCb m_enumLdrElementsCb = Module.EnumLdrElementsCallback;

        [DllImport("twwinsup.dll", EntryPoint = "DtbEnumLdrElements", CharSet = CharSet.Ansi)]
        static extern uint DtbEnumLdrElements(uint hContext, uint objectId, uint mask, _tagDCSOPHDR* pHdr,
                                              EnumLdrElementsCb cb, uint other);

        /// <summary>
        /// Lists the loader's elements selected by mask, one EnumLdrElementsDelegate call each.
        /// pHdr, when given, reaches each call converted back from the native copy.
        /// </summary>
        public static uint CallDtbEnumLdrElements(uint hContext, uint objectId, uint mask, cDTB_DCSOPHDR pHdr,
                                                  EnumLdrElementsDelegate d, uint other, cDTB_ELEMINFO pElemInfo)
        {
            m_enumLdrElementsDelegate = d;
            m_pElemInfo = pElemInfo;
            IntPtr hdr = LclAllocCDcsOpHdr(pHdr);
            uint rc = DtbEnumLdrElements(hContext, objectId, mask, (_tagDCSOPHDR*)hdr, m_enumLdrElementsCb, other);
            Marshal.FreeHGlobal(hdr);
            return rc;
        }

        /// <summary>
        /// Puts the status text of elementId in the operation pHdr into pOpStatus (give it enough
        /// capacity). The loader status and geometry may be null.
        /// </summary>
        public static uint CallLdrGetElemOpStatus(uint hContext, uint objectId, cDTB_DCSOPHDR pHdr, uint elementId,
                                                  Dtb2.cDTB_PRP_LOADER_STATUS pLdrStatus,
                                                  Dtb2.cDTB_PRPLOADER_GEOMETRY pLdrGeom, StringBuilder pOpStatus)
        {
            IntPtr hdr = LclAllocCDcsOpHdr(pHdr), status = LclAllocC(pLdrStatus), geom = LclAllocC(pLdrGeom);
            uint rc = DtbLdrGetElementOpStatus(hContext, objectId, (_tagDCSOPHDR*)hdr, elementId,
                                               (_tagPRP_LOADER_STATUS*)status, (_tagPRP_LOADER_GEOMETRY*)geom, pOpStatus);
            Marshal.FreeHGlobal(hdr);
            Marshal.FreeHGlobal(status);
            Marshal.FreeHGlobal(geom);
            return rc;
        }

        /// <summary>
        /// A native copy of pHdr in unmanaged memory, or IntPtr.Zero for null; FreeHGlobal it.
        /// </summary>
        internal static IntPtr LclAllocCDcsOpHdr(cDTB_DCSOPHDR pHdr)
        {
            if (pHdr == null)
                return IntPtr.Zero;
            IntPtr p = Marshal.AllocHGlobal(cOPHDR_SIZE);
            LclConvertCSDcsOpHdr(pHdr, (_tagDCSOPHDR*)p);
            return p;
        }

        /// <summary>
        /// A marshalled copy of a formatted class in unmanaged memory, or IntPtr.Zero for null.
        /// </summary>
        internal static IntPtr LclAllocC(object o)
        {
            if (o == null)
                return IntPtr.Zero;
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(o));
            Marshal.StructureToPtr(o, p, false);
            return p;
        }
    }
}
