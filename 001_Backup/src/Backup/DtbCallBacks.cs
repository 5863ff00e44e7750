/*
 * Holds one static delegate slot per callback kind and a CallCS method per slot that forwards its
 * arguments and returns the handler's uint result. The program assigns handlers before starting
 * the operation that calls back, and an unassigned slot makes its forwarder throw
 * NullReferenceException. The slots are static, so one handler per kind serves the whole process
 * and a new assignment replaces the old one. Two forwarders take raw 8-bit character pointers and
 * turn them into managed strings before calling the handler.
 */
using System;
using static Backup.Svc;
using static Backup.Dtb;

namespace Backup
{
    public partial class DtbCallBacks
    {
        /// <summary>
        /// Nine uints arrive in one fixed order, and CallCSQueueDelegateFunction passes them on in
        /// that same order.
        /// </summary>
        public delegate uint QueueDelegate(uint hContext, uint queuedObjectId, uint ownerObjectId, uint runTime,
                                           uint scheduleType, uint status, uint percentComplete,
                                           uint percentFailed, uint other);

        public delegate uint ImportDelegate(string status, string importName, uint other);

        public delegate uint PingDelegate(uint packetNumber, uint tripTime, uint other);

        public delegate uint TransferDelegate(uint packetNumber, uint kbPerSec, uint acksSent,
                                              uint nacksSent, uint timeouts, uint other);

        /// <summary>
        /// cCONNINFO comes from Svc or Dtb through the static imports above.
        /// </summary>
        public delegate uint ConnectionsDelegate(uint hConn, cCONNINFO pInfo, uint other);

        public delegate uint ConnDetailDelegate(uint flags, string column1, string column2, uint other);

        public delegate uint EnumLogsDelegate(uint hContext, uint objectId, string objectName, string path, uint time, uint hiveId,
                              uint other);

        public delegate uint EnumAlertsDelegate(uint hAlert, cDTB_ALERT alert, uint other1, uint other2);

        /// <summary>
        /// Same signature as Dtb2.ReportDelegate, but it is stored in its own slot,
        /// m_enumReportsDelegate.
        /// </summary>
        public delegate uint EnumReportsDelegate(uint reportId, string description, string explanation, uint other);

        public delegate uint EnumDiagnosticDelegate(uint flags, string column1, string column2, uint other);

        public delegate uint ViewQueryDelegate(uint parentsScanned, uint otherInfo);

        public delegate uint EnumServerDelegate(String name, uint type, uint flags, XPTADDR address, uint otherInfo);

        public delegate uint LoaderTestDelegate(string status, uint totalMoves);

        /// <summary>
        /// Each slot starts null and keeps the last handler assigned to it.
        /// </summary>
        public static QueueDelegate m_qd;
        public static ImportDelegate m_importDelegate;
        public static PingDelegate m_pingDelegate;
        public static TransferDelegate m_transferDelegate;
        public static ConnectionsDelegate m_connectionsDelegate;
        public static ConnDetailDelegate m_connDetailDelegate;
        public static EnumLogsDelegate m_enumLogsDelegate;
        public static EnumAlertsDelegate m_enumAlertsDelegate;
        public static EnumReportsDelegate m_enumReportsDelegate;
        public static EnumDiagnosticDelegate m_enumDiagnosticDelegate;
        public static ViewQueryDelegate m_viewQueryDelegate;
        public static EnumServerDelegate m_enumServerDelegate;
        public static LoaderTestDelegate m_loaderTestDelegate;

        public static uint CallCSQueueDelegateFunction(uint hContext, uint queuedObjectId, uint ownerObjectId, uint runTime,
                                                       uint scheduleType, uint status, uint percentComplete,
                                                       uint percentFailed, uint other)
        {
            // Invoke is the explicit form of calling the delegate and behaves the same, including
            // throwing when m_qd is null.
            return m_qd.Invoke(hContext,queuedObjectId, ownerObjectId,runTime, 
                               scheduleType,status, percentComplete,
                               percentFailed,other);
        }
        public static unsafe uint CallCSImportDelegateFunction(sbyte* status, sbyte* importName, uint other)
        {
            // new string(sbyte*) copies the null-terminated bytes into a managed string before the
            // handler runs, so the handler does not depend on the native buffer. A null pointer
            // becomes an empty string.
            return m_importDelegate(new string(status), new string(importName), other);
        }

        public static uint CallCSPingDelegateFunction(uint packetNumber, uint tripTime, uint other)
        {
            return m_pingDelegate(packetNumber, tripTime, other);
        }
        public static uint CallCSTransferDelegateFunction(uint packetNumber, uint kbPerSec, uint acksSent,
                                              uint nacksSent, uint timeouts, uint other)
        {
            return m_transferDelegate(packetNumber, kbPerSec, acksSent, nacksSent, timeouts, other);
        }
        public static uint CallCSConnDelegate(uint hConn, cCONNINFO pInfo, uint other)
        {
            return m_connectionsDelegate(hConn, pInfo, other);
        }
        public static unsafe uint CallCSConnDetailDelegate(uint flags, sbyte* column1, sbyte* column2, uint other)
        {
            // Converts both column pointers the same way as the import forwarder.
            return m_connDetailDelegate(flags, new string(column1), new string(column2), other);
        }
        public static uint CallCSEnumLogsDelegateFunction(uint hContext, uint objectId, string objectName, string path, uint time, uint hiveId,
                              uint other)
        {
            // This forwarder and the ones after it receive strings that are already managed and
            // pass them through unchanged.
            return m_enumLogsDelegate(hContext, objectId, objectName, path, time, hiveId, other);
        }
        public static uint CallCSEnumAlertsDelegateFunction(uint hAlert, cDTB_ALERT alert, uint other1, uint other2)
        {
            return m_enumAlertsDelegate(hAlert, alert, other1, other2);
        }
        public static uint CallCSEnumReportsDelegateFunction(uint reportId, string description, string explanation, uint other)
        {
            return m_enumReportsDelegate(reportId, description, explanation, other);
        }
        public static uint CallCSEnumDiagnosticDelegateFunction(uint flags, string column1, string column2, uint other)
        {
            return m_enumDiagnosticDelegate(flags, column1, column2, other);
        }
        public static uint CallCSDtbSetViewQuery(uint parentsScanned, uint otherInfo)
        {
            return m_viewQueryDelegate(parentsScanned, otherInfo);
        }
        public static uint CallCSSvcEnumServices(String name, uint type, uint flags, XPTADDR address, uint otherInfo)
        {
            // XPTADDR is a type brought in through the static imports and is handed to the handler
            // as received.
            return m_enumServerDelegate(name, type, flags, address, otherInfo);
        }
        public static uint CallCSDcsLoaderTest(string status, uint totalMoves)
        {
            // Returns whatever the loader test handler returns.
            return m_loaderTestDelegate(status, totalMoves);
        }

     }
}
