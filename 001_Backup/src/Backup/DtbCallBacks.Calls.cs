/*
 * Bridges ten native enumerators and network tests in twwinsup.dll to managed delegates. A Call
 * method writes the caller's delegate into its static m_ field, then passes the native function a
 * fixed Module callback instead of that delegate, so native code only ever sees the long-lived
 * trampolines held in the static readonly fields. The m_ fields are shared by every caller: a
 * nested or concurrent call of the same method replaces the delegate an earlier one stored. The
 * connection-detail and diagnostic calls share one callback signature but use separate trampolines
 * and separate m_ fields.
 */
using System;
using System.Runtime.InteropServices;
using static Backup.Svc;
using static Backup.Dtb;

namespace Backup
{
    /// <summary>
    /// The managed-to-native half of the callbacks: each Call method stores the caller's delegate
    /// in its m_ field and runs the native enumerator with the matching Module trampoline. The
    /// enumerators call back before they return; the static fields keep the native-callable
    /// delegates alive.
    /// </summary>
    public unsafe partial class DtbCallBacks
    {
        /// <summary>
        /// Every callback type is cdecl and must match the native signature argument for argument;
        /// the sbyte* arguments are pointers to native char strings.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint SvcEnumServicesCb(sbyte* name, uint type, uint flags, XPTADDR address, uint otherInfo);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint QueueCb(uint hContext, uint queuedObjectId, uint ownerObjectId, uint runTime, uint scheduleType,
                              uint status, uint percentComplete, uint percentFailed, uint other);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint EnumAlertsCb(uint hAlert, cDTB_ALERT alert, uint other1, uint other2);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint EnumLogsCb(uint hContext, uint objectId, sbyte* objectName, sbyte* path, uint time, uint hiveId, uint other);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint SetViewQueryCb(uint parentsScanned, uint other);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint PingCb(uint packetNumber, uint tripTime, uint other);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint TransferCb(uint packetNumber, uint kbPerSec, uint acksSent, uint nacksSent, uint timeouts, uint other);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint ConnCb(uint hConn, cCONNINFO pInfo, uint otherInfo);
        /// <summary>
        /// Shared by the connection-detail and diagnostic enumerations: (flags, column1, column2, other).
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint ColumnsCb(uint flags, sbyte* column1, sbyte* column2, uint other);

        /// <summary>
        /// Each delegate is built once, at type initialisation, from a Module static method.
        /// Because these delegates are never replaced, the function pointers handed to native code
        /// stay the same and stay valid for the life of the process.
        /// </summary>
        static readonly SvcEnumServicesCb m_svcEnumServicesCb = Module.SvcEnumServicesCallback;
        static readonly QueueCb m_queueCb = Module.QueueCallback;
        static readonly EnumAlertsCb m_enumAlertsCb = Module.EnumAlertsCallback;
        static readonly EnumLogsCb m_enumLogsCb = Module.EnumLogsCallback;
        static readonly SetViewQueryCb m_setViewQueryCb = Module.SetViewQueryCallback;
        static readonly PingCb m_pingCb = Module.PingCallback;
        static readonly TransferCb m_transferCb = Module.TransferCallback;
        static readonly ConnCb m_connCb = Module.ConnCallback;
        /// <summary>
        /// This field has the same delegate type as the next one but a different trampoline, so the
        /// two enumerations are told apart by which Module method runs, not by their arguments.
        /// </summary>
        static readonly ColumnsCb m_connDetailCb = Module.ConnDetailCallback;
        static readonly ColumnsCb m_enumDiagnosticCb = Module.EnumDiagnosticCallback;

        /// <summary>
        /// No calling convention is given, so the platform default applies to these calls
        /// themselves; only the callbacks are declared cdecl.
        /// </summary>
        [DllImport("twwinsup.dll")]
        static extern uint SvcEnumServices(uint serviceId, SvcEnumServicesCb cb, uint other);
        [DllImport("twwinsup.dll")]
        static extern uint DtbEnumQueuedObjects(uint hQueueView, QueueCb cb, uint other);
        [DllImport("twwinsup.dll")]
        static extern uint DtbEnumAlerts(uint hConn, uint objectId, EnumAlertsCb cb, uint other1, uint other2);
        [DllImport("twwinsup.dll")]
        static extern uint DtbEnumLogs(uint hContext, uint ageDays, EnumLogsCb cb, uint other);
        [DllImport("twwinsup.dll")]
        static extern uint DtbSetViewQuery(uint hContext, cDTB_FILTER filter, SetViewQueryCb cb, uint other);
        [DllImport("twwinsup.dll")]
        static extern uint BasPingTest(uint hConn, PingCb cb, uint other);
        /// <summary>
        /// unused is passed to the native call unchanged; the wrapper neither reads nor sets it.
        /// </summary>
        [DllImport("twwinsup.dll")]
        static extern uint BasTransferTest(uint hConn, uint dataChecking, uint transferType, TransferCb cb, uint other, uint unused);
        [DllImport("twwinsup.dll")]
        static extern uint BasEnumConnections(uint hConn, ConnCb cb, uint other);
        [DllImport("twwinsup.dll")]
        static extern uint BasEnumConnDetail(uint hConn, uint connIndex, ColumnsCb cb, uint other);
        [DllImport("twwinsup.dll")]
        static extern uint BasEnumDiagnosticElements(uint hConn, uint objectId, ColumnsCb cb, uint other);

