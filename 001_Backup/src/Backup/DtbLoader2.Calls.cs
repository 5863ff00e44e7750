using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Backup
{
    /// <summary>
    /// The managed-to-native half of the device and loader operations. Each CallDcsAsync method
    /// stores the caller's delegate in DtbLoader.m_updateOpStatusDelegate, builds the native op
    /// block (the header through LclConvertCSDcsOpHdr, the op's own fields after it at byte 21600)
    /// in unmanaged memory and starts DcsAsyncOperation. Progress arrives through
    /// Module.DcsUpdateOpStatusCallback, possibly after the call returns; the block is freed at the
    /// END callback, or at once when the operation does not start.
    /// </summary>
    public unsafe partial class DtbLoader2
    {
        const int cOPHDR_SIZE = DtbLoader.cOPHDR_SIZE;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint DcsUpdateOpStatusCb(uint opStatus, _tagVariant* pParams);

        static readonly DcsUpdateOpStatusCb m_dcsUpdateOpStatusCb = LclDcsUpdateOpStatus;

        [DllImport("twwinsup.dll", EntryPoint = "DcsAsyncOperation", CharSet = CharSet.Ansi)]
        static extern uint DcsAsyncOperation(uint hContext, uint objectId, _tagDCSOPHDR* pOp, DcsUpdateOpStatusCb cb);

        /// <summary>
        /// Passes each status to Module.DcsUpdateOpStatusCallback; at END frees the op block
        /// (params[0].data).
        /// </summary>
        static uint LclDcsUpdateOpStatus(uint opStatus, _tagVariant* pParams)
        {
            uint rc = Module.DcsUpdateOpStatusCallback(opStatus, pParams);
            if (opStatus == (uint)DtbLoader.DCS_CALLBACKSTATUS.cDCSOP_CBSTATUS_END)
                Marshal.FreeHGlobal(*(IntPtr*)((byte*)pParams + 8));
            return rc;
        }

        /// <summary>
        /// An op block of opSize bytes: the converted header with opType and opSize set, and a
        /// zeroed tail for the op's own fields.
        /// </summary>
        static byte* LclAllocOp(DtbLoader.cDTB_DCSOPHDR header, DtbLoader.DCS_OPTYPE opType, int opSize)
        {
            byte* p = (byte*)Marshal.AllocHGlobal(opSize);
            for (int i = cOPHDR_SIZE; i < opSize; i++)
                p[i] = 0;
            DtbLoader.LclConvertCSDcsOpHdr(header, (_tagDCSOPHDR*)p);
            ((_tagDCSOPHDR*)p)->opType = (uint)opType;
            ((_tagDCSOPHDR*)p)->opSize = (uint)opSize;
            return p;
        }

        /// <summary>
        /// ANSI text into a size-byte field, cut to size - 1 bytes; the field is already zeroed.
        /// </summary>
        static void LclPutAnsi(byte* p, string s, int size)
        {
            byte[] text = Encoding.Default.GetBytes(s ?? "");
            for (int i = 0; i < text.Length && i < size - 1; i++)
                p[i] = text[i];
        }

        static uint LclStartOp(uint hContext, uint objectId, byte* p, DtbLoader.UpdateOpStatusDelegate d)
        {
            DtbLoader.m_updateOpStatusDelegate = d;
            uint rc = DcsAsyncOperation(hContext, objectId, (_tagDCSOPHDR*)p, m_dcsUpdateOpStatusCb);
            if (rc != 0)
                Marshal.FreeHGlobal((IntPtr)p);
            return rc;
        }

        /// <summary>
        /// Tail: logicalFormat, mediaFolderId, mediaName[64], mediaPassword[48].
        /// </summary>
        public static uint CallDcsAsyncFormat(uint hContext, uint objectId, cDTB_DCSFMT op, DtbLoader.UpdateOpStatusDelegate d)
        {
            byte* p = LclAllocOp(op.header, DtbLoader.DCS_OPTYPE.cDCSOP_TYPE_FORMAT, cOPHDR_SIZE + 120);
            *(uint*)(p + cOPHDR_SIZE) = op.logicalFormat;
            *(uint*)(p + cOPHDR_SIZE + 4) = op.mediaFolderId;
            LclPutAnsi(p + cOPHDR_SIZE + 8, op.mediaName, 64);
            LclPutAnsi(p + cOPHDR_SIZE + 72, op.mediaPassword, 48);
            return LclStartOp(hContext, objectId, p, d);
        }

        /// <summary>
        /// longErase selects the secure (long) erase, otherwise the quick one.
        /// </summary>
        public static uint CallDcsAsyncErase(uint hContext, uint objectId, bool longErase, cDTB_DCSERS op,
                                             DtbLoader.UpdateOpStatusDelegate d)
        {
            byte* p = LclAllocOp(op.header, longErase ? DtbLoader.DCS_OPTYPE.cDCSOP_TYPE_SECURE_ERASE
                                                      : DtbLoader.DCS_OPTYPE.cDCSOP_TYPE_QUICK_ERASE, cOPHDR_SIZE);
            return LclStartOp(hContext, objectId, p, d);
        }

        /// <summary>
        /// Tail: notInDatabase, mediaObjectId, mediaName[255]; the engine fills them, and
        /// Module.DcsUpdateOpStatusCallback records mediaObjectId (DtbLoader.GetMediaObjectId).
        /// </summary>
        public static uint CallDcsAsyncIdentify(uint hContext, uint objectId, cDTB_DCSIDT op, DtbLoader.UpdateOpStatusDelegate d)
        {
            byte* p = LclAllocOp(op.header, DtbLoader.DCS_OPTYPE.cDCSOP_TYPE_IDENTIFY, cOPHDR_SIZE + 263);
            *(uint*)(p + cOPHDR_SIZE) = op.notInDatabase;
            *(uint*)(p + cOPHDR_SIZE + 4) = op.mediaObjectId;
            LclPutAnsi(p + cOPHDR_SIZE + 8, op.mediaName, 255);
            return LclStartOp(hContext, objectId, p, d);
        }

        public static uint CallDcsAsyncRewind(uint hContext, uint objectId, cDTB_DCSRWD op, DtbLoader.UpdateOpStatusDelegate d)
        {
            return LclStartOp(hContext, objectId, LclAllocOp(op.header, DtbLoader.DCS_OPTYPE.cDCSOP_TYPE_REWIND, cOPHDR_SIZE), d);
        }

        public static uint CallDcsAsyncRetension(uint hContext, uint objectId, cDTB_DCSRTN op, DtbLoader.UpdateOpStatusDelegate d)
        {
            return LclStartOp(hContext, objectId, LclAllocOp(op.header, DtbLoader.DCS_OPTYPE.cDCSOP_TYPE_RETENSION, cOPHDR_SIZE), d);
        }

        /// <summary>
        /// Tail: mediaFolderId, mediaPassword[48].
        /// </summary>
        public static uint CallDcsAsyncImport(uint hContext, uint objectId, cDTB_DCSIMP op, DtbLoader.UpdateOpStatusDelegate d)
        {
            byte* p = LclAllocOp(op.header, DtbLoader.DCS_OPTYPE.cDCSOP_TYPE_IMPORT, cOPHDR_SIZE + 52);
            *(uint*)(p + cOPHDR_SIZE) = op.mediaFolderId;
            LclPutAnsi(p + cOPHDR_SIZE + 4, op.mediaPassword, 48);
            return LclStartOp(hContext, objectId, p, d);
        }

        public static uint CallDcsAsyncClean(uint hContext, uint objectId, cDTB_DCSCLN op, DtbLoader.UpdateOpStatusDelegate d)
        {
            return LclStartOp(hContext, objectId, LclAllocOp(op.header, DtbLoader.DCS_OPTYPE.cDCSOP_TYPE_CLEAN, cOPHDR_SIZE), d);
        }

        /// <summary>
        /// Tail: lastTimeStamp, options; Module.DcsUpdateOpStatusCallback records lastTimeStamp
        /// (DtbLoader.GetLastTimeStamp).
        /// </summary>
        public static uint CallDcsAsyncRestoreDb(uint hContext, uint objectId, cDTB_DCSRDB op, DtbLoader.UpdateOpStatusDelegate d)
        {
            byte* p = LclAllocOp(op.header, DtbLoader.DCS_OPTYPE.cDCSOP_TYPE_RESTORE_DATABASE, cOPHDR_SIZE + 8);
            *(uint*)(p + cOPHDR_SIZE) = op.lastTimeStamp;
            *(uint*)(p + cOPHDR_SIZE + 4) = op.options;
            return LclStartOp(hContext, objectId, p, d);
        }

        /// <summary>
        /// Tail: pSort (srcElementId, dstElementId, mediaPresent, volumeTagPresent, volumeTag[64]),
        /// mode.
        /// </summary>
        public static uint CallDcsAsyncSort(uint hContext, uint objectId, DtbLoader.cDTB_DCSSRT op, DtbLoader.UpdateOpStatusDelegate d)
        {
            byte* p = LclAllocOp(op.header, DtbLoader.DCS_OPTYPE.cDCSOP_TYPE_SORT, cOPHDR_SIZE + 84);
            if (op.pSort != null)
            {
                *(uint*)(p + cOPHDR_SIZE) = op.pSort.srcElementId;
                *(uint*)(p + cOPHDR_SIZE + 4) = op.pSort.dstElementId;
                *(uint*)(p + cOPHDR_SIZE + 8) = op.pSort.mediaPresent;
                *(uint*)(p + cOPHDR_SIZE + 12) = op.pSort.volumeTagPresent;
                LclPutAnsi(p + cOPHDR_SIZE + 16, op.pSort.volumeTag, 64);
            }
            *(uint*)(p + cOPHDR_SIZE + 80) = op.mode;
            return LclStartOp(hContext, objectId, p, d);
        }

        public static uint CallDcsAsyncInsert(uint hContext, uint objectId, DtbLoader.cDTB_DCSINS op, DtbLoader.UpdateOpStatusDelegate d)
        {
            return LclStartOp(hContext, objectId, LclAllocOp(op.header, DtbLoader.DCS_OPTYPE.cDCSOP_TYPE_INSERT, cOPHDR_SIZE), d);
        }

        public static uint CallDcsAsyncRemove(uint hContext, uint objectId, DtbLoader.cDTB_DCSRMV op, DtbLoader.UpdateOpStatusDelegate d)
        {
            return LclStartOp(hContext, objectId, LclAllocOp(op.header, DtbLoader.DCS_OPTYPE.cDCSOP_TYPE_REMOVE, cOPHDR_SIZE), d);
        }

        public static uint CallDcsAsyncMove(uint hContext, uint objectId, DtbLoader.cDTB_DCSMOV op, DtbLoader.UpdateOpStatusDelegate d)
        {
            return LclStartOp(hContext, objectId, LclAllocOp(op.header, DtbLoader.DCS_OPTYPE.cDCSOP_TYPE_MOVE, cOPHDR_SIZE), d);
        }

        /// <summary>
        /// Tail: totalNumberOfDevices.
        /// </summary>
        public static uint CallDcsAsyncTestLoader(uint hContext, uint objectId, DtbLoader.cDTB_DCSTST op, DtbLoader.UpdateOpStatusDelegate d)
        {
            byte* p = LclAllocOp(op.header, DtbLoader.DCS_OPTYPE.cDCSOP_TYPE_LOADER_TEST, cOPHDR_SIZE + 4);
            *(uint*)(p + cOPHDR_SIZE) = op.totalNumberOfDevices;
            return LclStartOp(hContext, objectId, p, d);
        }

        /// <summary>
        /// The same native entry point as DtbLoader.CallLdrGetElemOpStatus.
        /// </summary>
        public static uint CallDtbLdrGetElementOpStatus(uint hContext, uint objectId, DtbLoader.cDTB_DCSOPHDR pHdr, uint elementId,
                                                        Dtb2.cDTB_PRP_LOADER_STATUS pLdrStatus,
                                                        Dtb2.cDTB_PRPLOADER_GEOMETRY pLdrGeom, StringBuilder pOpStatus)
        {
            return DtbLoader.CallLdrGetElemOpStatus(hContext, objectId, pHdr, elementId, pLdrStatus, pLdrGeom, pOpStatus);
        }
    }
}
