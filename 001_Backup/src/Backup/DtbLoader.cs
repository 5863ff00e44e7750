using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Backup
{
    public partial class DtbLoader
    {
        #region Constructor
        public DtbLoader()
        {
        }
        #endregion

        #region Declarations
        /// <summary>
        /// Fills pMask for the given operation type and source; the uint result is the native
        /// call's status.
        /// </summary>
        [DllImport("twwinsup.dll", EntryPoint = "DtbLdrGetOpMask", SetLastError = false,
                   CharSet = CharSet.Ansi, ExactSpelling = false,
                   CallingConvention = CallingConvention.StdCall)]
        unsafe static public extern uint DtbLdrGetOpMask(
                                     uint opType,
                                     uint source,
                                     ref uint pMask);

        /// <summary>
        /// pOpStatus receives ANSI text; allocate its capacity before the call, matching the
        /// maxStrLen convention in the header.
        /// </summary>
        [DllImport("twwinsup.dll", EntryPoint = "DtbLdrGetElementOpStatus", SetLastError = false,
                   CharSet = CharSet.Ansi, ExactSpelling = false,
                   CallingConvention = CallingConvention.StdCall)]
        unsafe static public extern uint DtbLdrGetElementOpStatus(
                                     uint hContext,
                                     uint objectId,
                                     _tagDCSOPHDR* pOpHdr,
                                     uint elementId,
                                     _tagPRP_LOADER_STATUS* pLdrStatus,
                                     _tagPRP_LOADER_GEOMETRY* pLdrGeom,
                                     StringBuilder pOpStatus);

        #endregion

        #region Constants

        #region DCS_CALLBACKSTATUS

        /// <summary>
        /// Order of a callback's statuses for one operation: BEGIN first, then any ERROR,
        /// CHECK_CANCEL or UPDATE_STATUS, and END last.
        /// </summary>
        public enum DCS_CALLBACKSTATUS : int
        {
            // Data mover will return this status code when it is starting
            // an operation.
            cDCSOP_CBSTATUS_BEGIN = 0,

            // Data mover will return this status code if it encounters
            // an error while performing an operation.
            cDCSOP_CBSTATUS_ERROR = 1,

            // Data mover will return this status to allow the caller
            // to cancel the operation.
            cDCSOP_CBSTATUS_CHECK_CANCEL = 2,

            // Data mover will return this status code when it is updating
            // the status in one of the elements.
            cDCSOP_CBSTATUS_UPDATE_STATUS = 3,

            // Data mover will return this status code when it is finished
            // with the operation.
            cDCSOP_CBSTATUS_END = 4,

            // The web application's names for these statuses, taken from what each page does
            // on them: start, check for a stop request, update an element, stop, finish.
            DCS_CALLBACKSTATUS_CHECK = cDCSOP_CBSTATUS_CHECK_CANCEL,
            DCS_CALLBACKSTATUS_ELEMENT = cDCSOP_CBSTATUS_UPDATE_STATUS,

            DCS_STATUS_DISSECT = cDCSOP_CBSTATUS_BEGIN,
            DCS_STATUS_WAITING = cDCSOP_CBSTATUS_CHECK_CANCEL,
            DCS_STATUS_POLL = cDCSOP_CBSTATUS_UPDATE_STATUS,
            DCS_STATUS_COMPLETE = cDCSOP_CBSTATUS_END,

            DLS_CS_ON_START = cDCSOP_CBSTATUS_BEGIN,
            DLS_CS_ON_AUTO_UPDATE = cDCSOP_CBSTATUS_CHECK_CANCEL,
            DLS_CS_ON_STOP = cDCSOP_CBSTATUS_ERROR,
            DLS_CS_ON_COMPLETE = cDCSOP_CBSTATUS_END
        }

        #endregion

        #region DCS_MIMIC_BUFFER_SIZE

        public const int  cMAX_LOADER_DEVICES = 16;
        /// <summary>
        /// Sets the length of every per-element array in the header. Each uint array then takes 666
        /// * 4 = 2664 bytes, so changing this moves every hard-coded offset in the conversion
        /// methods.
        /// </summary>
        public const int  cMAX_TOTAL_ELEMENTS = 666;

        #endregion

        public const int  cLTF_DEFAULT = 0;
        public const int  cJLO_DATABASE_NEWEST = 1;

        #region DCS_OPTYPES

        public enum DCS_OPTYPE : int
        {
            cDCSOP_TYPE_IDENTIFY = 0,     // Identify a media and report its media Id and 
                                          // media name.

            cDCSOP_TYPE_FORMAT = 1,       // Prepare a media for use.

            cDCSOP_TYPE_QUICK_ERASE = 2,  // Mark a tape as empty.

            cDCSOP_TYPE_SECURE_ERASE = 3, // Perform a normal format plus overwriting the tape.

            cDCSOP_TYPE_LOADER_TEST = 4,  // Exercise the loader and verify operation.

            cDCSOP_TYPE_IMPORT = 5,       // Import files from source to a media.

            cDCSOP_TYPE_RETENSION = 6,    // Re-pack media.

            cDCSOP_TYPE_CLEAN = 7,        // Perform a drive clean.

            cDCSOP_TYPE_REWIND = 8,       // Rewind a media.

            cDCSOP_TYPE_RESTORE_DATABASE = 9,    // Update internal media database.

            cDCSOP_TYPE_INSERT = 10,

            cDCSOP_TYPE_REMOVE = 11,

            cDCSOP_TYPE_MOVE = 12,

            cDCSOP_TYPE_SORT = 13

        };

        #endregion

        #region DCS_OPT

        /// <summary>
        /// These are bit flags that are ORed into the header's options field. For example, INLOADER
        /// | AUTO_ID = 0x0003.
        /// </summary>
        public enum DCS_OPT : int
        {
            cDCSOP_OPT_INLOADER             = 0x0001, cDCSOP_OPT_AUTO_ID              = 0x0002, 
                        cDCSOP_OPT_NO_MOVE              = 0x0004, cDCSOP_OPT_INTERNAL             = 0x0008, 
                        cDCSOP_OPT_NO_AUTO_MOUNT        = 0x0010
        }
        #endregion

        #region DCS_OPSTATUS

        public enum cDCS_OPSTATUS : int 
        {
            cDCSOP_ESTATUS_READY              = 0, cDCSOP_ESTATUS_PROCESSING       = 1, 
                              cDCSOP_ESTATUS_PROCESSING_IN_DEVICE = 2, cDCSOP_ESTATUS_BEGIN_OPERATION = 3, 
                              cDCSOP_ESTATUS_MOVING               = 4, cDCSOP_ESTATUS_MOVING_TO       = 5, 
                              cDCSOP_ESTATUS_MOVING_FROM          = 6, cDCSOP_ESTATUS_AUTO_ID         = 7, 
                              cDCSOP_ESTATUS_JSTSTATUS            = 8, cDCSOP_ESTATUS_OBJECT          = 9, 
                              cDCSOP_ESTATUS_ERROR                = 10, cDCSOP_ESTATUS_COMPLETE        = 11,
                              cDCSOP_ESTATUS_BLANK                = 12, cDCSOP_ESTATUS_CANCELLED       = 13
        }
        #endregion
        #region cDTB_SORT_OPTS

        public enum cDTB_SORT_OPTS : int
        {
            cDCSSRT_OPT_ASCENDING                 = 1,
            cDCSSRT_OPT_DESCENDING                = 2,
            cDCSSRT_OPT_RANDOM                    = 3
        }
        #endregion

        #endregion

        #region Variables

        /// <summary>
        /// Process-wide statics shared by every caller with no locking, so concurrent operations
        /// overwrite each other's value.
        /// </summary>
        public static uint m_mediaObjectId = 0;
        public static uint m_lastTimeStamp = 0;

        #endregion

        #region Structures

        #region Variant

        /// <summary>
        /// Exactly 16 bytes. The conversion loops step by cMAX_LOADER_DEVICES (16) per entry, which
        /// only works while that constant equals this size.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Explicit, Pack=1)]
        public class csVariant                    // Union = PRP_VARIANT
        {
            [FieldOffset(0)]
            public uint  type;                    // Enum VARTYPE (16-bit)
            [FieldOffset(4)]
            public uint  filler;                  // To align at dword bdr.
            [FieldOffset(8)]
            public uint  VariantDataHi;           // For use as 64-bit data
            [FieldOffset(12)]
            public uint  VariantDataLo;           // Must be last item in struc
        }

        #endregion

        #region DCS_ELEM
        
        /// <summary>
        /// With Pack=1 this is 7 bytes: a 4-byte value and three single bytes, with no padding.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Sequential, Pack=1)]
        public class cDTB_ELEM
        {
            public uint value;
            public byte status;    
            public byte type;
            [MarshalAs(UnmanagedType.U1)]
            public byte filler;
        }
        
        #endregion

        #region DCS_ELEMINFO

        /// <summary>
        /// ANSI ByValTStr fields hold SizeConst - 1 characters plus the terminator, so header keeps
        /// at most 63 characters and longer strings are truncated. With the 7-byte element, the
        /// record is 715 bytes.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Sequential, Pack=1)]
        public class cDTB_ELEMINFO
        {
            public cDTB_ELEM element;    // Element status
            public uint displayIndex;    // Element display index

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string header;        // Header column string
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string status;        // Status column string
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string statusDesc;    // Status description string
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string statusDetl;    // Status details string

        }

        #endregion

        #region DCS_MOVEINF

        /// <summary>
        /// 8 bytes per entry, which is the stride used when copying the moveInf array.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Explicit, Pack=1)]
        public class cDTB_MOVEINF
        {
            [FieldOffset(0)]public uint source;
            [FieldOffset(4)]public uint dest;
        }

        #endregion

        #region DCS_OPHDR
        
        /// <summary>
        /// Native layout offsets used by the conversion methods: elements 4, destElements 2668,
        /// destCount 5332, elementOpStatus 5336, elementErrorCode 8000, elementOtherInfo 10664,
        /// elementActionCode 13328, moveInf 15992 (666 * 8 = 5328 bytes), pParams 21320, and
        /// workSpace 21448. The six trailing uints end at 21600 bytes.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Sequential,Pack=1)]
        public class cDTB_DCSOPHDR
        {
            // Note that all elements must be aligned on 32-bit boundaries.
            // Do not add elements that violate this requirement.
            public uint         elementCount;              // Number of valid elements in a list.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = cMAX_TOTAL_ELEMENTS)]
            public uint[]       elements;                  // Element ids of the elements that participate in the operation.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = cMAX_TOTAL_ELEMENTS)]
            public uint[]       destElements;              // When moving multiple source elements, this states the set
                                                           // that they go into.
            public uint         destCount;                 // When non-zero, this defines the number of entries in the 
                                                           // destination array.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = cMAX_TOTAL_ELEMENTS)]
            public uint[]       elementOpStatus;           // operational status of the elements.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = cMAX_TOTAL_ELEMENTS)]
            public uint[]       elementErrorCode;          // Last error on a device.  Used when a load fails to aid in diagnostics.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = cMAX_TOTAL_ELEMENTS)]
            public uint[]       elementOtherInfo;          // Used to provide extra info for the client to decode other than what is
                                                           // provided in the element status
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = cMAX_TOTAL_ELEMENTS)]
            public uint[]       elementActionCode;         // This is to provide the client apps ability to
                                                           // store the action that they want to take on an element.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = cMAX_TOTAL_ELEMENTS)]
            public cDTB_MOVEINF[] moveInf; 
                                                           // Array of source elements and destination elements.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public csVariant[]  pParams;                    // Parameter entries
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public csVariant[]  workSpace;                  // Private work area values.
            public uint         devElementId;              // The element Id of the loader drive
            public uint         moves;                     // This specifies the number of moves to make.
            public uint         options;                   // The operation options.       
            public uint         maxStrLen;                 // Max strLen indicates the number of characters in a string
                                                           // (including the zero null string terminator) that its
                                                           // associated buffer can accommodate.
            public uint         opType;                    // Specifically which operation to perform.
            /// <summary>
            /// Derived types place their own fields after this, so in those types the first extra
            /// field starts at byte 21600.
            /// </summary>
            public uint         opSize;                    // total bytes allocated for the operation.
        }

        #endregion

        #region DCS_INSERT

        [StructLayoutAttribute(LayoutKind.Sequential, Pack=1)]
        public class cDTB_DCSINS
        {
            public cDTB_DCSOPHDR  header;                   // Must be the first element in the struct.
        }

        #endregion

        #region DCS_REMOVE

        [StructLayoutAttribute(LayoutKind.Sequential,Pack=1)]
        public class cDTB_DCSRMV
        {
            public cDTB_DCSOPHDR  header;                   // Must be the first element in the struct.
        }

        #endregion

        #region DCS_ELEMSORT

        [StructLayoutAttribute(LayoutKind.Sequential, Pack=1)]
        public class cDTB_ELEMSORT
        {
           public uint                  srcElementId;                  // Source element to sort to the destination element.
           public uint                  dstElementId;                  // Destination element to load with the source, or zero.
           public uint                  mediaPresent;                  // When != 0 the media field contains valid media data.
           public uint                  volumeTagPresent;              // When !=0, indicates the volumeTag member is present.
           [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
           public string volumeTag;
        }

        #endregion

        #region DCS_SORT

        [StructLayoutAttribute(LayoutKind.Sequential,Pack=1)]
        public class cDTB_DCSSRT
        {
            public cDTB_DCSOPHDR  header;          // Must be the first element in the struct.
            /// <summary>
            /// A single inline entry, not a pointer, placed directly after the header.
            /// </summary>
            public cDTB_ELEMSORT  pSort;
            public uint           mode;
        }

        #endregion

        #region DCS_MOVE

        [StructLayoutAttribute(LayoutKind.Sequential,Pack=1)]
        public class cDTB_DCSMOV
        {
            public cDTB_DCSOPHDR  header;           // Must be the first element in the struct.
        }

        #endregion

        #region DCS_TEST

        [StructLayoutAttribute(LayoutKind.Sequential,Pack=1)]
        public class cDTB_DCSTST
        {
            public cDTB_DCSOPHDR  header;           // Must be the first element in the struct.
            public uint           totalNumberOfDevices;
        }


        #endregion

        #region DCS_MOUNT
        
        [StructLayoutAttribute(LayoutKind.Sequential,Pack=1)]
        public class cDTB_DCSMNT
        {
           public cDTB_DCSOPHDR  header;           // Must be the first element in the struct.
           public uint           mediaObjectId;
        }

        #endregion

        #region DCS_UPDATEOPSTATUS

        /// <summary>
        /// Reached through CallCSDcsUpdateOpStatus, which reads m_updateOpStatusDelegate.
        /// </summary>
        public delegate uint UpdateOpStatusDelegate(uint opStatus,
                                                    cDTB_DCSOPHDR pcsHdr);
        #endregion

        #region DCS_OPCALLBACK

        /// <summary>
        /// Reached through CallCSDtbEnumLdrElements, which reads m_enumLdrElementsDelegate.
        /// </summary>
        public delegate uint EnumLdrElementsDelegate(uint elementId,
                                                     cDTB_ELEMINFO pElemInfo,
                                                     cDTB_DCSOPHDR pHdr,
                                                     uint nIndex);
        #endregion

        #endregion

        #region Methods

        #region Global variable methods

        /// <summary>
        /// Always returns 0. The value is a static shared by the whole process.
        /// </summary>
        public static uint SetMediaObjectId(uint mediaObjectId)
        {
            m_mediaObjectId = mediaObjectId;
            return 0;
        }

        public static uint GetMediaObjectId()
        {
            return m_mediaObjectId;
        }

        public static uint SetLastTimeStamp(uint lastTimeStamp)
        {
            m_lastTimeStamp = lastTimeStamp;
            return 0;
        }

        public static uint GetLastTimeStamp()
        {
            return m_lastTimeStamp;
        }

        #endregion

        #region cDTB_DCSOPHDR

        /// <summary>
        /// Copies a native header into a managed one in place. pCSHdr must already hold the arrays
        /// and objects from LclInitializeCSDcsOpHdr. Any exception, such as a null array, is
        /// written to the console and returns 1; success returns 0.
        /// </summary>
        unsafe public static uint LclConvertCDcsOpHdr(_tagDCSOPHDR* pHdr,
                                                      DtbLoader.cDTB_DCSOPHDR pCSHdr)
        {
           Console.WriteLine("Begin conversion of OpHdr to cs");
           try
           {
              // Offset 4 skips elementCount. Each array that follows is 666 * 4 = 2664 bytes.
              IntPtr ptr = new IntPtr((byte*)pHdr + 4);
              // Marshal.Copy has no uint[] overload. The CLR lets a uint[] be reinterpreted as
              // int[] through object, so the bits are copied unchanged.
              Marshal.Copy(ptr, (int[])(object)pCSHdr.elements, 0, cMAX_TOTAL_ELEMENTS);

              ptr = new IntPtr((byte*)pHdr + 2668);
              Marshal.Copy(ptr, (int[])(object)pCSHdr.destElements, 0, cMAX_TOTAL_ELEMENTS);

              // This is 5336 and not 5332, because destCount sits between the two arrays.
              ptr = new IntPtr((byte*)pHdr + 5336);
              Marshal.Copy(ptr, (int[])(object)pCSHdr.elementOpStatus, 0, cMAX_TOTAL_ELEMENTS);

              ptr = new IntPtr((byte*)pHdr + 8000);
              Marshal.Copy(ptr, (int[])(object)pCSHdr.elementErrorCode, 0, cMAX_TOTAL_ELEMENTS);

              ptr = new IntPtr((byte*)pHdr + 10664);
              Marshal.Copy(ptr, (int[])(object)pCSHdr.elementOtherInfo, 0, cMAX_TOTAL_ELEMENTS);

              ptr = new IntPtr((byte*)pHdr + 13328);
              Marshal.Copy(ptr, (int[])(object)pCSHdr.elementActionCode, 0, cMAX_TOTAL_ELEMENTS);

              // This has to be done slightly different because it's a structure
              // so we'll just copy the structures back over and let it go
              // at that.
              byte* pTmp = (byte*)pHdr + 15992;
              // Copies into the existing moveInf objects rather than replacing them, so a null
              // entry throws and the method returns 1.
              for (int i = 0; i < cMAX_TOTAL_ELEMENTS; i++, pTmp += 8)
              {
                 ptr = new IntPtr(pTmp);
                 Marshal.PtrToStructure(ptr, pCSHdr.moveInf[i]);
              }

              // Make CS versions of the parameters and workspace work
              pTmp = (byte*)pHdr + 21448;
              // Steps 16 bytes per variant. The step reuses cMAX_LOADER_DEVICES only because that
              // value equals the csVariant size.
              for (int i = 0; i < 8; i++, pTmp += cMAX_LOADER_DEVICES)
              {
                 ptr = new IntPtr(pTmp - 128);
                 Marshal.PtrToStructure(ptr, pCSHdr.pParams[i]);

                 ptr = new IntPtr(pTmp);
                 Marshal.PtrToStructure(ptr, pCSHdr.workSpace[i]);
              }

              // Plug the values back in
              pCSHdr.elementCount = (uint) pHdr->elementCount;
              pCSHdr.destCount    = (uint) pHdr->destCount;
              pCSHdr.devElementId = (uint) pHdr->devElementId;
              pCSHdr.moves        = (uint) pHdr->moves;
              pCSHdr.options      = (uint) pHdr->options;
              pCSHdr.maxStrLen    = (uint) pHdr->maxStrLen;
              pCSHdr.opType       = (uint) pHdr->opType;
              pCSHdr.opSize       = (uint) pHdr->opSize;

           }
           catch(Exception ex)
           {
              Console.WriteLine("LclConvertCDcsOpHdr - "  +ex.ToString());
              Console.WriteLine("LclConvertCDcsOpHdr - "  +ex.StackTrace);
              return (uint)1;
           }

           Console.WriteLine("End convert of OpHdr to cs");
           return 0;
        }

        /// <summary>
        /// The reverse of LclConvertCDcsOpHdr, using the same offsets. This method has no
        /// try/catch, so a null array or object throws to the caller. pHdr must point to at least
        /// 21600 writable bytes.
        /// </summary>
        unsafe public static uint LclConvertCSDcsOpHdr(DtbLoader.cDTB_DCSOPHDR pCSHdr,
                                                       _tagDCSOPHDR* pHdr)
        {
           Console.WriteLine("Begin convert of cs op hdr to op hdr");
              IntPtr ptr = new IntPtr((byte*)pHdr + 4);
              Marshal.Copy((int[])(object)pCSHdr.elements, 0, ptr, cMAX_TOTAL_ELEMENTS);

              ptr = new IntPtr((byte*)pHdr + 2668);
              Marshal.Copy((int[])(object)pCSHdr.destElements, 0, ptr, cMAX_TOTAL_ELEMENTS);

              ptr = new IntPtr((byte*)pHdr + 5336);
              Marshal.Copy((int[])(object)pCSHdr.elementOpStatus, 0, ptr, cMAX_TOTAL_ELEMENTS);

              ptr = new IntPtr((byte*)pHdr + 8000);
              Marshal.Copy((int[])(object)pCSHdr.elementErrorCode, 0, ptr, cMAX_TOTAL_ELEMENTS);

              ptr = new IntPtr((byte*)pHdr + 10664);
              Marshal.Copy((int[])(object)pCSHdr.elementOtherInfo, 0, ptr, cMAX_TOTAL_ELEMENTS);

              ptr = new IntPtr((byte*)pHdr + 13328);
              Marshal.Copy((int[])(object)pCSHdr.elementActionCode, 0, ptr, cMAX_TOTAL_ELEMENTS);

              // This has to be done slightly different because it's a structure
              // so we'll just copy the structures back over and let it go
              // at that.
              byte* pTmp = (byte*)pHdr + 15992;
              for (int i = 0; i < cMAX_TOTAL_ELEMENTS; i++, pTmp += 8)
              {
                 ptr = new IntPtr(pTmp);
                 // fDeleteOld is true, but these classes hold only uint fields, so nothing is
                 // released before the overwrite.
                 Marshal.StructureToPtr(pCSHdr.moveInf[i], ptr, true);
              }

              // Make CS versions of the parameters and workspace work
              pTmp = (byte*)pHdr + 21448;
              for (int i = 0; i < 8; i++, pTmp += cMAX_LOADER_DEVICES)
              {
                 ptr = new IntPtr(pTmp - 128);
                 Marshal.StructureToPtr(pCSHdr.pParams[i], ptr, true);

                 ptr = new IntPtr(pTmp);
                 Marshal.StructureToPtr(pCSHdr.workSpace[i], ptr, true);
              }

              // Plug the values back in
              pHdr->elementCount = (uint) pCSHdr.elementCount;
              pHdr->destCount    = (uint) pCSHdr.destCount;
              pHdr->devElementId = (uint) pCSHdr.devElementId;
              pHdr->moves        = (uint) pCSHdr.moves;
              pHdr->options      = (uint) pCSHdr.options;
              pHdr->maxStrLen    = (uint) pCSHdr.maxStrLen;
              pHdr->opType       = (uint) pCSHdr.opType;
              pHdr->opSize       = (uint) pCSHdr.opSize;
           Console.WriteLine("End convert of cs op hdr to op hdr");
           return (uint)0;
        }

        // This method initializes the arrays for a DCS OpHdr struct.
        public static uint LclInitializeCSDcsOpHdr(DtbLoader.cDTB_DCSOPHDR pHdr)
        {
           pHdr.elements = new uint[cMAX_TOTAL_ELEMENTS];
           pHdr.elements.Initialize();
           
           pHdr.destElements = new uint[cMAX_TOTAL_ELEMENTS];
           pHdr.destElements.Initialize();

           pHdr.elementOpStatus = new uint[cMAX_TOTAL_ELEMENTS];
           pHdr.elementOpStatus.Initialize();

           pHdr.elementErrorCode = new uint[cMAX_TOTAL_ELEMENTS];
           pHdr.elementErrorCode.Initialize();

           pHdr.elementOtherInfo = new uint[cMAX_TOTAL_ELEMENTS];
           pHdr.elementOtherInfo.Initialize();

           pHdr.elementActionCode = new uint[cMAX_TOTAL_ELEMENTS];
           pHdr.elementActionCode.Initialize();

           // Elements are classes, so each slot needs its own instance. Without one,
           // PtrToStructure and StructureToPtr receive null.
           pHdr.moveInf = new cDTB_MOVEINF[cMAX_TOTAL_ELEMENTS];
           for (int i = 0; i < cMAX_TOTAL_ELEMENTS; i++)
              pHdr.moveInf[i] = new cDTB_MOVEINF();

           // Make CS versions of the parameters and workspace work

           pHdr.pParams   = new csVariant[8];
           pHdr.workSpace = new csVariant[8];

           for (int i = 0; i < 8; i++)
           {
              pHdr.pParams[i]   = new csVariant();
              pHdr.workSpace[i] = new csVariant();
           }

           return 0;
        }

        #endregion

        #region Call backs

        /// <summary>
        /// Forwards to the static delegate, which throws NullReferenceException if it has not been
        /// assigned.
        /// </summary>
        public static uint CallCSDtbEnumLdrElements(uint elementId,
                                                    cDTB_ELEMINFO pElemInfo,
                                                    cDTB_DCSOPHDR pHdr,
                                                    uint nIndex)
        {
           return m_enumLdrElementsDelegate(elementId,
                                            pElemInfo,
                                            pHdr,
                                            nIndex);
        }

        /// <summary>
        /// The uint result is cast to int unchecked, so values above int.MaxValue come back
        /// negative.
        /// </summary>
        public static int CallCSDcsUpdateOpStatus(uint opStatus,
                                                  cDTB_DCSOPHDR pcsHdr)
        {
           return (int)m_updateOpStatusDelegate(opStatus,
                                                pcsHdr);
        }

        #endregion

        /// <summary>
        /// These delegates are static, so only one handler of each kind is active per process.
        /// </summary>
        public static cDTB_ELEMINFO m_pElemInfo;
        public static UpdateOpStatusDelegate m_updateOpStatusDelegate;
        public static EnumLdrElementsDelegate m_enumLdrElementsDelegate;

        #endregion
    }
}