        /// <summary>
        /// Lists the servers offering serviceId, one EnumServerDelegate call each.
        /// </summary>
        public static uint CallSvcEnumServices(cSVCID serviceId, EnumServerDelegate d, uint other)
        {
            // cSVCID is cast to its uint value, and other is forwarded unchanged, unlike the
            // queue, connection and connection-detail wrappers, which always pass 0.
            m_enumServerDelegate = d;
            return SvcEnumServices((uint)serviceId, m_svcEnumServicesCb, other);
        }

        public static uint CallDtbEnumQueuedObjects(uint hQueueView, QueueDelegate d)
        {
            // The delegate goes into m_qd; the caller supplies no value for other, so 0 is passed.
            m_qd = d;
            return DtbEnumQueuedObjects(hQueueView, m_queueCb, 0);
        }

        /// <summary>
        /// objectId uint.MaxValue lists every alert of the connection.
        /// </summary>
        public static uint CallDtbEnumAlerts(uint hConn, uint objectId, EnumAlertsDelegate d, uint other1, uint other2)
        {
            // other1 and other2 are forwarded unchanged as the two trailing arguments of the
            // native call.
            m_enumAlertsDelegate = d;
            return DtbEnumAlerts(hConn, objectId, m_enumAlertsCb, other1, other2);
        }

        /// <summary>
        /// Lists the logs at most ageDays old (uint.MaxValue: all).
        /// </summary>
        public static uint CallDtbEnumLogs(uint hContext, uint ageDays, EnumLogsDelegate d, uint other)
        {
            // ageDays is passed as given, so uint.MaxValue reaches the native side as the no-limit
            // value.
            m_enumLogsDelegate = d;
            return DtbEnumLogs(hContext, ageDays, m_enumLogsCb, other);
        }

        /// <summary>
        /// Runs the filter as the view's query. A result of 1 means the result was truncated.
        /// </summary>
        public static uint CallDtbSetViewQuery(uint hContext, cDTB_FILTER filter, ViewQueryDelegate d, uint other)
        {
            // The filter object is marshalled by the default rules for its type, and the native
            // result, including 1 for a truncated result, is returned as is.
            m_viewQueryDelegate = d;
            return DtbSetViewQuery(hContext, filter, m_setViewQueryCb, other);
        }

        public static uint CallBasPingTest(uint hConn, PingDelegate d, uint other)
        {
            // The native test's result is returned unchanged, and the delegate stays in
            // m_pingDelegate after the call.
            m_pingDelegate = d;
            return BasPingTest(hConn, m_pingCb, other);
        }

        public static uint CallBasTransferTest(uint hConn, uint dataChecking, uint transferType, TransferDelegate d,
                                               uint other, uint unused)
        {
            m_transferDelegate = d;
            return BasTransferTest(hConn, dataChecking, transferType, m_transferCb, other, unused);
        }

        public static uint CallBasEnumConnections(uint hConn, ConnectionsDelegate d)
        {
            // Connections are enumerated with other fixed at 0; the detail of one connection needs
            // a separate CallBasEnumConnDetail call with that connection's index.
            m_connectionsDelegate = d;
            return BasEnumConnections(hConn, m_connCb, 0);
        }

        public static uint CallBasEnumConnDetail(uint hConn, uint connIndex, ConnDetailDelegate d)
        {
            m_connDetailDelegate = d;
            return BasEnumConnDetail(hConn, connIndex, m_connDetailCb, 0);
        }

        public static uint CallBasEnumDiagnosticElements(uint hConn, uint objectId, EnumDiagnosticDelegate d, uint other)
        {
            m_enumDiagnosticDelegate = d;
            return BasEnumDiagnosticElements(hConn, objectId, m_enumDiagnosticCb, other);
        }
    }
}
