/*
 * Native callbacks and P/Invoke entry points that link the twwinsup.dll backup API and libc to
 * managed handlers. Most callbacks turn C string arguments into managed strings and pass
 * everything else to a static handler in Backup.DtbCallBacks, Backup.Dtb2 or Backup.DtbLoader,
 * returning that handler's uint result. The print callbacks share one FILE pointer kept in the
 * print control block: PrintOpenCallback opens it through bm and PrintAbortCallback closes it. The
 * loader callbacks read raw native structures at fixed byte offsets and copy them into managed
 * objects; EnumLdrElementsCallback also writes a running count back into its parameter block.
 */
using System;

unsafe partial class Module
{

    /// <summary>
    /// The Dtb imports take the context handle as their first argument and a pointer to a native
    /// structure as their last, and return a uint status.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("twwinsup.dll", EntryPoint="DtbGetReportInfo", CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
    public static extern unsafe uint DtbGetReportInfo(uint hContext, uint reportId, _tagDBRPTINF* reportInfo);
    [System.Runtime.InteropServices.DllImport("twwinsup.dll", EntryPoint="DtbPrintReport", CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
    public static extern unsafe uint DtbPrintReport(uint hContext, uint reportId, _tagDBPRN* control);
    /// <summary>
    /// Both Svc imports return a pointer to ANSI text, not a managed string; callers must copy it,
    /// for example with new string(sbyte*).
    /// </summary>
    [System.Runtime.InteropServices.DllImport("twwinsup.dll", EntryPoint="SvcGetMessagePtr", CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
    public static extern unsafe sbyte* SvcGetMessagePtr(uint messageId);
    [System.Runtime.InteropServices.DllImport("twwinsup.dll", EntryPoint="SvcGetErrorMessagePtr", CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
    public static extern unsafe sbyte* SvcGetErrorMessagePtr(uint errorCode);
    [System.Runtime.InteropServices.DllImport("twwinsup.dll", EntryPoint="DtbGetContextInfo", CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
    public static extern unsafe uint DtbGetContextInfo(uint hContext, uint objectId, tagCONTEXTINFO* contextInfo);
    [System.Runtime.InteropServices.DllImport("twwinsup.dll", EntryPoint="DtbGetClassInfo", CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
    public static extern unsafe uint DtbGetClassInfo(uint hContext, uint classId, _tagDBCLASSINFO* info);
    /// <summary>
    /// SuppressUnmanagedCodeSecurity skips the runtime's security stack walk on each call to these
    /// libc imports; bm and PrintAbortCallback use fopen and fclose.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("libc"), System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int fclose(_iobuf* p0);
    [System.Runtime.InteropServices.DllImport("libc"), System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe _iobuf* fopen(sbyte* p0, sbyte* p1);
    [System.Runtime.InteropServices.DllImport("libc"), System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* calloc(System.UIntPtr p0, System.UIntPtr p1);
    [System.Runtime.InteropServices.DllImport("libc"), System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int cb(void* p0, uint p1, void* p2);

    /// <summary>
    /// new string(sbyte*) copies bytes up to the first zero byte, so both columns must be
    /// null-terminated; a null pointer gives an empty string.
    /// </summary>
    public static uint EnumDiagnosticCallback(uint flags, sbyte* column1, sbyte* column2, uint other)
    {
        return Backup.DtbCallBacks.CallCSEnumDiagnosticDelegateFunction(flags, new string(column1), new string(column2), other);
    }

    public static uint EnumAlertsCallback(uint hAlert, Backup.Dtb.cDTB_ALERT alert, uint other1, uint other2)
    {
        return Backup.DtbCallBacks.CallCSEnumAlertsDelegateFunction(hAlert, alert, other1, other2);
    }

    public static uint EnumReportsCallback(uint reportId, sbyte* description, sbyte* explanation, uint other)
    {
        return Backup.DtbCallBacks.CallCSEnumReportsDelegateFunction(reportId, new string(description), new string(explanation), other);
    }

    public static uint SvcEnumServicesCallback(sbyte* name, uint type, uint flags, Backup.Svc.XPTADDR address, uint otherInfo)
    {
        return Backup.DtbCallBacks.CallCSSvcEnumServices(new string(name), type, flags, address, otherInfo);
    }

    public static uint EnumLogsCallback(uint hContext, uint objectId, sbyte* objectName, sbyte* path, uint time, uint hiveId, uint other)
    {
        return Backup.DtbCallBacks.CallCSEnumLogsDelegateFunction(hContext, objectId, new string(objectName), new string(path), time, hiveId, other);
    }

    public static uint QueueCallback(uint hContext, uint queuedObjectId, uint ownerObjectId, uint runTime, uint scheduleType, uint status, uint percentComplete, uint percentFailed, uint other)
    {
        return Backup.DtbCallBacks.CallCSQueueDelegateFunction(hContext, queuedObjectId, ownerObjectId, runTime, scheduleType, status, percentComplete, percentFailed, other);
    }

    /// <summary>
    /// Unlike the other callbacks, this one forwards the raw status and name pointers without
    /// converting them, so the handler reads native memory directly.
    /// </summary>
    public static uint ImportCallback(sbyte* status, sbyte* importName, uint other)
    {
        return Backup.DtbCallBacks.CallCSImportDelegateFunction(status, importName, other);
    }

    public static uint PingCallback(uint packetNumber, uint tripTime, uint other)
    {
        return Backup.DtbCallBacks.CallCSPingDelegateFunction(packetNumber, tripTime, other);
    }

    public static uint ConnCallback(uint hConn, Backup.Svc.cCONNINFO pInfo, uint otherInfo)
    {
        return Backup.DtbCallBacks.CallCSConnDelegate(hConn, pInfo, otherInfo);
    }

    public static uint TransferCallback(uint packetNumber, uint kbPerSec, uint acksSent, uint nacksSent, uint timeouts, uint other)
    {
        return Backup.DtbCallBacks.CallCSTransferDelegateFunction(packetNumber, kbPerSec, acksSent, nacksSent, timeouts, other);
    }

    /// <summary>
    /// Like ImportCallback, this passes the raw column pointers to the handler.
    /// </summary>
    public static uint ConnDetailCallback(uint flags, sbyte* column1, sbyte* column2, uint other)
    {
        return Backup.DtbCallBacks.CallCSConnDetailDelegate(flags, column1, column2, other);
    }

    public static uint SetViewQueryCallback(uint parentsScanned, uint other)
    {
        return Backup.DtbCallBacks.CallCSDtbSetViewQuery(parentsScanned, other);
    }

    /// <summary>
    /// The trailing other argument is dropped; only the status text and move count reach the
    /// handler.
    /// </summary>
    public static uint DcsLoaderTestCallback(sbyte* status, uint totalMoves, uint other)
    {
        return Backup.DtbCallBacks.CallCSDcsLoaderTest(new string(status), totalMoves);
    }

    /// <summary>
    /// Returns 0 without writing the line anywhere.
    /// </summary>
    public static uint PrintLineCallback(_tagDBPRN* pInfo, byte* pLine)
    {
        return 0;
    }

    public static uint PrintOpenCallback(_tagDBPRN* pInfo)
    {
        bm(pInfo);
        return 0;
    }

    /// <summary>
    /// Opens the report file named in the print control block for writing and keeps its FILE at
    /// 0x34, where PrintAbortCallback closes it. A file that can't be opened leaves it null.
    /// </summary>
    static void bm(_tagDBPRN* pInfo)
    {
        // The mode string "w" is built as two bytes on the stack, with a zero terminator, because
        // fopen expects a C string; "w" creates the file or truncates an existing one.
        sbyte* mode = stackalloc sbyte[2];
        mode[0] = (sbyte)'w';
        mode[1] = 0;
        pInfo->file = fopen(pInfo->fileName, mode);
    }

    public static uint PrintPageCallback(_tagDBPRN* pInfo)
    {
        return 0;
    }

    public static uint PrintCloseCallback(_tagDBPRN* pInfo)
    {
        return 0;
    }

    public static uint PrintAbortCallback(_tagDBPRN* pInfo, uint abortFlags)
    {
        // Reads the FILE pointer directly at byte offset 0x34 of the control block rather than
        // through the file field.
        _iobuf* file = *(_iobuf**)((byte*)pInfo + 0x34);
        // A failed fopen in bm leaves null here, so fclose is skipped.
        if (file != null)
        {
            fclose(file);
        }
        return 0;
    }

    public static uint DtbEnumReportsCallback(uint reportId, sbyte* description, sbyte* explanation, uint other)
    {
        return Backup.Dtb2.CallCSDtbEnumReports(reportId, new string(description), new string(explanation), other);
    }

    public static uint EnumJobStatusObjectsCallback(uint focusType, uint focusObject, sbyte* col1, sbyte* col2, uint other)
    {
        // Only the focus values and the two converted columns are forwarded; other is dropped.
        return Backup.Dtb2.CallCSDtbEnumJobStatusObjects(focusType, focusObject, new string(col1), new string(col2));
    }

    public static uint RestoreDatabaseCallback(sbyte* status, sbyte* strTimeStamp, uint other)
    {
        // The other argument is not forwarded.
        return Backup.Dtb2.CallCSRestoreDatabase(new string(status), new string(strTimeStamp));
    }

    public static uint EnumInstancesCallback(uint instanceId, Backup.Dtb2OBJINS.cDTB_OBJINS pInstance, Backup.Dtb.cDTB_OBJECT pMediaObject, uint otherInfo)
    {
        return Backup.Dtb2.CallCSDtbEnumInstances(instanceId, pInstance, pMediaObject, otherInfo);
    }

    public static uint EnumLdrElementsCallback(uint elementId, _tagELEMINFO* pElemInfo, _tagVariant* pParams)
    {
        // The header is initialized up front but replaced with null below when the native header
        // pointer is null, so the handler must accept a null header.
        Backup.DtbLoader.cDTB_DCSOPHDR hdr = new Backup.DtbLoader.cDTB_DCSOPHDR();
        Backup.DtbLoader.LclInitializeCSDcsOpHdr(hdr);

        Backup.DtbLoader.cDTB_ELEMINFO elemInfo = new Backup.DtbLoader.cDTB_ELEMINFO();
        elemInfo.element = new Backup.DtbLoader.cDTB_ELEM();

        // The operation header pointer sits in the data of the second variant (offset 0x18) and the
        // running element count in the third (offset 40).
        _tagDCSOPHDR* pOpHdr = *(_tagDCSOPHDR**)((byte*)pParams + 0x18);
        uint count = (uint)*((int*)((byte*)pParams + 40));
        // Element layout: a 4-byte value at 0, a status byte at 4, a type byte at 5 and a 4-byte
        // display index at 8.
        elemInfo.element.value = *(uint*)((byte*)pElemInfo);
        elemInfo.element.status = (byte)((byte*)((byte*)pElemInfo + 4))[0];
        elemInfo.element.type = (byte)((byte*)((byte*)pElemInfo + 5))[0];
        elemInfo.displayIndex = *((uint*)((byte*)pElemInfo + 8));

        // The text fields come from the gaps between offsets: header takes 12 to 76 (64 bytes),
        // status 76 to 204 (128), statusDesc 204 to 460 (256), and statusDetl starts at 460.
        // PtrToStringAnsi stops at the first zero byte.
        System.IntPtr ptr = new System.IntPtr(((byte*)((byte*)pElemInfo + 12)));
        elemInfo.header = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr);

        ptr = new System.IntPtr(((byte*)((byte*)pElemInfo + 76)));
        elemInfo.status = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr);

        ptr = new System.IntPtr(((byte*)((byte*)pElemInfo + 204)));
        elemInfo.statusDesc = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr);

        ptr = new System.IntPtr(((byte*)((byte*)pElemInfo + 460)));
        elemInfo.statusDetl = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr);

        if (pOpHdr != null)
        {
            Backup.DtbLoader.LclConvertCDcsOpHdr(pOpHdr, hdr);
        }
        else
        {
            hdr = null;
        }

        // The handler gets the count before the increment. For example, a slot holding 0 passes 0
        // and leaves 1 for the next element. Offsets 36 and 32 are then set to 0 and 5, whatever
        // rc is.
        uint rc = Backup.DtbLoader.CallCSDtbEnumLdrElements(elementId, elemInfo, hdr, count);
        *((int*)((byte*)pParams + 40)) = (int)(count + 1);
        *((int*)((byte*)pParams + 36)) = 0;
        *((int*)((byte*)pParams + 32)) = 5;

        return rc;
    }

    public static unsafe uint DcsUpdateOpStatusCallback( uint opStatus, _tagVariant* pParams)
    {
        // The operation header pointer is read from the data of the first variant, at offset 8,
        // and is dereferenced without a null check.
        _tagDCSOPHDR* pOpHdr = *(_tagDCSOPHDR**)((byte*)pParams + 8);
        // The int at 0x5458 chooses what to record: 0 stores the uint at 0x5464 as the media
        // object id, 9 stores the uint at 0x5460 as the last timestamp, and any other value
        // records neither.
        if (*(int*)((byte*)pOpHdr + 0x5458) == 0 )
        {
            Backup.DtbLoader.SetMediaObjectId(*(uint*)((byte*)pOpHdr + 0x5464));
        }
        if (*(int*)((byte*)pOpHdr + 0x5458) == 9)
        {
            Backup.DtbLoader.SetLastTimeStamp(*(uint*)((byte*)pOpHdr + 0x5460));
        }

        // After that bookkeeping, the whole header is converted and passed to the handler, and its
        // result is cast to uint.
        Backup.DtbLoader.cDTB_DCSOPHDR dcsHdr = new Backup.DtbLoader.cDTB_DCSOPHDR();
        Backup.DtbLoader.LclInitializeCSDcsOpHdr(dcsHdr);
        Backup.DtbLoader.LclConvertCDcsOpHdr(pOpHdr, dcsHdr);

        return (uint)Backup.DtbLoader.CallCSDcsUpdateOpStatus(opStatus, dcsHdr);
    }

}
