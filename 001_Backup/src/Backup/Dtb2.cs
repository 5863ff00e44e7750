/*
 * Declares managed copies of native database and loader records, enums for element options, loader
 * states and work types, and P/Invoke entry points into twwinsup.dll. Layout attributes fix each
 * record's byte size. That lets each short DtbGetProperty or DtbPutProperty wrapper add a matching
 * property ID and byte count, so callers pass only a handle, an object ID and an instance. The Dcs
 * imports and the other Dtb imports are called directly. Four static delegate slots, each with a
 * CallCS forwarder, pass report, job status, restore and instance callbacks to whatever handler
 * the program assigns. A slot must be set before its forwarder runs, or the call throws
 * NullReferenceException.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using static Backup.Dtb;

namespace Backup
{
    public partial class Dtb2OBJINS
    {
        [StructLayout(LayoutKind.Explicit, Pack = 1)]
        public partial class cDTB_OBJINS
        {
            /// <summary>
            /// Explicit offsets put each field at a fixed byte position with no padding: four uints
            /// fill bytes 0 to 15, four single bytes fill 16 to 19, and five uints fill 20 to 39,
            /// so the record is 40 bytes. Reordering a field or changing its type shifts what is
            /// read from native memory.
            /// </summary>
            [FieldOffset(0)]
            public uint objectId;
            [FieldOffset(4)]
            public uint nextInstanceId;
            [FieldOffset(8)]
            public uint prevInstanceId;
            [FieldOffset(12)]
            public uint mediaObjectId;

            [FieldOffset(16)]
            public byte mediaStreamId;

            [FieldOffset(17)]
            public byte flags;

            [FieldOffset(18)]
            public byte streamFormat;

            [FieldOffset(19)]
            public byte comenc;

            /// <summary>
            /// mediaLocationLo and mediaLocationHi sit at consecutive offsets 20 and 24, and this
            /// type does not combine them itself.
            /// </summary>
            [FieldOffset(20)]
            public uint mediaLocationLo;
            [FieldOffset(24)]
            public uint mediaLocationHi;
            [FieldOffset(28)]
            public uint dataSize;
            [FieldOffset(32)]
            public uint backupTime;
            [FieldOffset(36)]
            public uint modifyTime;
        }
    }
    public unsafe partial class Dtb2
    {
        /// <summary>
        /// CallCSDtbEnumReports forwards to the m_reportDelegate slot below. DtbCallBacks keeps a
        /// separate slot with this same signature, so assigning one does not set the other.
        /// </summary>
        public delegate uint ReportDelegate(uint r, string description, string explanation, uint other);

        public static ReportDelegate m_reportDelegate;

        public delegate uint JobStatusDelegate(uint focusType, uint focusObject, string col1, string col2);

        /// <summary>
        /// Static and shared by the whole process: assigning a handler replaces the previous one,
        /// and CallCSDtbEnumJobStatusObjects throws while this is null.
        /// </summary>
        public static JobStatusDelegate m_jobStatusDelegate;

        public delegate uint RestoreDatabaseDelegate(string status, string strTimeStamp);

        public static RestoreDatabaseDelegate m_restoreDatabaseDelegate;

        /// <summary>
        /// Receives an instance record in the 40-byte cDTB_OBJINS layout together with a
        /// cDTB_OBJECT, a type brought in from Dtb.
        /// </summary>
        public delegate uint EnumInstancesDelegate(uint instanceId, Dtb2OBJINS.cDTB_OBJINS pInstance, cDTB_OBJECT pMediaObject,
                              uint otherInfo);

        public static EnumInstancesDelegate m_enumInstancesDelegate;

        /// <summary>
        /// Two uints at offsets 0 and 4 make an 8-byte record, which is the size both storage
        /// property wrappers pass.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Pack = 1)]
        public class cDTB_PRPSTORAGE
        {
            [FieldOffset(0)]
            public uint forkOnBackup;
            [FieldOffset(4)]
            public uint auditEnable;
        }

        /// <summary>
        /// Three fixed 200-character string fields sit back to back. With the default ANSI
        /// character set each field takes 200 bytes, which gives the 600 the command property
        /// wrappers pass. A longer string does not enlarge the record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class cDTB_PRPCOMMAND
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=200)]
            public string preCommand;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
            public string postCommand;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
            public string failCommand;
        }

        /// <summary>
        /// Bit flags: 0x1 to 0x20 are element states and 0x40 to 0x200 are element types, and the
        /// composite members OR them together. For example cEEOPT_ALL_PRESENT 0x3E9 is the four
        /// type bits 0x3C0 plus VALID 0x20, INVALID 0x8 and UNKNOWN 0x1. cEEOPT_ALL 0x3FB is every
        /// named bit except RESERVED 0x4.
        /// </summary>
        public enum cDTB_ELEMENTOPT
        {
            cEEOPT_VIEW_CHANGE_STATUS   = 0x3BF,
            cEEOPT_VIEW_OP_STATUS       = 0x3FB,
            /// <summary>
            /// 0x7FB sets bit 0x400, which no member of this enum names. The _RESERVED form 0x7FF
            /// also sets RESERVED 0x4.
            /// </summary>
            cEEOPT_VIEW_LOADER_STATUS   = 0x7FB,
            cEEOPT_VIEW_LOADER_STATUS_RESERVED = 0x7FF,
            cEEOPT_VIEW_SORT            = 0x3B9,
            cEEOPT_VIEW_MOVE_DEST       = 0x390,
            cEEOPT_VIEW_MOVE_SOURCE     = 0x3AB,
            cEEOPT_VIEW_REMOVE          = 0x12B,
            cEEOPT_VIEW_INSERT          = 0x2AB,
            /// <summary>
            /// Many members share 0x3E9 and several share 0x3FB, so they compare equal.
            /// Enum.ToString cannot tell them apart, and a switch cannot list two of them as
            /// separate cases.
            /// </summary>
            cEEOPT_VIEW_RESTORE_DATABASE  = 0x3E9,
            cEEOPT_VIEW_REWIND          = 0x3E9,
            cEEOPT_VIEW_CLEAN           = 0x3C2,
            cEEOPT_VIEW_RETENSION       = 0x3E9,
            cEEOPT_VIEW_IMPORT          = 0x3E9,
            cEEOPT_VIEW_LOADER_TEST     = 0x3FB,
            cEEOPT_VIEW_SECURE_ERASE    = 0x3E9,
            cEEOPT_VIEW_QUICK_ERASE     = 0x3E9,
            cEEOPT_VIEW_FORMAT          = 0x3E9,
            cEEOPT_VIEW_IDENTIFY        = 0x3FB,

            cEEOPT_ALL_EMPTY            = 0x3D0,
            cEEOPT_ALL_INVALID          = 0x3CB,
            cEEOPT_ALL_VALID            = 0x3E3,
            cEEOPT_ALL_PRESENT          = 0x3E9,
            cEEOPT_ALL                  = 0x3FB,
            /// <summary>
            /// 0x39 is VALID, EMPTY, INVALID and UNKNOWN, leaving out CLEANING 0x2 and RESERVED
            /// 0x4.
            /// </summary>
            cEEOPT_ALL_STATUS           = 0x39,
            cEEOPT_ALL_TYPES            = 0x3C0,

            cEEOPT_STORAGE_IEPORT       = 0x200,
            cEEOPT_STORAGE              = 0x100,
            cEEOPT_IEPORT               = 0x080,
            cEEOPT_DEVICE               = 0x040,

            cEEOPT_VALID                = 0x20,
            cEEOPT_EMPTY                = 0x10,
            cEEOPT_INVALID              = 0x8,
            cEEOPT_RESERVED             = 0x4,
            cEEOPT_CLEANING             = 0x2,
            cEEOPT_UNKNOWN              = 0x1,
        }

        /// <summary>
        /// These codes use different bits from the type flags in cDTB_ELEMENTOPT (storage is 0x10
        /// here and 0x100 there), so a value cast from one enum to the other changes meaning.
        /// cET_STORAGE_IEPORT 0x30 is STORAGE 0x10 plus IEPORT 0x20.
        /// </summary>
        public enum cDTB_ELEMENTTYPE
        {
            cET_STORAGE_IEPORT = 0x030,
            cET_DEVICE         = 0x040,
            cET_IEPORT         = 0x020,
            cET_STORAGE        = 0x010,
        }

        /// <summary>
        /// Repeats the view members of cDTB_ELEMENTOPT with equal values, without CHANGE_STATUS and
        /// LOADER_STATUS_RESERVED.
        /// </summary>
        public enum cDTB_ELEMENTVIEW
        {
            cEEOPT_VIEW_OP_STATUS = 0x3FB,
            cEEOPT_VIEW_LOADER_STATUS = 0x7FB,
            cEEOPT_VIEW_SORT = 0x3B9,
            cEEOPT_VIEW_MOVE_DEST = 0x390,
            cEEOPT_VIEW_MOVE_SOURCE = 0x3AB,
            cEEOPT_VIEW_REMOVE = 0x12B,
            cEEOPT_VIEW_INSERT = 0x2AB,
            cEEOPT_VIEW_RESTORE_DATABASE = 0x3E9,
            cEEOPT_VIEW_REWIND = 0x3E9,
            cEEOPT_VIEW_CLEAN = 0x3C2,
            cEEOPT_VIEW_RETENSION = 0x3E9,
            cEEOPT_VIEW_IMPORT = 0x3E9,
            cEEOPT_VIEW_LOADER_TEST = 0x3FB,
            cEEOPT_VIEW_SECURE_ERASE = 0x3E9,
            cEEOPT_VIEW_QUICK_ERASE = 0x3E9,
            cEEOPT_VIEW_FORMAT = 0x3E9,
            cEEOPT_VIEW_IDENTIFY = 0x3FB,
        }

        /// <summary>
        /// Each _PROBABLY member is its base state plus 16, for example cES_VALID 133 + 16 = 149
        /// and cES_EMPTY 4 + 16 = 20. The EMPTY, CLEANING and UNKNOWN _RESERVE_OVERRIDE members are
        /// their base plus 32, for example 4 + 32 = 36.
        /// </summary>
        public enum cDTB_LOADERSTATUS
        {
            cES_EMPTY_RESERVE_OVERRIDE = 36,
            cES_INVALID_RESERVE_OVERRIDE = 35,
            cES_CLEANING_RESERVE_OVERRIDE = 33,
            cES_UNKNOWN_RESERVE_OVERRIDE = 32,
            cES_RESERVED = 2,
            cES_VALID_PROBABLY = 149,
            cES_VALID = 133,
            cES_EMPTY_PROBABLY = 20,
            cES_EMPTY = 4,
            cES_INVALID_PROBABLY = 83,
            cES_INVALID = 67,
            cES_CLEANING_PROBABLY = 17,
            cES_CLEANING = 1,
            cES_UNKNOWN_PROBABLY = 16,
            cES_UNKNOWN = 0,
            // Loader states the web application names; new values above the element states.
            ONLINE = 256,
            /// <summary>
            /// Values from 256 up do not fit in a byte, so they cannot be held in the byte entries
            /// of cDTB_PRP_LOADER_STATUS.status.
            /// </summary>
            EJECTED = 257,
            MEDIA_RETURNED_UNKNOWN = 258,
            MEDIA_CONTAINED = 259,
            EJECTED_TO_CONTAINED = 260,
            ERROR = 261,
            EXPORT32 = 262,
            LOADING = 263,
        }

        public enum cDTB_WORKTYPE
        {
            WT_REBUILD = 8,
            WT_RESTORE_DATABASE = 7,
            WT_IDENTIFY = 6,
            WT_ERASE_SHORT = 5,
            WT_ERASE_LONG = 4,
            WT_RETENSION = 3,
            WT_REWIND = 2,
            WT_IMPORT = 1,
            WT_FORMAT = 0,
        }


        /// <summary>
        /// Three arrays of 666 entries are packed with no gaps. The 666 uints take 2664 bytes,
        /// followed by 666 status bytes at offset 2664 and 666 type bytes at offset 3330, which
        /// makes 3996 bytes, the size the loader status wrapper passes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class cDTB_PRP_LOADER_STATUS
        {
            [MarshalAs(UnmanagedType.ByValArray,SizeConst=666)]
            public uint[] cValue; 
            [MarshalAs(UnmanagedType.ByValArray,SizeConst=666)]
            public byte[] status; 
            [MarshalAs(UnmanagedType.ByValArray,SizeConst=666)]
            public byte[] type;
        }

        /// <summary>
        /// Same fields and 76-byte layout as cDTB_PRPLOADER_GEOMETRY: three uint counts take 12
        /// bytes and sixteen uint object IDs take 64. The DtbGetProperty overloads here accept the
        /// other type.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class cDTB_PRP_LOADER_GEOMETRY
        {
            public uint numberDeviceElements;
            public uint numberStorageElements;
            public uint numberImpExpElements;
            [MarshalAs(UnmanagedType.ByValArray,SizeConst=16)]
            public uint[] deviceObjectId; 
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class cDTB_PRPLOADER_GEOMETRY
        {
            public uint numberDeviceElements;
            public uint numberStorageElements;
            public uint numberImpExpElements;
            [MarshalAs(UnmanagedType.ByValArray,SizeConst=16)]
            public uint[] deviceObjectId; 
        }

        /// <summary>
        /// Each extern overload binds the same DtbGetProperty export with a different record type.
        /// The caller must pass an allocated instance for the native side to fill, and size must
        /// equal the marshalled size of that type.
        /// </summary>
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetProperty(uint hContext,
               uint objectId,
               uint propertyId,
               uint size,
               [Out]
               [MarshalAs(UnmanagedType.LPStruct)]
               cDTB_PRPLOADER_GEOMETRY property);

        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetProperty(UInt32 hContext,
                                                  uint objectId,
                                                  uint propertyId,
                                                  uint size,
                                                  [Out]
                                                  [MarshalAs(UnmanagedType.LPStruct)]
                                                  cDTB_PRP_LOADER_STATUS property);

        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetProperty(uint hContext,
               uint objectId,
               uint propertyId,
               uint size,
               [Out]
               [MarshalAs(UnmanagedType.LPStruct)]
               cDTB_PRPCOMMAND property);

        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetProperty(uint hContext,
               uint objectId,
               uint propertyId,
               uint size,
               [Out]
               [MarshalAs(UnmanagedType.LPStruct)]
               cDTB_PRPSTORAGE property);

        /// <summary>
        /// Adds the property ID and the 76-byte size of cDTB_PRPLOADER_GEOMETRY, so a
        /// three-argument call resolves to this wrapper and then to the extern overload. The 76
        /// must change if the layout does.
        /// </summary>
        public static uint DtbGetProperty(uint hContext,
                                      uint objectId,

                                      cDTB_PRPLOADER_GEOMETRY property)
        {
            return DtbGetProperty(hContext, objectId, 
                                  285212721u, 
                                  76u,
                                  property);
        }

        public static uint DtbGetProperty(uint hContext,
                                            uint objectId,

                                            cDTB_PRP_LOADER_STATUS property)
        {
                // 3996 is the byte size of cDTB_PRP_LOADER_STATUS, worked out at its declaration.
                return DtbGetProperty(hContext, objectId, 285212726u,
                                      3996u,
                                      property);
        }
        public static uint DtbGetProperty(uint hContext,
                                            uint objectId,
                                            cDTB_PRPCOMMAND property)
        {

            // 600 covers the three 200-byte command strings. The DtbPutProperty wrapper passes the
            // same ID and size, so a get and a put address the same property.
            return DtbGetProperty(hContext,objectId, 16777249u,
                                  600u,
                                  property);
        }

        public static uint DtbGetProperty(uint hContext,
                                            uint objectId,
                                            cDTB_PRPSTORAGE property)
        {
            // 8 bytes cover the two uints of cDTB_PRPSTORAGE, and the matching put wrapper uses
            // the same ID and size.
            return DtbGetProperty(hContext, objectId, 1090519059u,
                                  8u,
                                  property);
        }

        /// <summary>
        /// Takes a raw pointer to _tagPRP_LOADER_STATUS, a type from Dtb, so callers need an unsafe
        /// context and a fixed address. No wrapper fills in this overload's property ID and size,
        /// so callers supply them.
        /// </summary>
        [DllImport("twwinsup.dll")]
        public static extern unsafe uint DtbPutProperty(
            uint hContext,
            uint objectId,
            uint propertyId,
            uint size,
            _tagPRP_LOADER_STATUS* property);

        /// <summary>
        /// [In] copies the managed instance to native memory only; changes made by the native side
        /// are not copied back.
        /// </summary>
        [DllImport("twwinsup.dll")]
        public static extern uint DtbPutProperty(
            uint hContext,
            uint objectId,
            uint propertyId,
            uint size,
             [In] [MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPCOMMAND property);
        
        public static uint DtbPutProperty(uint hContext,
                                          uint objectId,
                                          cDTB_PRPCOMMAND property)
        {
            return DtbPutProperty(hContext, objectId,
                                  16777249u,
                                  600u,
                                  property);
        }

        [DllImport("twwinsup.dll")]
        public static extern uint DtbPutProperty(
            uint hContext,
            uint objectId,
            uint propertyId,
            uint size,
             [In] [MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPSTORAGE property);

        public static uint DtbPutProperty(uint hContext,
                                          uint objectId,
                                          cDTB_PRPSTORAGE property)
        {
            return DtbPutProperty(hContext, objectId, 1090519059u,
                                  8u,
                                  property);
        }

        /// <summary>
        /// The device control imports take a device handle and hand their uint result straight back
        /// to the caller.
        /// </summary>
        [DllImport("twwinsup.dll")]
        public static extern uint DcsTestAndReadyLoader(uint hDevice);

        [DllImport("twwinsup.dll")]
        public static extern uint DcsHasMagazineChanged(uint hDevice);

        /// <summary>
        /// pMediaObjectId and pIsLoaded are passed by ref, so the native side writes its results
        /// into the caller's variables. C# requires them to be assigned before the call.
        /// </summary>
        [DllImport("twwinsup.dll")]
        public static extern uint DcsIdentifyMediaInLoaderStorage(uint hDevice, uint slot,
                                                                 uint options, ref uint pMediaObjectId,
                                                                 ref uint pIsLoaded); 

        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetLoaderObjectId(uint hContext, uint objectId, ref uint loaderObjecId);

        [DllImport("twwinsup.dll")]
        public static extern uint DcsMoveFromStorageToDevice(uint hDevice, uint slot, uint options);

        [DllImport("twwinsup.dll")]
        public static extern uint DcsMoveFromDeviceToStorage(uint hDevice, uint slot, uint options);

        /// <summary>
        /// No buffer length is passed, so the StringBuilder's capacity must hold whatever name the
        /// native side writes.
        /// </summary>
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetDeviceName(uint hContext, uint deviceObjectId, StringBuilder deviceName);

        /// <summary>
        /// _tagJSTINF comes from Dtb and is passed as a raw pointer, which needs an unsafe context.
        /// </summary>
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetJobStatus(uint hStatus, uint focusType, uint focusObjectId,
                                                       _tagJSTINF* status);

        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetInstance(uint hContext, uint instanceId, Dtb2OBJINS.cDTB_OBJINS instance);

        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetStreamFormatName(uint streamFormat, StringBuilder streamFormatName);

        /// <summary>
        /// Both StringBuilders are written without a length argument, so each needs enough capacity
        /// beforehand.
        /// </summary>
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetCompEncrFormatName(uint comenc, StringBuilder compString, StringBuilder encString);

        public static uint CallCSDtbEnumReports(uint reportId, string description, string explanation, uint other)
        {
            // Passes the arguments through unchanged and returns the handler's result as the
            // callback's return value.
            return m_reportDelegate(reportId, description, explanation, other);
        }

        public static uint CallCSDtbEnumJobStatusObjects(uint focusType, uint focusObject, string col1, string col2)
        {
            // Same pass-through as the report forwarder, using the job status slot.
            return m_jobStatusDelegate(focusType, focusObject, col1, col2);
        }

        public static uint CallCSRestoreDatabase(String status,String strTimeStamp)
        {
            return m_restoreDatabaseDelegate(status, strTimeStamp);
        }

        public static uint CallCSDtbEnumInstances(uint instanceId, Dtb2OBJINS.cDTB_OBJINS pInstance, cDTB_OBJECT pMediaObject, 
                                                   uint otherInfo)
        {
            // The instance record and media object reach the handler as the same references this
            // method received.
            return m_enumInstancesDelegate(instanceId, pInstance, pMediaObject, otherInfo);
        }
    }
}
