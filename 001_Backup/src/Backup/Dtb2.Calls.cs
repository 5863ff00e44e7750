/*
 * Runs the native report, job status and instance enumerations and the report queries from managed
 * code. Each Call method saves the caller's delegate in a static field, then starts the native
 * enumerator with the matching static Module callback. That field is shared state: a second call
 * of the same method replaces the delegate the first one stored. DtbGenerateReport instead packs
 * its inputs and five print callback pointers into one _tagDBPRN block on the stack and passes its
 * address to Module.DtbPrintReport.
 */
using System.Text;
using System.Runtime.InteropServices;
using static Backup.Dtb;

namespace Backup
{
    /// <summary>
    /// The managed-to-native half of the report, job status and instance enumerations, and the
    /// report helpers over Module.DtbGetReportInfo and Module.DtbPrintReport. The static fields
    /// keep the native-callable delegates alive.
    /// </summary>
    public unsafe partial class Dtb2
    {
        /// <summary>
        /// The callback signatures are cdecl and must match what the native side calls, argument
        /// for argument, because the compiler cannot check them against the native code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint EnumReportsCb(uint reportId, sbyte* description, sbyte* explanation, uint other);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint JobStatusCb(uint focusType, uint focusObject, sbyte* col1, sbyte* col2, uint other);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint EnumInstancesCb(uint instanceId, Dtb2OBJINS.cDTB_OBJINS pInstance, cDTB_OBJECT pMediaObject, uint otherInfo);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint PrintCb(_tagDBPRN* pInfo);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint PrintLineCb(_tagDBPRN* pInfo, byte* pLine);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint PrintAbortCb(_tagDBPRN* pInfo, uint abortFlags);

        /// <summary>
        /// Each delegate is created once, at type initialisation, from a Module static method, so
        /// the same delegate instances and the same native pointers serve every enumeration.
        /// </summary>
        static readonly EnumReportsCb m_enumReportsCb = Module.DtbEnumReportsCallback;
        static readonly JobStatusCb m_jobStatusCb = Module.EnumJobStatusObjectsCallback;
        static readonly EnumInstancesCb m_enumInstancesCb = Module.EnumInstancesCallback;
        static readonly PrintCb m_printOpenCb = Module.PrintOpenCallback;
        static readonly PrintLineCb m_printLineCb = Module.PrintLineCallback;
        static readonly PrintCb m_printPageCb = Module.PrintPageCallback;
        static readonly PrintCb m_printCloseCb = Module.PrintCloseCallback;
        static readonly PrintAbortCb m_printAbortCb = Module.PrintAbortCallback;

        [DllImport("twwinsup.dll")]
        static extern uint DtbEnumReports(EnumReportsCb cb, uint other);
        [DllImport("twwinsup.dll")]
        static extern uint DtbEnumJobStatusObjects(uint hStatus, JobStatusCb cb, uint other);
        [DllImport("twwinsup.dll")]
        static extern uint DtbEnumInstances(uint hContext, uint objectId, EnumInstancesCb cb, uint other);

        /// <summary>
        /// The delegate is stored before the native call so that it is in place for any callback
        /// made during it; other is always 0 here.
        /// </summary>
        public static uint CallDtbEnumReports(ReportDelegate d)
        {
            m_reportDelegate = d;
            return DtbEnumReports(m_enumReportsCb, 0);
        }

        public static uint CallDtbEnumJobStatusObjects(uint hStatus, JobStatusDelegate d)
        {
            m_jobStatusDelegate = d;
            return DtbEnumJobStatusObjects(hStatus, m_jobStatusCb, 0);
        }

        public static uint CallDtbEnumInstances(uint hContext, uint objectId, EnumInstancesDelegate d)
        {
            m_enumInstancesDelegate = d;
            return DtbEnumInstances(hContext, objectId, m_enumInstancesCb, 0);
        }

        /// <summary>
        /// Sets baseObjectId to the report's default base object; on failure it is left as it was.
        /// </summary>
        public static uint DtbGetReportInfoBaseObjectId(uint hContext, uint reportId, ref uint baseObjectId)
        {
            // A new struct starts zeroed, and its baseObjectId is read only when the native query
            // returns 0.
            _tagDBRPTINF info = new _tagDBRPTINF();
            uint rc = Module.DtbGetReportInfo(hContext, reportId, &info);
            if (rc == 0)
                baseObjectId = info.baseObjectId;
            return rc;
        }

        /// <summary>
        /// Prints the report for baseObjectId and the range into fileName, through the Module print
        /// callbacks. Returns when the report is done.
        /// </summary>
        public static uint DtbGenerateReport(uint hContext, uint reportId, uint baseObjectId, uint rangeMin, uint rangeMax,
                                             string fileName)
        {
            // new zeroes the whole block, fileName included, which is what leaves the name's
            // terminator in place after the copy loop below.
            _tagDBPRN control = new _tagDBPRN();
            control.baseObjectId = baseObjectId;
            control.rangeMin = rangeMin;
            control.rangeMax = rangeMax;
            // GetFunctionPointerForDelegate does not root the delegate; only the static readonly
            // fields keep these five pointers valid while DtbPrintReport runs.
            control.openCallback = Marshal.GetFunctionPointerForDelegate(m_printOpenCb);
            control.lineCallback = Marshal.GetFunctionPointerForDelegate(m_printLineCb);
            control.pageCallback = Marshal.GetFunctionPointerForDelegate(m_printPageCb);
            control.closeCallback = Marshal.GetFunctionPointerForDelegate(m_printCloseCb);
            control.abortCallback = Marshal.GetFunctionPointerForDelegate(m_printAbortCb);
            // ANSI, at most 259 bytes and the terminator.
            byte[] name = Encoding.Default.GetBytes(fileName);
            // For a 300-byte name, bytes 0 to 258 are copied and byte 259 stays 0 from the zeroed
            // block; a shorter name simply ends at its own length.
            for (int i = 0; i < name.Length && i < 259; i++)
                control.fileName[i] = (sbyte)name[i];
            // &control points into this stack frame, so the block is valid only until
            // DtbPrintReport returns.
            return Module.DtbPrintReport(hContext, reportId, &control);
        }
    }
}
