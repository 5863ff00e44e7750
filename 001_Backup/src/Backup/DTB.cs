using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace Backup
{
    public partial class Dtb
    {
        public const uint cMAX_JOB_MEDIA = 16;
        public const uint cMAX_JOB_DEVICE = 16;
        public const uint cMAX_LOGS = 64;
        public const uint cMAX_ALERT_INFO = 252;
        public const uint cMAX_EXPAND_SIZE = 16384;
        public const uint cMAX_HIVES_PER_OBJECT = 250;
        public const uint cMAX_LDR_DEVICES = 16;
        public const uint cLF_EVAL = 0x00000001;
        public const uint cLF_NFR = 0x00000002;
        public const uint cLF_OEM = 0x00000004;
        public const uint cLF_UPGRADE = 0x00000008;
        public const uint cLF_BETA = 0x00000010;
        /// <summary>
        /// 0x15180 is 86400, the number of seconds in 24 hours.
        /// </summary>
        public const uint cTIME_ONE_DAY = 0x00015180;
        public const uint cOEM_TAPEWARE = 0;
        public const uint cOEM_NOVASTOR = 1;
        public const uint cOEM_ONSTREAM = 2;
        public const uint cOEM_SEAGATE = 3;
        public const uint cOEM_XEROX = 4;
        public const uint cOEM_DELL = 5;
        public const uint cOEM_HP = 6;
        /// <summary>
        /// These reserved IDs count down from just below 0xFFFFFFFF: HOME is 0xFFFFFFFE and
        /// DATABASE is 0xFFFFFFF9. They can never collide with small real IDs, and ROOT is 0.
        /// </summary>
        public const uint cOBJID_HOME = 4294967294;
        public const uint cOBJID_SECURITY = 4294967293;
        public const uint cOBJID_NETWORK = 4294967292;
        public const uint cOBJID_LOGGED_USER = 4294967291;
        public const uint cOBJID_LOGGED_HOME = 4294967290;
        public const uint cOBJID_DATABASE = 4294967289;
        public const uint cOBJID_ROOT = 0;
        public const uint cEF_READONLY = 0x00000001;
        public const uint cEF_HIDDEN = 0x00000002;
        public const uint cEF_SYSTEM = 0x00000004;
        public const uint cEF_CONTAINER = 0x00000008;
        public const uint cEF_NO_MOVE = 0x00000010;
        public const uint cEF_NO_RENAME = 0x00000020;
        public const uint cEF_NO_COPY = 0x00000040;
        public const uint cEF_CLUSTER_CONTAINER = 0x00000080;
        public const uint cEF_CLUSTER_RESOURCE = 0x00000100;
        public const uint cEF_VIRTUAL = 0x00020000;
        public const uint cEF_FORK = 0x00040000;
        public const uint cEF_DELETED = 0x00080000;
        public const uint cEF_COMMAND = 0x00100000;
        public const uint cEF_AUDIT = 0x00200000;
        public const uint cEF_OBJECT_SELECTED = 0x01000000;
        public const uint cEF_CHILDREN_SELECTED = 0x02000000;
        public const uint cEF_BKPARC_COMPLETED = 0x04000000;
        public const uint cEF_RSTVER_COMPLETED = 0x08000000;
        public const uint cEF_SELECT_MATCH = 0x10000000;
        public const uint cEF_VIEW_MATCH = 0x20000000;
        public const uint cEF_ACTIVE = 0x40000000;
        public const uint cEF_BUSY = 0x80000000;
        /// <summary>
        /// The three masks split the 32 flag bits into ranges. The user range is bits 0 to 15, the
        /// system range bits 16 to 23, and the disk range bits 24 to 31. Each cEF_ flag falls into
        /// one of these ranges.
        /// </summary>
        public const uint cEF_USER_MASK = 0x0000FFFF;
        public const uint cEF_SYS_MASK = 0x00FF0000;
        public const uint cEF_DISK_MASK = 0xFF000000;
        public const uint cIF_VERIFY_COMPLETED = 0x00000001;
        public const uint cIF_VERIFY_FAILED = 0x00000002;
        public const uint cIF_POSSIBLY_CORRUPT = 0x00000004;
        public const uint cIF_PROBABLY_CORRUPT = 0x00000008;
        public const uint cIC_TYPE_NONE = 0;
        public const uint cIC_TYPE_STANDARD_V1 = 1;
        public const uint cIC_TYPE_SYSTEM = 14;
        /// <summary>
        /// BOTH (15) is STANDARD (1) ORed with SYSTEM (14).
        /// </summary>
        public const uint cIC_TYPE_BOTH = 15;
        public const uint cIC_TYPE_STANDARD = 1;
        public const uint cIC_TYPE_DEFAULT = 14;
        public const uint cJF_LOG_TYPE_NONE = 0x00000000;
        public const uint cJF_LOG_TYPE_FAILED = 0x00000001;
        public const uint cJF_LOG_TYPE_COMPLETED = 0x00000002;
        public const uint cJF_LOG_TYPE_FULL = 0x00000004;
        /// <summary>
        /// This mask covers the three log bits, 1, 2 and 4, which may be combined.
        /// </summary>
        public const uint cJF_LOG_TYPE_MASK = 0x00000007;
        public const uint cJF_WRITE_MODE_APPEND = 0x00000000;
        public const uint cJF_WRITE_MODE_APP1ST = 0x00000008;
        public const uint cJF_WRITE_MODE_OVERWRITE = 0x00000010;
        /// <summary>
        /// The write mode is a two-bit field. APPEND is 0, APP1ST is 0x08 and OVERWRITE is 0x10.
        /// Since APPEND has no bit of its own, it can only be detected as (flags &amp; mask) == 0.
        /// </summary>
        public const uint cJF_WRITE_MODE_MASK = 0x00000018;
        public const uint cJF_VERIFY_MODE_NONE = 0x00000000;
        public const uint cJF_VERIFY_MODE_FULL = 0x00000020;
        public const uint cJF_VERIFY_MODE_QUICK = 0x00000040;
        /// <summary>
        /// The verify mode is a two-bit field, and NONE is 0, so it can only be seen through the
        /// mask.
        /// </summary>
        public const uint cJF_VERIFY_MODE_MASK = 0x00000060;
        public const uint cJF_AUTO_FORMAT_NONE = 0x00000000;
        public const uint cJF_AUTO_FORMAT_BLANK = 0x00000080;
        public const uint cJF_AUTO_FORMAT_ALL = 0x00000100;
        /// <summary>
        /// The auto-format field works the same way: NONE is 0, BLANK is 0x80 and ALL is 0x100.
        /// </summary>
        public const uint cJF_AUTO_FORMAT_MASK = 0x00000180;
        public const uint cJF_MEDIA_SKIP = 0x00000000;
        public const uint cJF_MEDIA_APPEND = 0x00000200;
        public const uint cJF_MEDIA_PROMPT = 0x00000400;
        /// <summary>
        /// SKIP is 0, so a job with neither APPEND nor PROMPT set skips media.
        /// </summary>
        public const uint cJF_MEDIA_MASK = 0x00000600;
        public const uint cJF_OVERWRITE_ALL = 0x00000000;
        public const uint cJF_OVERWRITE_NONE = 0x00000800;
        public const uint cJF_OVERWRITE_ALERT = 0x00001000;
        public const uint cJF_OVERWRITE_NEWER = 0x00002000;
        /// <summary>
        /// The overwrite field spans three bits, 0x800, 0x1000 and 0x2000. ALL is their absence.
        /// </summary>
        public const uint cJF_OVERWRITE_MASK = 0x00003800;
        public const uint cJF_ARCHIVE_NO_DELETE = 0x00000000;
        public const uint cJF_ARCHIVE_DELETE = 0x00004000;
        public const uint cJF_ARCHIVE_MASK = 0x00004000;
        public const uint cJF_MODE_FULL = 0x00000000;
        public const uint cJF_MODE_INCREMENTAL = 0x00008000;
        public const uint cJF_MODE_DIFFERENTIAL = 0x00010000;
        public const uint cJF_MODE_SNAPSHOT = 0x00020000;
        /// <summary>
        /// The mode field spans three bits, from 0x8000 to 0x20000. FULL is 0, meaning none of
        /// INCREMENTAL, DIFFERENTIAL or SNAPSHOT is set.
        /// </summary>
        public const uint cJF_MODE_MASK = 0x00038000;
        public const uint cJF_RESTORE_IN_USE = 0x00040000;
        public const uint cJF_RESTORE_NAME_MANGLE = 0x00080000;
        public const uint cJF_HW_COMPRESSION = 0x00100000;
        public const uint cJF_RESET_DIFFERENTIAL = 0x10000000;
        public const uint cJF_LAST_PASS = 0x40000000;
        public const uint cJF_TEMP = 0x80000000;
        public const uint cJF_AUTO_PRINT_LOG = 0x00200000;
        /// <summary>
        /// The default is every one of these bits ORed together: 0x1 | 0x20 | 0x100 | 0x400 | 0x800
        /// | 0x40000 | 0x80000 = 0x000C0D21. Write mode, archive and job mode are not set, so they
        /// take their zero members: append, no delete, and full.
        /// </summary>
        public const uint cJF_DEFAULT = ((((((cJF_LOG_TYPE_FAILED | cJF_VERIFY_MODE_FULL)
              | cJF_AUTO_FORMAT_ALL) | cJF_MEDIA_PROMPT) | cJF_OVERWRITE_NONE) | cJF_RESTORE_IN_USE) | cJF_RESTORE_NAME_MANGLE);
        public const uint cDT_HEADER = 0;
        public const uint cDT_SECTION = 1;
        public const uint cDT_BLANK = 2;
        public const uint cDT_NORMAL = 3;
        public const uint cFINDOPTION_NO_WILDCARDS = 0x00000001;
        public const uint cFINDOPTION_GLOBAL = 0x00000002;
        public const uint cGETOPTION_LOAD_ALL = 0x00000001;
        public const uint cGETOPTION_LOAD = 0x00000002;
        /// <summary>
        /// LOAD_ALL (1) and LOAD (2) are compared through this mask, which covers both bits.
        /// </summary>
        public const uint cGETOPTION_LOADMASK = 0x00000003;
        public const uint cGETOPTION_NOFILTER = 0x00000004;
        public const uint cGETOPTION_PARENT = 0x00010000;
        public const uint cGETOPTION_FIRST_CHILD = 0x00020000;
        /// <summary>
        /// The position values are small numbers in bits 16 to 19, not single bits. For example,
        /// 0x30000 has both the PARENT and FIRST_CHILD bits set. Test a position with (options
        /// &amp; cGETOPTION_POSITION_MASK) == value, never with a plain bit test.
        /// </summary>
        public const uint cGETOPTION_NEXT = 0x00030000;
        public const uint cGETOPTION_PREV = 0x00040000;
        /// <summary>
        /// Covers all four position codes, 0x10000 to 0x40000, in one nibble.
        /// </summary>
        public const uint cGETOPTION_POSITION_MASK = 0x000F0000;
        public const int cJSS_SUMMARY = 0;
        public const int cJSS_DEVICE = 1;
        public const int cJSS_MEDIA = 2;
        public const int cJSS_STREAM = 3;
        public const int cJSS_NEXT_DEVICE = 4;
        public const int cJSS_NEXT_MEDIA = 5;
        public const int cJSS_NEXT_STREAM = 6;
        public const int cJS_NOT_RUNNING = 0;
        public const int cJS_STARTING = 1;
        public const int cJS_LOGIN = 2;
        public const int cJS_OPEN = 3;
        public const int cJS_GET_JOB_INFO = 4;
        public const int cJS_BUILD_BACKUP_LIST = 5;
        public const int cJS_BUILD_ARCHIVE_LIST = 6;
        public const int cJS_BUILD_MEDIA_LIST = 7;
        public const int cJS_BUILD_DEVICE_LIST = 8;
        public const int cJS_BUILD_STREAM_LIST = 9;
        public const int cJS_BUILD_RESTORE_LIST = 10;
        public const int cJS_BUILD_VERIFY_LIST = 11;
        public const int cJS_BUILD_MEDIA_NAME = 12;
        public const int cJS_COLLECTING_GROUPS = 13;
        public const int cJS_SORTING_GROUPS = 14;
        public const int cJS_MERGING_GROUPS = 15;
        public const int cJS_CLEANING_DEVICE = 16;
        public const int cJS_MOUNTING_MEDIA = 17;
        public const int cJS_FORMATTING_MEDIA = 18;
        public const int cJS_OPENING_DEVICE = 19;
        public const int cJS_CLOSING_DEVICE = 20;
        public const int cJS_EOM_BACKUP_DELETE = 21;
        public const int cJS_SCANNING_DEVICES = 22;
        public const int cJS_SCANNING_STREAMS = 23;
        public const int cJS_RUNNING = 24;
        public const int cJS_WAITING_TERMINATION = 25;
        public const int cJS_WAITING_NEXT_PASS = 26;
        public const int cJS_CLOSING_ALL_DEVICES = 27;
        public const int cJS_BUILDING_LOG = 28;
        public const int cJS_DEVICE_BUSY = 29;
        public const int cJS_MOVE_STORAGE_TO_DEV = 30;
        public const int cJS_MOVE_DEV_TO_STORAGE = 31;
        public const int cJS_IDENTIFY_MEDIA = 32;
        public const int cJS_SEARCHING_MEDIA = 33;
        public const int cJS_PAUSED = 34;
        public const int cJS_COMPLETED = 35;
        public const int cJS_TERMINATED = 36;
        public const int cJS_KILL = 37;
        public const int cJS_DISASTER_RECOVERY = 38;
        public const int cJSP_NO_PASS = 0;
        public const int cJSP_BACKUP_PASS = 1;
        public const int cJSP_AUTOVERIFY_PASS = 2;
        public const int cJSP_VERIFY_PASS = 3;
        public const int cJSP_RESTORE_PASS = 4;
        public const uint cDTB_GETOPTION_NONE = 0;
        /// <summary>
        /// Alias of cGETOPTION_LOAD (2), kept here so both names can be used.
        /// </summary>
        public const uint cDTB_GETOPTION_LOAD = cGETOPTION_LOAD;
        public const uint cOF_OPERATION_BACKUP = 0x00000001;
        public const uint cOF_OPERATION_VERIFY = 0x00000002;
        /// <summary>
        /// RESTORE (3) is the BACKUP and VERIFY bits together. Compare (options &amp;
        /// cOF_OPERATION_MASK) for equality instead of testing single bits, or a restore also looks
        /// like a backup and a verify.
        /// </summary>
        public const uint cOF_OPERATION_RESTORE = 0x00000003;
        public const uint cOF_NO_HARDWARE_COMPRESSION = 0x00002000;
        public const uint cOF_NO_REPARSE_POINTS = 0x00000080;
        public const uint cOF_AUTO_RETENSION = 0x00004000;
        public const uint cOF_AUTO_EJECT = 0x00008000;
        public const uint cOF_PATH_PARAM = 0x00010000;
        public const uint cOF_LAST_PASS = 0x00020000;
        public const uint cOF_RESTORE_IN_USE = 0x00040000;
        public const uint cOF_RESTORE_NAME_MANGLE = 0x00080000;
        public const uint cOF_MODE_INCREMENTAL = 0x00100000;
        public const uint cOF_MODE_DIFFERENTIAL = 0x00200000;
        public const uint cOF_NO_NATIVE = 0x00400000;
        public const uint cOF_NO_PARENT_TRUSTEES = 0x00800000;
        public const uint cOF_NO_CHILD_TRUSTEES = 0x01000000;
        public const uint cOF_NO_VOLUME_RESTRICT = 0x02000000;
        public const uint cOF_NO_SPACE_RESTRICT = 0x04000000;
        public const uint cOF_NO_EA_INFO = 0x08000000;
        public const uint cOF_NO_MACINTOSH_INFO = 0x10000000;
        public const uint cOF_NO_NFS_INFO = 0x20000000;
        public const uint cOF_NO_OWNERS = 0x40000000;
        public const uint cOF_NO_ARCHIVE_RESET = 0x80000000;
        /// <summary>
        /// This mask covers only the low two bits, which is enough for the three operation codes 1,
        /// 2 and 3.
        /// </summary>
        public const uint cOF_OPERATION_MASK = 0x00000003;
        public const uint cMAX_CONTEXT_ITEMS = 128;
        public const uint cCM_DTB_COPY = 1;
        public const uint cCM_DTB_DELETE = 2;
        public const uint cCM_DTB_RENAME = 3;
        public const uint cCM_DTB_MOVE = 4;
        public const uint cCM_DTB_INSERT = 5;
        public const uint cCM_DTB_PROPERTIES = 6;
        public const uint cCM_DTB_STOP = 7;
        public const uint cCM_DTB_START = 8;
        public const uint cCM_DTB_RESET = 9;
        public const uint cCM_DTB_UNLOAD = 10;
        public const uint cCM_DTB_PASSWORD = 11;
        public const uint cCM_DTB_INSTANCE = 12;
        public const uint cCM_JOB_PAUSE = 13;
        public const uint cCM_JOB_RUN = 14;
        public const uint cCM_JOB_CONTINUE = 15;
        public const uint cCM_JOB_STATUS = 16;
        public const uint cCM_DEV_EJECT_MEDIA = 17;
        public const uint cCM_DEV_EJECT_MAG = 18;
        public const uint cCM_DEV_REWIND = 19;
        public const uint cCM_DEV_RETENSION = 20;
        public const uint cCM_DEV_ERASE_SHORT = 21;
        public const uint cCM_DEV_ERASE_LONG = 22;
        public const uint cCM_DEV_INLOADER = 23;
        public const uint cCM_DEV_IDENTIFY = 24;
        public const uint cCM_DEV_FORMAT = 25;
        public const uint cCM_DEV_IMPORT = 26;
        public const uint cCM_DEV_RSTDB = 27;
        public const uint cCM_DEV_CLEAN = 28;
        public const uint cCM_DEV_OBDR = 29;
        public const uint cCM_DEV_TRAVAN_PROF = 30;
        public const uint cCM_DEV_INSERT = 31;
        public const uint cCM_DEV_REMOVE = 32;
        public const uint cCM_DEV_MOVE = 33;
        public const uint cCM_DEV_REBUILD = 34;
        public const uint cCM_DEV_SORT = 35;
        public const uint cCM_DEV_CHANGE_STATUS = 36;
        public const uint cPF_READONLY = 0x00000001;
        public const uint cHIVEID_LOG_BASE = 0x00000001;
        public const uint cHIVEID_AUDIT = 0x00000F07;
        /// <summary>
        /// The schedule covers cSCHEDULE_YEAR_COUNT = 20 years. 1999 + 20 - 1 = 2018, so the first
        /// and last years must change together with the count.
        /// </summary>
        public const uint cSCHEDULE_FIRST_YEAR = 1999;
        /// <summary>
        /// 10 years for each property ID means 20 years span 2 IDs, which matches
        /// cPID_SCHEDULE_COUNT = 2.
        /// </summary>
        public const uint cSCHEDULE_YEAR_PER_PID = 0x0000000A;
        public const uint cSCHEDULE_YEAR_COUNT = 0x00000014;
        public const uint cSCHEDULE_LAST_YEAR = 2018;
        public const uint cROTATE_NONE = 0;
        public const uint cROTATE_INCREMENTAL = 1;
        public const uint cROTATE_DIFFERENTIAL = 2;
        public const uint cROTATE_FULL = 3;

        //============================================================================
        // Method:              DtbAddSimpleObject
        // Description: Add a object (container or leaf) to the Tapeware data base.
        //              The object ID is assigned by the DTB.
        // Input:
        //      hContext        Handle to database context.
        //      parentObjectId  Object ID of parent,
        //      options         Same as DtbCreateObject
        //      classId         the object's class ID (see CClass.h for example)
        //      name            the object's name
        // Output:
        //      objectId        the assigned object ID.
        // Return:      Same as DtbCreateObject
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbAddSimpleObject(uint hContext, uint parentObjectId, uint options,
            uint classId, string name, ref uint objectId);

        //============================================================================
        // Method:              DtbAllocateConnection
        // Description: Allocate a connection that may be used to display and/or alert
        //              a user of activity.
        // Input:
        //      m_hContext      Handle to Database Context
        //      hostObjectId    The Object ID of starting tree container
        //      Message         Message that will appear on alerted users
        //      Option          Specifies what messages will be passed
        // Output:
        //      hConn           Connection Handle
        // Return:      LE_OK
        //              LE_FAIL
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbAllocateConnection(uint m_hContext, uint hostObjectId, string Message, uint Options,
            ref uint hConn);

        //============================================================================
        // Method:              DtbAllocateContext
        // Description: Allocates a new context. The view type is determined by
        //              the viewType parameter. The root element determined by the
        //              view type: backup job view: the backup ancestor of the first job
        //              all other views: the root of the tree (i.e. $tapeware$).
        // Input:
        //      hConn           Valid database handle
        //      viewType        View type
        //      options         Flags
        // Output:
        //      phContext       Receives context handle
        // Return:      LE_OK
        //              LE_FAIL
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbAllocateContext(uint hConn, cDTB_VIEWTYPE viewType, uint options, ref uint phContext);

        //============================================================================
        // Method:              DtbChangePassword
        // Description: Change a user's password.
        //              The user can change his own password. The supervisor
        //      can change anybody's password. The supervisor should set the
        //      oldPassword as an empty string when changing someone else's
        //      password.
        // Input:
        //      hContext        Valid database context handle
        //      userName        The user name whose password is being changed.
        //      oldPassword
        //      newPassword     Pointer to new password.
        // Return:      LE_OK, if successful.
        //              LE_FAIL, if not successful.
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbChangePassword(uint hContext, string userName, string oldPassword, string newPassword);

        //============================================================================
        // Method:              DtbCloseJob
        // Description: Close a job that was selected by the DtbOpenJob
        // Input:
        //      hSelectContext  Valid open job handle.
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbCloseJob(uint hSelectContext);

        //============================================================================
        // Method:              DtbCloseJobStatus
        // Description: Close a open job status handle
        // Input:
        //      hStatus         Valid open job status handle
        // Return:      LE_OK
        //              LE_JS_STATUS_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbCloseJobStatus(uint hStatus);

        //============================================================================
        // Method:              DtbCloseObjectHive
        // Description: Close a valid object hive handle
        // Input:
        //      hContext            Valid database handle
        //      objectId            Object ID
        //      hHive               Valid hive handle
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //              E_FILE_NOT_FOUND
        //              LE_CLASS_NOT_FOUND
        //              LE_CLASS_CONFLICT
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbCloseObjectHive(uint hContext, uint objectId, uint hHive);

        //============================================================================
        // Method:              DtbContinueObject
        // Description: Continue a paused backup job.
        // Input:
        //      hContext        Context handle
        //      objectId        Job object ID.
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbContinueObject(uint hContext, uint objectId);

        //============================================================================
        // Method:              DtbCopyObject
        // Description: Copy a object (container or leaf) to another parent. Objects may
        //              be copied within the same view only. A context view stamp
        //              helps to ensure this by comparing the view of hContext with
        //              the objects it's asked to copy.
        // Input:
        //      hContext        Context Handle
        //      parentObjectId  Object ID of new parent container
        //      objectId        Object ID of objects to copy
        //      options         Options used when copying
        // Output:
        //      NewObjectId     Object ID of Object that was copied, NULL may be
        //                      passed if Object ID is not needed.
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //              LE_SERVICE_CONTAINER_INVALID
        //              LE_OBJECT_ID_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbCopyObject(uint hContext, uint parentObjectId, uint objectId,
                    uint options, ref uint NewObjectId);

        //============================================================================
        // Method:              DtbDeleteObject
        // Description: Delete a object or a set of objects.
        //              Objects that are in use by are excluded from the deletion and are
        //              returned to the client in a omissions container. Client may then
        //              call delete again with the contents of the omissions container as
        //              the target of the next delete command
        // Input:
        //      hContext        Context handle
        //      objectId        The object id of the object(s) to be deleted.
        //      options         Flags that control delete operation
        // Return:      LE_OK                  Object was deleted
        //              LE_OBJECT_INVISIBLE, the object is not visible in the view.
        //              LE_CONTEXT_VIEW_STALE, the context is for an older version of the
        //                      (view)information base.
        //              LE_OBJECT_IN_USE, the object is in use.
        //              LE_CONTEXT_HANDLE_INVALID, the object context handle is invalid.
        //              LE_OBJECT_ID_INVALID,  the object ID is invalid.
        //              LE_PERMISSION_LACKING, the user lacks permission to delete the object.
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbDeleteObject(uint hContext, uint objectId, uint options);

        //============================================================================
        // Method:              DtbDeselectObject
        // Description: Deselect an object. Objects that are selected cannot be deleted, moved
        //              or renamed.
        // Input:
        //      hContext        context handle
        //      objectId        object Id of object to deselect or DOBJID_AUTO
        // Return:      LE_OK                   
        //              LE_NOT_SPECIFIED        objectId was not valid
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbDeselectObject(uint hContext, uint objectId);

        //============================================================================
        // Method:              DtbFindObject
        // Description: Looks up object by name - A match is found if the first n
        //              characters of the object name match the search name, where n is the
        //              number of character in the search name. DtbFindObject is not case
        //              sensitive.
        // Input:
        //      hContext        context handle
        //      parentObjectId  object ID of parent container or DOBJID_AUTO.
        //      classId         class ID of object to find or cOC_NONE.
        //      searchName      search name
        //      options         search options.
        // Output:
        //      objectId        object ID of found object
        // Return:      LE_OK
        //              LE_NOT_FOUND
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbFindObject(uint hContext, uint parentObjectId, uint classId, string searchName, uint options, ref uint objectId);

        //============================================================================
        // Method:              DtbFormatAlert
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbFormatAlert(uint hContext, [In, Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_ALERT alert, StringBuilder output);

        //============================================================================
        // Method:              DtbFormatFilterDate
        // Description: Formats a backup and/or modify filter into a display string
        // Input:
        //      mode            Filter mode
        //      begin           Begin date
        //      end             end date
        // Output:
        //      outputString    Formatted output
        // Return:      LE_OK
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbFormatFilterDate(uint mode, uint begin, uint end, StringBuilder outputString);

        //============================================================================
        // Method:              DtbFormatFilterInstances
        // Description: Formats a instance filter into a display string
        // Input:
        //      mode            Filter mode
        //      minCount        Minimum instance count
        //      maxCount        Maximum instance count
        // Output:
        //      outputString    Formatted output
        // Return:      LE_OK
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbFormatFilterInstances(uint mode, uint minCount, uint maxCount, StringBuilder outputString);

        //============================================================================
        // Method:              DtbFormatFilterSize
        // Description: Formats a size filter into a display string
        // Input:
        //      mode            Filter mode
        //      smallest        Minimum file size
        //      largest         Maximum file size
        // Output:
        //      outputString    Formatted output
        // Return:      LE_OK
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbFormatFilterSize(uint mode, uint smallest, uint largest, StringBuilder outputString);

        //============================================================================
        // Method:              DtbGetAlertRequest
        // Description: Gets the current alert that needs service.
        // Input:
        //      hConn           Connection handle
        //      hAlert          Alert handle
        // Output:
        //      alert           Receives alert request.
        // Return:      LE_OK
        //              LE_FAIL
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetAlertRequest(uint hConn, uint hAlert,
                    [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_ALERT alert);

        //============================================================================
        // Method:              DtbGetAttributeString
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetAttributeString(uint attrib, StringBuilder pAttrib);

        //============================================================================
        // Method:              DtbGetChildObject
        // Description: Get a child object of a container.
        // Input:
        //              hContext        The database context handle..
        //              objectId        Parent container object Id.
        //              options         DgetChild first child, or next sibling.
        //
        // Output:
        //              object          Returns a pointer to the returned entry in the
        //                              user's buffer.
        //
        // Return:      LE_OK
        //              LE_PERMISSION_LACKING, the user lacks permission to view the parent
        //                              (container object).
        //              LE_CONTEXT_HANDLE_INVALID, the context handle arguement is invalid.
        //              LE_OBJECT_ID_INVALID, the object Id is not 
        //              LE_NOT_FOUND, there are no more siblings who are children of the 
        //                              parent.
        //              LE_CONTEXT_VIEW_STALE, the context object is not for this
        //                              (view)information base.  
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetChildObject(uint hContext, uint objectId, uint options, [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_OBJECT @object);

        //============================================================================
        // Method:              DtbGetDayLogHiveId
        // Description: Obtains the hive ID of a day log object given its year, month, day
        //              and object ID number.
        // Input:
        //      hContext        Context handle
        //      objectId        Container object Id (host object ID)
        //      y,m,d           The year, month, day id of the day log
        // Output:
        //      hiveId          Hive ID address to hive
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //              LE_PERMISSION_LACKING
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetDayLogHiveId(uint hContext, uint objectId,
                    uint y, uint m, uint d, ref uint hiveId);

        //============================================================================
        // Method:          DtbGetDisplayPath
        // Description: Returns an ordered string containing the full path name of
        //              the object in the current view
        // Input:
        //      hContext    Valid database handle
        //      objectId    Valid object ID
        //      rootObjectId Object ID of root object, if 0, use default root.
        //      options     Lookup and formatting options
        // Output:
        //      path        Returns string pointer
        // Return:      LE_OK
        //              LE_FAIL
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetDisplayPath(uint hContext, uint objectId, uint rootClassId,
                            uint options, StringBuilder path);

        //============================================================================
        // Method:              DtbGetEffectiveRights
        // Description: Returns the effective object trustees rights based on the
        //              user associated with the database context handle.
        // Input:
        //      hContext        Database context handle
        //      objectId        Object ID
        // Output:
        //      rights          Effective rights flags
        // Return:      LE_OK
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetEffectiveRights(uint hContext, uint objectId, ref uint rights);

        //============================================================================
        // Method:              DtbGetHostObjectId
        // Description: Returns the Host Object ID of the specified object.
        //              This object ID may be used for host associated operations.
        //              e.g.: Opening an object hive.
        //
        // Input:
        //      hContext        The database context handle..
        //      objectId        Object Id of object.
        //
        // Output:
        //      phostObjectId   Returns a pointer to the host object ID.
        //
        // Return:      LE_OK
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetHostObjectId(uint m_hContext, uint m_objectId, ref uint hostObjectId);

        //============================================================================
        // Method:              DtbGetJobStatus
        // Description: Returns the current status information of a job. Use DtbIsJobRunning
        //              to determine if a job is in some kind of running state, i.e. is
        //              not yet completed or terminated or paused.
        // Input:
        //      hStatus         Job status handle
        //      focusType       Must be cJSS_DEVICE, cJSS_MEDIA or cJSS_STREAM
        //      focusObjectId    Object ID to focus on when multiple streams are
        //                      active. Usually this is to focus on a particular
        //                      device such as an autochanger that is doing
        //                      multiple media devices. If objectId is
        //                      cOBJID_NONE, then the first active device is used.
        // Output:
        //      status              Job status information.
        // 
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID, bad databae handle.
        //              LE_JS_STATUS_HANDLE_INVALID,    
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetJobStatus(uint hStatus, uint focusType, uint focusObjectId,
                        [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_JSTINF status);

        //============================================================================
        // Method:              DtbGetJobStatusText
        // Description: Returns a standard text message that reports the progress
        //              phase of a running job.
        // Input:
        //      jobStatus       The job phase.
        // Output:
        //      message         Returns the message.
        // Return:      LE_OK
        //              LE_NOP, if the phase is unknown.
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetJobStatusText(uint jobStatus, ref string message);

        //============================================================================
        // Method:              DtbGetLoaderObjectId
        // Description: Returns the loader object ID of a device or the loader object
        //              ID of a media object.
        // Input:
        //      hContext        Database context handle
        //      objectId        Media or device object ID
        // Output:
        //      loaderObjectId  Returns a loader object ID or LE_OK
        // Return:      LE_OK
        //              LE_FAIL
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetLoaderObjectId(uint hContext, uint objectId, ref uint loaderObjectID);

        //============================================================================
        // Method:              DtbGetNextObject
        // Description: Get next object sibling - use with DtbGetChildObject to search each
        // child of a parent container.
        //
        // Input:
        //              hContext        The database context handle..
        //              objectId        Object Id to start searching after
        //              options         Filter option that controls which object is
        //                              returned.
        //
        // Output:
        //              object          Pointer to the object entry in the 
        //                              user's buffer
        // Return:      LE_OK
        //              LE_PERMISSION_LACKING, the user lacks permission to view the object.
        //              LE_CONTEXT_HANDLE_INVALID, the context handle arguement is invalid.
        //              LE_OBJECT_ID_INVALID, the object Id is not in the tapeware system.
        //              LE_NOT_FOUND, there are no more siblings.
        //              LE_CONTEXT_VIEW_STALE, the context object is not for this
        //                              (view)information base.  
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetNextObject(uint hContext, uint objectId, uint options,
                    [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_OBJECT @object);

        //============================================================================
        // Method:              DtbGetObject
        // Description: Gets an object based on the object ID.
        //
        // Input:
        //      hContext        The database context handle..
        //      objectId        Object Id to get.
        //      options         Get object filter option, determines which object
        //                      is returned.
        //      object          Pointer to the object entry in the user's buffer
        // Return:      LE_OK
        //              LE_PERMISSION_LACKING, the user lacks permission to view the object.
        //              LE_CONTEXT_HANDLE_INVALID, the context handle arguement is invalid.
        //              LE_CONTEXT_VIEW_STALE, the context object is not for this
        //                                      information base.
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetObject(uint hContext, uint objectId, uint options,
                    [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_OBJECT @object);

        //============================================================================
        // Method:              DtbGetObjectHiveSize
        // Description: Given an object ID and a valid hive handle, returns the total
        //              size in bytes of all the opaque data in a hive
        // Input:
        //      hContext            Valid database handle
        //      objectId            Object ID
        //      hHive               Valid hive handle
        // Output:
        //      size                Total bytes in hive
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //              E_FILE_NOT_FOUND
        //              LE_CLASS_NOT_FOUND
        //              LE_CLASS_CONFLICT
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetObjectHiveSize(uint hContext, uint objectId,
                    uint hHive, ref uint size);

        //============================================================================
        // Method:              DtbGetParentObject
        // Description: Gets a parent container (tree node) for an object.
        //              Note: people may still call DtbSelectObject on the child object of
        //              the object they are inquiring about the parent of. Therefore, do not
        //              crash if they do so.
        // Input:
        //              hContext        The database context handle..
        //              objectId        Object id of object of whom to get the parent.
        //              options         Flags.
        //
        // Output:
        //              object          Returns a pointer to the returned entry in the
        //                              user's buffer.
        //
        // Return:      LE_OK
        //              LE_PERMISSION_LACKING, the user lacks permission to view the
        //                              parent (container object).
        //              LE_CONTEXT_HANDLE_INVALID, the context handle arguement is invalid
        //              LE_OBJECT_ID_INVALID, the object Id is not valid.
        //              LE_NOT_FOUND, there are no more parent objects - this shouldn't
        //                              happen, so it may be a good idea to check this
        //                              return code.
        //              LE_CONTEXT_VIEW_STALE, the context object is not for this
        //                              (view)information base.  
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetParentObject(uint hContext, uint objectId, uint options,
                [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_OBJECT @object);

        //============================================================================
        // Method:              DtbGetPrevObject
        // Description: Get prev object sibling - use with DtbGetChildObject to search each
        // child of a parent container.
        //
        // Input:
        //              hContext        The database context handle..
        //              objectId        Object Id to start searching after
        //              options         Filter option that controls which object is
        //                              returned.
        //
        // Output:
        //              object          Pointer to the object entry in the user's buffer
        //            
        // Return:      LE_OK
        //              LE_PERMISSION_LACKING, the user lacks permission to view the prev
        //                      object.
        //              LE_CONTEXT_HANDLE_INVALID, the context handle arguement is invalid.
        //              LE_OBJECT_ID_INVALID, the object Id is not in the tapeware system.
        //              LE_NOT_FOUND, there are no more siblings.
        //              LE_CONTEXT_VIEW_STALE, the context object is not for this
        //                              (view)information base.  
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetPrevObject(uint hContext, uint objectId, uint options,
                [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_OBJECT @object);

        //============================================================================
        // Method:              DtbGetProperty
        // Description: Returns a property structure.
        // Input:
        //      hContext        Context handle
        //      objectId        Object ID
        //      property        Property Structure pointer
        // Output:
        //      Null
        // Return:      LE_OK
        //              LE_ASSERTION_ERROR
        //              LE_CONTEXT_HANDLE_INVALID
        //              LE_CONTEXT_VIEW_STALE
        //              LE_CORRUPT_DATA
        //              LE_OBJECT_ID_INVALID
        //              LE_PERMISSION_LACKING
        //              LE_FAIL
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetProperty(uint hContext, uint objectId, uint propertyId, uint size,
                [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPSCHEDULE property);

        //============================================================================
        // Method:              DtbGetProperty
        // Description: Returns a property structure (auto login).
        // Input:
        //      hContext        Context handle
        //      objectId        Object ID
        //      property        Property Structure pointer
        //      Null            Constant
        // Output:
        //      Null
        // Return:      LE_OK
        //              LE_ASSERTION_ERROR
        //              LE_CONTEXT_HANDLE_INVALID
        //              LE_CONTEXT_VIEW_STALE
        //              LE_CORRUPT_DATA
        //              LE_OBJECT_ID_INVALID
        //              LE_PERMISSION_LACKING
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetProperty(uint hContext, uint objectId, uint propertyId, uint size,
                [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPLOGONCONTROL property);

        //============================================================================
        // Method:              DtbGetProperty
        // Description: Reads the set property data from the database
        // Input:
        //      hContext        Database context handle
        //      objectId        Trustee Object ID
        //      propertyId      Property ID
        //      size            Property size (should not include opaque data)
        // Output:
        //      property        User buffer where data is returned
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //              LE_PERMISSION_LACKING
        //              LE_OBJECT_ID_INVALID
        //              LE_INVALID_DATA
        //              LE_DATA_MISMATCH
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetProperty(uint hContext, uint objectId, uint propertyId, uint size,
                [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPSET property);

        //============================================================================
        // Method:              DtbGetProperty
        // Description: Reads the media control property data from the database
        // Input:
        //      hContext        Database context handle
        //      objectId        Trustee Object ID
        //      propertyId      Property ID
        //      size            Property size (should not include opaque data)
        // Output:
        //      property        User buffer where data is returned
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //              LE_PERMISSION_LACKING
        //              LE_OBJECT_ID_INVALID
        //              LE_INVALID_DATA
        //              LE_DATA_MISMATCH
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetProperty(uint hContext, uint objectId, uint propertyId, uint size,
                [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPMEDIACONTROL property);

        //============================================================================
        // Method:              DtbGetProperty
        // Description: Reads the job event property data from the database
        // Input:
        //      hContext        Database context handle
        //      objectId        Trustee Object ID
        //      propertyId      Property ID
        //      size            Property size (should not include opaque data)
        // Output:
        //      property        User buffer where data is returned
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //              LE_PERMISSION_LACKING
        //              LE_OBJECT_ID_INVALID
        //              LE_INVALID_DATA
        //              LE_DATA_MISMATCH
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetProperty(uint hContext, uint objectId, uint propertyId, uint size,
                [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPLOGS property);

        //============================================================================
        // Method:              DtbGetProperty
        // Description: Reads the job options property data from the database
        // Input:
        //      hContext        Database context handle
        //      objectId        Trustee Object ID
        //      propertyId      Property ID
        //      size            Property size (should not include opaque data)
        // Output:
        //      property        User buffer where data is returned
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //              LE_PERMISSION_LACKING
        //              LE_OBJECT_ID_INVALID
        //              LE_INVALID_DATA
        //              LE_DATA_MISMATCH
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetProperty(uint hContext, uint objectId, uint propertyId, uint size,
                [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPJOBOPTIONS property);

        //============================================================================
        // Method:              DtbGetProperty
        // Description: Read the address property of a client driver object.
        // Input:
        //      hContext        Database context handle
        //      objectId        Driver object Id
        //      propertyId      Must be cPID_ADDRESS
        //      size            Must be sizeof( cDTB_PRPADDRESS)
        // Output:
        //      property        property structure output
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //              LE_PERMISSION_LACKING
        //              LE_OBJECT_ID_INVALID
        //              LE_INVALID_DATA
        //              LE_DATA_MISMATCH
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetProperty(uint hContext, uint objectId, uint propertyId, uint size,
                [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPADDRESS property);

        //============================================================================
        // Method:              DtbGetProperty
        // Description: Reads a generic property structure
        //              The data is returned in the opaque field of the structure and
        //              is accompanied by a CRC on the data.
        //
        // Input:
        //      hContext        Context handle
        //      objectId        Object ID
        //      propertyId      Must be cPID_GENERIC
        //      size            Must be sizeof( cDTB_PRPGENERIC))
        // Output:
        //      property        Structure of the return data is placed in this buffer.
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //              LE_PERMISSION_LACKING
        //              LE_OBJECT_ID_INVALID
        //              LE_INVALID_DATA
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetProperty(uint hContext, uint objectId, uint propertyId, uint size,
                [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPGENERIC property);

        //============================================================================
        // Method:              DtbGetPropertyPages
        // Description: Returns the property page ID (PID) to display for
        //              various classes of objects
        // Input:
        //      hContext        Database context handle
        //      objectId        Object ID
        // Output:
        //      pCount          Number of property pages (Number of elements in pPg)
        //      pPg             Array of property page ID's up to 16 elements
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetPropertyPages(uint hContext, uint objectId, ref uint pCount,
                [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, SizeConst = 16)]
            cDTB_PID[] propertyPages, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, SizeConst = 16)] uint[] pageFlags);

        //============================================================================
        // Method:              DtbGetPropertyPages
        // Description:     Returns the property page ID (PID) to display for
        //                  various classes of objects.
        //
        // Input:
        //      hContext        The database context handle.
        //      objectId        Object ID
        // Output:
        //      pCount          NUmber of property pages (Number of elements in pPg)
        //      pPg             Array of property page ID's up to 16 elements
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetPropertyPages(uint hContext, uint objectId, ref uint count, ref uint propertyPages, ref uint propertyFlags);

        //============================================================================
        // Method:              DtbGetRightsString
        // Description: Formats rights flags into a display string
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetRightsString(uint rights, StringBuilder pRights);

        //============================================================================
        // Method:              DtbGetViewFilter
        // Description: Returns the view filter of the database context
        // Input:
        //      hContext        Valid database context handle
        // Output:
        //      filter          Receives the view filter structure
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetViewFilter(uint hContext,
                    [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_FILTER filter);

        //============================================================================
        // Method:              DtbGetViewType
        // Description: Returns the view type of the database context
        // Input:
        //      hContext        Valid database context handle
        // Output:
        //      viewType        Receives the view type
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetViewType(uint hContext, ref cDTB_VIEWTYPE viewType);

        //============================================================================
        // Method:              DtbLockObject
        // Description: Locks an object (must be select match)
        // Input:
        //      hContext        Database handle
        //      objectId        Object ID
        // Output:
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbLockObject(uint hContext, uint objectId);

        //============================================================================
        // Method:              DtbLogin
        // Description: This function gets called to login, so that a context handle can then
        //      be generated.
        // Input:
        //      hConn           Valid database connection handle
        //      userName        User account name
        //      password        Account Password 
        //      pLicenseFlags   Flags constructed from the LIC_xx_xxxx definitions.
        //      pExpireDateTime Real time clock representing the expiration
        //                      time-date of the product.
        // Output:
        //      n/a
        // Return:      LE_OK
        //              LE_FAIL
        //              LE_ACCOUNT_DISABLED
        //              LE_ACCOUNT_NOT_AUTHORIZED
        //              LE_ACCOUNT_PASSWORD_EXPIRED
        //              LE_ACCOUNT_EXPIRED
        //              LE_NO_VOLUMES_MOUNTED
        //              LE_CONNECTION_HANDLE_INVALID
        //              LE_INVALID_NAME
        //              LE_INVALID_COMPUTER_NAME
        //              LE_INVALID_ACCOUNT_NAME
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbLogin(uint hConn, string userName, string password, ref uint pLicenseFlags, ref uint pExpireDateTime);

        //============================================================================
        // Method:              DtbLogout
        // Description: When a user no longer needs the database context, they may call
        //              the logout function and destroy the context.
        // Input:
        //      hConn           Valid database context handle
        // Output:
        //          Nothing
        // Return:      LE_OK                   Database context handle was deallocated
        //              LE_FAIL                 General Failure
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbLogout(uint hConn);

        //============================================================================
        // Method:              DtbMoveObject
        // Description: Move an object (container or leaf) to another parent.  Operation may
        //              result in a a move, and may result in a omission based on
        //              object instances already located at the destination.  Omissions are
        //              contained in a container called the cOC_OMISSIONS.  Use the
        //              DtbGetOmissions function to obtain a copy of this container.  If
        //              the omissions flags are set, the omission container is also built.
        // Input:
        //      hContext        Context handle
        //      parentObjectId   Object ID of new parent container.
        //      objectId        Object ID of objects to move
        //      options         Options used when building the object
        // Output:
        //      Nothing
        // Return:      LE_OK
        //              LE_PERMISSION_LACKING
        //              LE_CONTEXT_HANDLE_INVALID
        //              LE_OBJECT_ID_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbMoveObject(uint hContext, uint parentObjectId, uint objectId, uint options);

        //============================================================================
        // Method:              DtbOpenJob
        // Description: Open a backup, verify, or restore job for modification. The
        //              returned handle may then be used to make modifications to the
        //              job. Call DtbSaveJob to send the modifications to the engine
        // Input:
        //      hContext        Valid open database handle
        //      jobObjectId     Job object ID of job to open, or DOBJID_AUTO.
        // Output:
        //      hSelectContext  Handle to job to be selected..
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID not open
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbOpenJob(uint hContext, uint jobObjectId, ref uint hSelectContext);

        //============================================================================
        // Method:              DtbOpenJobStatus
        // Description: Open a job status handle. The handle is then used by the GetJobStatus
        //              method to obtain the current status of a running job. The current
        //              status of a running job can be obtained via this method.
        // Input:
        //      hContext        Database handle
        //      objectId        Job object ID
        // Output:
        //      hStatus         Address to job status handle (see GetJobStatus)
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbOpenJobStatus(uint hContext, uint objectId, ref uint hStatus);

        //============================================================================
        // Method:              DtbOpenMediaRequirements
        // Description: Returns the information base object ID and hive ID of the object
        //              requirements information held on all backup media
        // Input:
        //      hContext        Database context handle
        //      options         Search options
        // Output:
        //      objectId        Object ID of the media object requirements
        //      hiveId          Hive ID babe of the media object requirements
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID, the view type is wrong
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbOpenMediaRequirements(uint hContext, uint options,
                    ref uint objectId, ref uint hiveId);

        //============================================================================
        // Method:              DtbOpenObjectHive
        // Description: Open a object hive handle
        // Input:
        //      hContext        Valid database context handle
        //      objectId        Valid object ID
        //      hiveId          Hive ID of hive
        //      createFlag      True, if hive is to be created
        // Output:
        //      hHive           Address of valid hive handle
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //              LE_CONSTRAINT_VIOLATED, if context is read-only
        //              E_FILE_NOT_FOUND
        //              LE_FAIL, if open fails
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbOpenObjectHive(uint hContext, uint objectId, uint hiveId,
                    uint createFlag, ref uint hHive);

        //============================================================================
        // Method:              DtbPauseObject
        // Description: Pause a backup job - causes the targeted job to halt, and is temporarily
        //              in the paused state. This is an asynchronous operation, because the
        //              backup engine may not be able to respond to the pause request
        //              immediately, due to it's state. An online or waiting to be inserted
        //              media will be able to pause immediately however many states that
        //              the backup engine is in, may delay response time. The paused state
        //              maintains the position of the job, so it may be resumed later.
        // Input:
        //      hContext        Context handle
        //      objectId        Job object ID.
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbPauseObject(uint hContext, uint objectId);

        //============================================================================
        // Method:              DtbPutProperty
        // Description: Writes a schedule property to the database
        //
        // Input:
        //      hContext        Database context handle
        //      objectId        Driver Object ID
        //      propertyId      Property ID
        //      size            Property size
        //      property        Points to property data
        // Output:
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID,
        //              LE_OBJECT_ID_INVALID,
        //              LE_INVALID_DATA
        //              LE_DATA_MISMATCH
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbPutProperty(uint hContext, uint objectId, uint propertyId, uint size,
                [In, MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPSCHEDULE property);

        //============================================================================
        // Method:              DtbPutProperty
        // Description: Writes a login control property to the database.
        //
        // Input:
        //      hContext        Database context handle
        //      objectId        Driver Object ID
        //      propertyId      Property ID
        //      size            Property size
        //      property        Points to property data
        // Output:
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID,
        //              LE_OBJECT_ID_INVALID,
        //              LE_INVALID_DATA
        //              LE_DATA_MISMATCH
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbPutProperty(uint hContext, uint objectId, uint propertyId, uint size,
                [In, MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPLOGONCONTROL property);

        //============================================================================
        // Method:              DtbPutProperty
        // Description: Writes a trustee set property to the information base.
        // Input:
        //      hContext        Database context handle
        //      objectId        Driver Object ID
        //      propertyId      Property ID
        //      size            Size of data including opaque data
        //      property        Points to property data
        // Output:
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID,
        //              LE_OBJECT_ID_INVALID,
        //              LE_INVALID_DATA
        //              LE_DATA_MISMATCH
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbPutProperty(uint hContext, uint objectId, uint propertyId, uint size,
                [In, MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPSET property);

        //============================================================================
        // Method:              DtbPutProperty
        // Description: Writes a job event property log to the database.
        // Input:
        //      hContext        Database context handle
        //      objectId        Driver Object ID
        //      propertyId      Property ID
        //      size            Property size
        //      property        Points to property data
        // Output:
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID,
        //              LE_OBJECT_ID_INVALID,
        //              LE_INVALID_DATA
        //              LE_DATA_MISMATCH
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbPutProperty(uint hContext, uint objectId, uint propertyId, uint size,
                [In, MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPLOGS property);

        //============================================================================
        // Method:              DtbPutProperty
        // Description: Writes a job options property.
        // Input:
        //      hContext        Database context handle
        //      objectId        Driver Object ID
        //      propertyId      Property ID
        //      size            Property size
        //      property        Points to property data
        // Output:
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID,
        //              LE_OBJECT_ID_INVALID,
        //              LE_INVALID_DATA
        //              LE_DATA_MISMATCH
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbPutProperty(uint hContext, uint objectId, uint propertyId, uint size,
                [In, MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPJOBOPTIONS property);

        //============================================================================
        // Method:              DtbPutProperty
        // Description: Writes a generic property structure
        //              The data may be anything and has a CRC for database integrity.
        // Input:
        //      hContext        Context handle
        //      objectId        Object ID
        //      propertyId      Must be cPID_GENERIC
        //      size            Must be sizeof(cDTB_PRPGENERIC)
        //      property        Address of generic structure to be written with CRC
        // Output:
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //              LE_OBJECT_ID_INVALID
        //              LE_INVALID_DATA
        //              LE_DATA_MISMATCH

        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbPutProperty(uint hContext, uint objectId, uint propertyId, uint size,
                [In, MarshalAs(UnmanagedType.LPStruct)] cDTB_PRPGENERIC property);

        //============================================================================
        // Method:              DtbReadObjectHive
        // Description: Given a valid hive handle, read the data in a object hive.
        // Input:
        //      hContext            Valid database handle
        //      hHive               Valid hive handle
        //      offset              Starting byte to read from
        //      size                Number of bytes to read
        //      buffer              Address of buffer where data is to be read
        // Output:
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //              E_FILE_NOT_FOUND
        //              LE_CLASS_NOT_FOUND
        //              LE_CLASS_CONFLICT
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbReadObjectHive(uint hContext, uint hHive,
                    uint offset, ref uint size, StringBuilder buffer);

        //============================================================================
        // Method:              DtbReleaseConnection
        // Description: Free a connection that was build by AllocateConnection.
        // Input:
        //      hConn           connection handle.
        // Return:      LE_OK
        //              LE_CONNECTION_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbReleaseConnection(uint hConn);

        //============================================================================
        // Method:              DtbReleaseContext
        // Description: Releases a context that was allocated by DtbAllocateContext
        //              and destroys the object as well.
        // Input:
        //      hContext        Valid context handle
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbReleaseContext(uint hContext);

        //============================================================================
        // Method:              DtbRemoveObjectHive
        // Description: Remove an object hive from disk.
        // Input:
        //      hContext            Context handle
        //      objectId            Object ID
        //      hiveId              Hive ID
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //              LE_FAIL, if open fails
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbRemoveObjectHive(uint hContext, uint objectId, uint hiveId);

        //============================================================================
        // Method:              DtbRenameObject
        // Description: Rename an object.
        // Input:
        //      hContext        Context handle
        //      objectId        Object ID
        //      options         Ignored, use 0
        //      name            New name of the object, use null string for default name.
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbRenameObject(uint hContext, uint objectId, uint options, string name);

        //============================================================================
        // Method:              DtbResetObject
        // Description: Reset either a device or a job object. A job will be reset to NOP
        //        status - A device will be reset (e.g. rewind).
        // 
        // Input:
        //      hContext        valid database handle
        //      objectId        object ID of object
        //      options         RESERVED - must be 0
        // Return:      LE_OK                   Object was reset
        //              LE_CONTEXT_VIEW_STALE
        //              LE_OBJECT_ID_INVALID
        //              LE_NOT_WRITE_ACCESS     Lack write access in information base
        //              LE_CONTEXT_HANDLE_INVALID, the object context handle is invalid.
        //              LE_CLASS_CONFLICT
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbResetObject(uint hContext, uint objectId, uint options);

        //============================================================================
        // Method:              DtbRunObject
        // Description: Runs a job, property or in the future a script.  The information
        //              base must have write access, and the object must be inactive.
        // Input:
        //      hContext        context handle.
        //      objectId        object ID of object to run.
        //      options         Run options, use 0.
        // Return:      LE_OK
        //              LE_OBJECT_IN_USE, if the information base files are readonly,
        //              then you cannot build jobs.
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbRunObject(uint hContext, uint objectId, uint options);

        //============================================================================
        // Method:              DtbSaveJob
        // Description: Save the job that is being created or modified.  The data is
        //              actually send to the backup manager via the open job handle.
        //              The job is save as manual job if the context is a operations
        //              context.  It is a auto job, if the context is associated with
        //              a property context.
        // Input:
        //      hSelectContext      Valid job handle.
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //              LE_NO_SELECTION_MADE
        //              LE_FAIL
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbSaveJob(uint hSelectContext);

        //============================================================================
        // Method:              DtbSelectBackupWizard
        // Description: Selects all the objects that match the set of default criteria
        // Input:
        //      hContext        Valid, open database handle
        //      hSelectContext  Valid, open job handle in read-write mode
        //      jobObjectId     Object ID of backup wizard to run
        //      wizardType      cDTB_WIZTYPE wizard enum.
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID 
        //              LE_FAIL
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbSelectBackupWizard(uint hContext, uint hSelectContext, uint jobObjectId, uint wizardType);

        //============================================================================
        // Method:              DtbSelectObject
        // Description: Marks an object for inclusion during a background process
        //              such as a backup or verify or restore.
        //
        // Object Hierarchy Algorithm:
        //
        // Who           Selected     Turns on    Turns on     Selects in 
        // is Selected   this object  parents     children     lower job
        // -----------   -----------  --------    ---------    ---------  
        // objects       objects      parents     objects      objects    
        //                 only         only     
        // -----------   -----------  --------    ---------    ---------
        // 
        //  none          objects    non-cont    non-cont     non-cont
        //                           parents of  descendedants   objects
        //                           objects
        //
        //  parents of    objects    non-cont    non-cont     parents of
        //  objects                  parents of  objects in     objects
        //                           objects     non-selected
        //                                       cont. parents
        //
        //  non-cont      objects       no       non-cont     non-cont
        //  objects                               objects in     objects
        //                                        non-selected
        //                                        cont. parents
        //
        //  parents of   objects &      no        non-cont     non-cont
        //  objects o    non-cont               objects in      objects
        //  nonterminal  objects                 non-selected
        //  parent of                            cont. parents
        //  objects
        //
        //
        // Notes:
        //      When 'objects' is a nonterminal set (non-empty) then the
        //      nonterminal set parent node sets more strongly than non-cont
        //      set.
        //
        // Input:
        //      hContext        context handle
        //      objectId        Object id of object to select.
        //      instanceDate    Specific in information base instance to use
        //                      for select or DOBJID_AUTO.
        //
        // Return:      LE_OK           Object has been selected.
        //              LE_OBJECT_ID_INVALID    Object ID is not valid.
        //              LE_PERMISSION_LACKING   You lack permissions on this object.
        //              LE_NOT_APPLICABLE       It is not possible to select this object.
        //              LE_CONTEXT_VIEW_STALE   The context is not the same (view)information
        //                                      for the objectId.
        //              LE_CONTEXT_HANDLE_INVALID       indicates a bad hContext argument.
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbSelectObject(uint hContext, uint objectId, uint instanceDate);

        //============================================================================
        // Method:              DtbSendAlertResponseWithInfo
        // Description: Sends a response code to the backup engine alert
        //              system, obtained from the last call to GetAlertRequest and
        //              the user's response to the alert message.
        //
        // Input:
        //      hConn           Connection handle
        //      hAlert          Alert handle
        //      response        Response code as defined by the alert system.
        //      otherInfo       various other types of information depending on the
        //                      alert response.
        // Return:      LE_OK           Connection was successful
        //              LE_FAIL         Connection failed
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbSendAlertResponseWithInfo(uint hConn, uint hAlert, uint response, ref uint otherInfo);

        //============================================================================
        // Method:              DtbSetDefaultFilter
        // Description: Sets the provided filter structure to a set of defaults for the
        //              specified view
        //
        // Input:
        //      viewType        View type
        //      filter          User filter structure pointer
        // Return:      LE_OK
        //              LE_FAIL
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbSetDefaultFilter(cDTB_VIEWTYPE viewType,
                    [Out, MarshalAs(UnmanagedType.LPStruct)] cDTB_FILTER filter);

        //============================================================================
        // Method:              DtbSetViewFilter
        // Description: Sets the provided view filter within the database context
        // Input:
        //      hContext        Valid database context handle
        //      filter          Address to view filter strcuture
        // Output:
        // Return:      LE_OK
        //              LE_CONTEXT_VIEW_STALE
        //              LE_CONTEXT_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbSetViewFilter(uint hContext, cDTB_FILTER filter);

        //============================================================================
        // Method:              DtbStopObject
        // Description: Stop a job or a device given an object ID.
        //              Backup, verify or restore job may be stopped, or a job running on
        //              specified device may be stopped. Stops are forceful termination
        //              requests unlike the pause requests. A stopped job will end in the
        //              cJE_TERMINATED state.
        // Input:
        //      hContext        Context handle
        //      objectId        Object ID of the job or device
        //      options         Options
        // Return:      LE_OK                   Object was stopped.
        //              LE_CONTEXT_HANDLE_INVALID       invalid context handle.
        //              LE_CONTEXT_VIEW_STALE           Context not for this view.
        //              LE_OBJECT_ID_INVALID            Invalid object ID
        //              LE_NOP                          Object was not stopping, so nothing was
        //                                              done.
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbStopObject(uint hContext, uint objectId, uint options);

        //============================================================================
        // Method:              DtbUnlockObject
        // Description: Unlocks an object (must be select match)
        // Input:
        //      hContext        Database handle
        //      objectId        Object ID
        // Output:
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbUnlockObject(uint hContext, uint objectId);

        //============================================================================
        // Method:              DtbUnloadObject
        // Description: Unload a device
        // Input:
        //      hContext        Context handle
        //      objectId        Device Object ID
        //      options         Unload options
        // Output:
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbUnloadObject(uint hContext, uint objectId, uint options);

        //============================================================================
        // Method:              SvcDelay
        // Input:
        //      ms                  wait time in milliseconds
        // Return:      LE_OK
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint SvcDelay(uint ms);

        //============================================================================
        // Method:              cBIT
        // Description:     Return a bit constant from a shift value
        // Input:
        //      x           an exponent value.
        // Return:      2^x
        //============================================================================
        public static uint cBIT(uint x)
        {
            // C# masks a uint shift count to its low five bits, so x must be 0 to 31: cBIT(3) is 8
            // and cBIT(31) is 0x80000000, but cBIT(32) wraps back to 1 rather than 0.
            return 1u << (int)x;
        }

        //============================================================================
        // Method:              DtbGetProperty
        // Description:     Overloaded functions to simplify what is passed to DtbGetProperty DLL call.
        // Input: 
        //      See DTBGetProperty above
        // Output:
        //      See DtbGetProperty above
        // Return:      See DtbGetProperty above
        //============================================================================
        public static uint DtbGetProperty(uint hContext, uint objectId, uint propertyId, cDTB_PRPSCHEDULE property)
        {
            // Marshal.SizeOf measures the marshalled layout, not the managed object. The size sent
            // therefore tracks the StructLayout attributes, so a layout change changes what native
            // code reads.
            return DtbGetProperty(hContext, objectId, propertyId,
                (uint)Marshal.SizeOf(typeof(cDTB_PRPSCHEDULE)), property);
        }

        public static uint DtbGetProperty(uint hContext, uint objectId, uint propertyId,
                    cDTB_PRPLOGONCONTROL property)
        {
            // The size is taken from the marshalled layout of cDTB_PRPLOGONCONTROL, so it always
            // matches the buffer the marshaller hands to native code.
            return DtbGetProperty(hContext, objectId, propertyId,
                (uint)Marshal.SizeOf(typeof(cDTB_PRPLOGONCONTROL)), property);
        }

        public static uint DtbGetProperty(uint hContext, uint objectId, uint propertyId, cDTB_PRPSET property)
        {
            return DtbGetProperty(hContext, objectId, propertyId,
                (uint)Marshal.SizeOf(typeof(cDTB_PRPSET)), property);
        }

        /// <summary>
        /// This overload fixes the property ID to cPID_MEDIA_CONTROL, so a caller cannot pair this
        /// structure with a different ID.
        /// </summary>
        public static uint DtbGetProperty(uint hContext, uint objectId, cDTB_PRPMEDIACONTROL property)
        {
            return DtbGetProperty(hContext, objectId, (uint)cDTB_PID.cPID_MEDIA_CONTROL,
                (uint)Marshal.SizeOf(typeof(cDTB_PRPMEDIACONTROL)), property);
        }

        /// <summary>
        /// The property ID is fixed to cPID_LOGS.
        /// </summary>
        public static uint DtbGetProperty(uint hContext, uint objectId, cDTB_PRPLOGS property)
        {
            return DtbGetProperty(hContext, objectId, (uint)cDTB_PID.cPID_LOGS,
                (uint)Marshal.SizeOf(typeof(cDTB_PRPLOGS)), property);
        }

        /// <summary>
        /// Fixed to the backup job options ID. Verify and restore job options use
        /// cPID_VER_JOB_OPTIONS and cPID_RST_JOB_OPTIONS and must go through the overload that
        /// takes a propertyId.
        /// </summary>
        public static uint DtbGetProperty(uint hContext, uint objectId, cDTB_PRPJOBOPTIONS property)
        {
            return DtbGetProperty(hContext, objectId, (uint)cDTB_PID.cPID_BKP_JOB_OPTIONS,
                (uint)Marshal.SizeOf(typeof(cDTB_PRPJOBOPTIONS)), property);
        }

        /// <summary>
        /// The property ID is fixed to cPID_ADDRESS, and the size comes from the explicit layout.
        /// </summary>
        public static uint DtbGetProperty(uint hContext, uint objectId, cDTB_PRPADDRESS property)
        {
            return DtbGetProperty(hContext, objectId, (uint)cDTB_PID.cPID_ADDRESS,
                (uint)Marshal.SizeOf(typeof(cDTB_PRPADDRESS)), property);
        }

        /// <summary>
        /// The property ID is fixed to cPID_GENERIC.
        /// </summary>
        public static uint DtbGetProperty(uint hContext, uint objectId, cDTB_PRPGENERIC property)
        {
            return DtbGetProperty(hContext, objectId, (uint)cDTB_PID.cPID_GENERIC,
                (uint)Marshal.SizeOf(typeof(cDTB_PRPGENERIC)), property);
        }

        //============================================================================
        // Method:              DtbPutProperty
        // Description:     Overloaded functions to simplify what is passed to DtbPutProperty DLL call.
        // Input: 
        //      See DTBPutProperty above
        // Output:
        //      See DtbPutProperty above
        // Return:      See DtbPutProperty above
        //============================================================================
        public static uint DtbPutProperty(uint hContext, uint objectId, uint propertyId, cDTB_PRPSCHEDULE property)
        {
            // The size is taken from the marshalled layout, the same way as in the matching
            // DtbGetProperty overload.
            return DtbPutProperty(hContext, objectId, propertyId,
                (uint)Marshal.SizeOf(typeof(cDTB_PRPSCHEDULE)), property);
        }

        public static uint DtbPutProperty(uint hContext, uint objectId, uint propertyId,
                    cDTB_PRPLOGONCONTROL property)
        {
            // Same marshalled-layout size as the matching DtbGetProperty wrapper. A put and a get of
            // this property therefore always send the same length.
            return DtbPutProperty(hContext, objectId, propertyId,
                (uint)Marshal.SizeOf(typeof(cDTB_PRPLOGONCONTROL)), property);
        }

        public static uint DtbPutProperty(uint hContext, uint objectId, uint propertyId, cDTB_PRPSET property)
        {
            return DtbPutProperty(hContext, objectId, propertyId,
                (uint)Marshal.SizeOf(typeof(cDTB_PRPSET)), property);
        }

        /// <summary>
        /// The property ID is fixed to cPID_LOGS.
        /// </summary>
        public static uint DtbPutProperty(uint hContext, uint objectId, cDTB_PRPLOGS property)
        {
            return DtbPutProperty(hContext, objectId, (uint)cDTB_PID.cPID_LOGS,
                (uint)Marshal.SizeOf(typeof(cDTB_PRPLOGS)), property);
        }

        /// <summary>
        /// Unlike the get overload, the property ID is supplied by the caller, so any of the
        /// backup, verify or restore option IDs can be written.
        /// </summary>
        public static uint DtbPutProperty(uint hContext, uint objectId, uint propertyId, cDTB_PRPJOBOPTIONS property)
        {
            return DtbPutProperty(hContext, objectId, propertyId,
                (uint)Marshal.SizeOf(typeof(cDTB_PRPJOBOPTIONS)), property);
        }

        /// <summary>
        /// The property ID is fixed to cPID_GENERIC.
        /// </summary>
        public static uint DtbPutProperty(uint hContext, uint objectId, cDTB_PRPGENERIC property)
        {
            return DtbPutProperty(hContext, objectId, (uint)cDTB_PID.cPID_GENERIC,
                (uint)Marshal.SizeOf(typeof(cDTB_PRPGENERIC)), property);
        }

        //============================================================================
        // Method:              DtbIsObjectSelected
        // Description: Checks to see if an object is selected.
        // Input:
        //      hContext        context handle
        //      objectId        Object id of object to check
        // Output:
        //      isSelected      True of the object is currently selected.
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbIsObjectSelected(uint hContext, uint objectId, ref uint isSelected);

        //============================================================================
        // Method:              DtbIsObjectLocked()
        // Description: Checks to see if an object has a lock
        // Input:
        //      hContext        Database handle
        //      objectId        Handle
        // Output:
        //      pIsLocked       True if locked
        // Return:      LE_OK
        //              LE_CONTEXT_HANDLE_INVALID
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbIsObjectLocked(uint hContext, uint objectId, ref bool isLocked);

        //============================================================================
        // Method:              DtbIsAlertPending
        // Description: Checks to see if there is a pending alert request.
        // Input:
        //      hConn           Connection handle
        // Ouitput:
        //      Null
        // Return:      LE_FALSE
        //              LE_TRUE
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbIsAlertPending(uint hConn);

        /// <summary>
        /// The low values, OK, RETRY and CANCEL, are response codes. The high bits classify the
        /// alert and say whether a response is needed.
        /// </summary>
        public enum cDTB_ALERT_FLAG
        {
            cAF_RESPONSE_AVAILABLE = 0x02000000,
            cAF_NEEDS_RESPONSE = 0x01000000,
            cAF_ERROR = 0x00040000,
            cAF_WARNING = 0x00020000,
            cAF_INFO = 0x00010000,
            cAF_CANCEL = 4,
            cAF_RETRY = 2,
            cAF_OK = 1
        }

        public enum cDTB_ATTRIB
        {
            /// <summary>
            /// cAT_WNT and cAT_DOS share 0x37, so Enum.ToString on that value can return either
            /// name. cAT_NET and cAT_RESERVED12 set the sign bit, which is why they need unchecked.
            /// </summary>
            cAT_NET = unchecked((int)0xDAFFFFFF), cAT_WNT = 0x00000037, cAT_DOS = 0x00000037, cAT_RESERVED12 = unchecked((int)0x80000000),
            cAT_RESERVED11 = 0x40000000, cAT_CANT_COMPRESS = 0x20000000, cAT_RESERVED10 = 0x10000000, cAT_DONT_COMPRESS = 0x08000000, cAT_COMPRESSED = 0x04000000,
            cAT_IMM_COMPRESS = 0x02000000, cAT_RESERVED9 = 0x01000000, cAT_MIG_INHIBIT = 0x00800000, cAT_MIGRATED = 0x00400000, cAT_RESERVED7 = 0x00200000,
            cAT_COPY_INHIBIT = 0x00100000, cAT_RESERVED6 = 0x00080000, cAT_DEL_INHIBIT = 0x00040000, cAT_REN_INHIBIT = 0x00020000, cAT_IMM_PURGE = 0x00010000,
            cAT_WRITE_AUDIT = 0x00008000, cAT_READ_AUDIT = 0x00004000, cAT_RESERVED5 = 0x00002000, cAT_TRANSACTION = 0x00001000, cAT_SUBALLOC_INH = 0x00000800,
            cAT_DIFFERENTIAL = 0x00000200, cAT_TEMPORARY = 0x00000100, cAT_SHARE = 0x00000080, cAT_ENCRYPTED = 0x00000040, cAT_ARCHIVED = 0x00000020,
            cAT_DIRECTORY = 0x00000010, cAT_EXECUTEONLY = 0x00000008, cAT_SYSTEM = 0x00000004, cAT_HIDDEN = 0x00000002, cAT_READONLY = 0x00000001,
            // Attribute bits the web application names: offline data is migrated data; the others take
            // the one unnamed bit (0x400) and the reserved bits, so every attribute stays a distinct bit.
            DTB_ATTRIB_OFFLINE = cAT_MIGRATED, DTB_ATTRIB_SPARSE = 0x00000400, DTB_ATTRIB_REPARSE = 0x00002000, DTB_ATTRIB_NOT_INDEXED = 0x00080000, DTB_ATTRIB_VIRTUAL = 0x00200000,
            DTB_ATTRIB_RECALL = 0x01000000, DTB_ATTRIB_VERIFY = 0x10000000, DTB_ATTRIB_HARD_LINK = 0x40000000, DTB_ATTRIB_IMAGE = unchecked((int)0x80000000)
        }
        public enum cDTB_CLASS
        {
            /// <summary>
            /// Some members share a value: for example, cOC_TERMINAL_SERVICE_OBJECT and
            /// cOC_SYS_TERMSERV_OBJECT are both 0x1D021. Convert by number rather than by name.
            /// </summary>
            cOC_MAIL = 0x00000600, cOC_MEX2_STG_OBJ = 0x00000523, cOC_MEX2_STG = 0x00000522, cOC_MEX2_MTA = 0x00000524, cOC_MEX2_IS = 0x00000521,
            cOC_MEX2_SRS = 0x00000520, cOC_MEX2_KMS = 0x00000519, cOC_MEX2_CONTAINER = 0x00000518, cOC_MEXC_IS = 0x00000517, cOC_MEXC_DS = 0x00000516,
            cOC_MEXC_CONTAINER = 0x00000515, cOC_MSQL_DATABASE = 0x00000514, cOC_JOB_VERIFY = 0x00000503, cOC_JOB_RESTORE = 0x00000502,
            cOC_JOB_BACKUP = 0x00000501, cOC_MEDIA = 0x00000500, cOC_SYS_CONTENT_INDEX_OBJECT = 0x0001D051, cOC_SYS_CONTENT_INDEX_CONTAINER = 0x0001D050,
            cOC_SYS_DHCP_OBJECT = 0x0001D041, cOC_SYS_DHCP_CONTAINER = 0x0001D040, cOC_SYS_EVENTLOG_OBJECT = 0x0001D031, cOC_SYS_EVENTLOG_CONTAINER = 0x0001D030,
            cOC_SYS_TERMSERV_OBJECT = 0x0001D021, cOC_SYS_TERMSERV_CONTAINER = 0x0001D020, cOC_SYS_RSM_OBJECT = 0x0001D011, cOC_SYS_RSM_CONTAINER = 0x0001D010,
            cOC_SYS_WIN2K_REGISTRY = 0x00020003, cOC_SYS_WINNT_REGISTRY = 0x00020002, cOC_SYS_WIN9X_REGISTRY = 0x00020001, cOC_SYS_REGISTRY_CONTAINER = 0x00020000,
            cOC_SYS_SYSTEM_STATE_CONTAINER = 0x000003FF, cOC_SYS_COM_OBJECT = 0x00015051, cOC_SYS_COM_CONTAINER = 0x00015050, cOC_SYS_CLUSTER_OBJECT = 0x00015041,
            cOC_SYS_CLUSTER_CONTAINER = 0x00015040, cOC_SYS_CERTSRVR_OBJECT = 0x00015031, cOC_SYS_CERTSRVR_CONTAINER = 0x00015030, cOC_SYS_SYSVOL_OBJECT = 0x00015021,
            cOC_SYS_SYSVOL_CONTAINER = 0x00015020, cOC_SYS_ACTDIR_OBJECT = 0x00015011, cOC_SYS_ACTDIR_CONTAINER = 0x00015010, cOC_SYS_BOOT_SFP_OBJECT = 0x00010101,
            cOC_SYS_BOOT_SFP_CONTAINER = 0x00010100, cOC_REPARSE_FLM = 0x00000430, cOC_REPARSE_SIS = 0x00000429, cOC_REPARSE_HSM = 0x00000428,
            cOC_REPARSE_POINT = 0x00000427, cOC_LINK_TRACKING_OBJECT = 0x00000426, cOC_LINK_TRACKING_CONTAINER = 0x00000425, cOC_TERMINAL_SERVICE_OBJECT = 0x0001D021,
            cOC_TERMINAL_SERVICE_CONTAINER = 0x0001D020, cOC_REPARSE_MNT = 0x0000041E, cOC_ENCRYPTED_DIRECTORY = 0x0000041D, cOC_ENCRYPTED_FILE = 0x0000041C,
            cOC_COM_OBJECT = 0x0000041B, cOC_CERTSRV_OBJECT = 0x0000041A, cOC_CERTSRV_CONTAINER = 0x00000419, cOC_ACTDIR_OBJECT = 0x00000418,
            cOC_ACTDIR_CONTAINER = 0x00000417, cOC_NTMS_OBJECT = 0x00000416, cOC_NTMS_CONTAINER = 0x00000415, cOC_MSQL_CONTAINER = 0x00000414,
            cOC_SMS_OBJECT = 0x00000413, cOC_SMS_CONTAINER = 0x00000412, cOC_SMS_RESOURCE = 0x00000411, cOC_SMS_SERVICE = 0x00000410,
            cOC_SMS_TSA = 0x0000040F, cOC_DATABASE = 0x0000040E, cOC_WINNT_REGISTRY = 0x0000040D, cOC_WIN95_REGISTRY = 0x0000040C,
            cOC_NETWARE_NDS_TREE = 0x0000040B, cOC_NETWARE_NDS_IMAGE = 0x0000040A, cOC_NETWARE_BINDERY = 0x00000409, cOC_BTRIEVE_OBJECT = 0x00000408,
            cOC_BTRIEVE_CONTAINER = 0x00000407, cOC_SET_OBJECT = 0x00000406, cOC_SET_CONTAINER = 0x00000405, cOC_GROUP = 0x00000404,
            cOC_USER = 0x00000403, cOC_FILE = 0x00000402, cOC_DIRECTORY = 0x00000401, cOC_VOLUME = 0x00000400, cOC_DRIVER_GUIEXT = 0x0000030E,
            cOC_DRIVER_CHREXT = 0x0000030D, cOC_DRIVER_SUPPORT = 0x0000030C, cOC_DRIVER_MACHINE = 0x0000030B, cOC_DRIVER_CLASS = 0x0000030A,
            cOC_DRIVER_EXTENSION = 0x00000309, cOC_DRIVER_ENCRYPTION = 0x00000308, cOC_DRIVER_COMPRESSION = 0x00000307, cOC_DRIVER_SERVICE = 0x00000306,
            cOC_DRIVER_LTF = 0x00000305, cOC_DRIVER_AUTOLOADER = 0x00000304, cOC_DRIVER_CONTROLLER = 0x00000303, cOC_DRIVER_DEVICE = 0x00000302,
            cOC_DRIVER_TRANSPORT = 0x00000301, cOC_DRIVER_DATASTREAM = 0x00000300, cOC_MAIL_CONTAINER = 0x00000206, cOC_USER_GROUP_CONTAINER = 0x00000205,
            cOC_MEDIA_CONTAINER = 0x00000204, cOC_JOB_CONTAINER = 0x00000203, cOC_SECURITY_CONTAINER = 0x00000202, cOC_NETWORK_CONTAINER = 0x00000201,
            cOC_HOME_CONTAINER = 0x00000200, cOC_STORAGE_CONTAINER = 0x00000104, cOC_STORAGE_OBJECT = 0x00000103, cOC_VIRTUAL_CONTAINER = 0x00000102,
            cOC_VIRTUAL_OBJECT = 0x00000101, cOC_SYSCONTAINER = 0x00000100, cOC_JOB = 0x00000004, cOC_DRIVER_CONTAINER = 0x00000003,
            cOC_DRIVER_OBJECT = 0x00000002, cOC_ROOT_OBJECT = 0x00000001,
            // Class ids the web application names. The three containers are the roots of the home,
            // network and security views, the device is the device driver, and the sub-clients that the
            // security container's sets hold are its users; the others are new ids from 0x700 up, clear
            // of every cOC_ value.
            DTB_CLASS_4MM = 0x00000700, DTB_CLASS_ARCHIVEGROUP = 0x00000701, DTB_CLASS_BACKUPSET = 0x00000702,
            DTB_CLASS_BT_ROOT = 0x00000703, DTB_CLASS_BT_SET = 0x00000704, DTB_CLASS_CLIENT = 0x00000705,
            DTB_CLASS_CLIENTS_GROUP = 0x00000706, DTB_CLASS_COLLECTION = 0x00000707, DTB_CLASS_CONFIG = 0x00000708,
            DTB_CLASS_CONFIG_KEY = 0x00000709, DTB_CLASS_CONFIG_ROOT = 0x0000070A, DTB_CLASS_CONFIG_VALUE = 0x0000070B,
            DTB_CLASS_CONTAINER = 0x0000070C, DTB_CLASS_CONTEXT = 0x0000070D, DTB_CLASS_DATABASE_FOLDER = 0x0000070E,
            DTB_CLASS_DATABASE_SET = 0x0000070F, DTB_CLASS_DEVICE = cOC_DRIVER_DEVICE, DTB_CLASS_DRIVER_FILTER = 0x00000711,
            DTB_CLASS_DRIVER_MONITOR = 0x00000712, DTB_CLASS_DRIVER_NETWORK_SERVICE = 0x00000713, DTB_CLASS_DRIVER_REMOTE_SERVICE = 0x00000714,
            DTB_CLASS_EXCH_SERVER = 0x00000715, DTB_CLASS_EXCH_STORE = 0x00000716, DTB_CLASS_FOLDER = 0x00000717,
            DTB_CLASS_FORMAT = 0x00000718, DTB_CLASS_GROUP_FOLDER = 0x00000719, DTB_CLASS_MANUAL = 0x0000071A,
            DTB_CLASS_MEDIAPOOL = 0x0000071B, DTB_CLASS_MEDIASET = 0x0000071C, DTB_CLASS_MSEX_DATABASE = 0x0000071D,
            DTB_CLASS_MSEX_DATAFILE = 0x0000071E, DTB_CLASS_MSEX_LOGFILE = 0x0000071F, DTB_CLASS_MSEX_MAILBOX = 0x00000720,
            DTB_CLASS_MSEX_MAILBOX_STORE = 0x00000721, DTB_CLASS_MSEX_PUBLIC_FOLDER = 0x00000722, DTB_CLASS_MSEX_ROOT = 0x00000723,
            DTB_CLASS_MSEX_SERVER = 0x00000724, DTB_CLASS_MSEX_SRVINFSTORE = 0x00000725, DTB_CLASS_MSEX_STORAGE_GROUP = 0x00000726,
            DTB_CLASS_MSSQL_DATABASE = 0x00000727, DTB_CLASS_MSSQL_DATAFILE = 0x00000728, DTB_CLASS_MSSQL_DIFF_JOB = 0x00000729,
            DTB_CLASS_MSSQL_FILEGROUP = 0x0000072A, DTB_CLASS_MSSQL_JOB = 0x0000072B, DTB_CLASS_MSSQL_LOGFILE = 0x0000072C,
            DTB_CLASS_MSSQL_LOG_JOB = 0x0000072D, DTB_CLASS_MSSQL_ROOT = 0x0000072E, DTB_CLASS_MSSQL_SERVER = 0x0000072F,
            DTB_CLASS_MSSQL_TABLE = 0x00000730, DTB_CLASS_NB_ROOT = 0x00000731, DTB_CLASS_NT_VOLUME = 0x00000732,
            DTB_CLASS_NW_CONTAINER = 0x00000733, DTB_CLASS_NW_DIRECTORY = 0x00000734, DTB_CLASS_NW_DIRTREE = 0x00000735,
            DTB_CLASS_NW_ROOT = 0x00000736, DTB_CLASS_NW_SERVER = 0x00000737, DTB_CLASS_NW_TREE = 0x00000738,
            DTB_CLASS_NW_VOLUME = 0x00000739, DTB_CLASS_REGISTRY = 0x0000073A, DTB_CLASS_REGISTRY_HIVE = 0x0000073B,
            DTB_CLASS_REGISTRY_KEY = 0x0000073C, DTB_CLASS_REGISTRY_VALUE = 0x0000073D, DTB_CLASS_RESTORESET = 0x0000073E,
            DTB_CLASS_SCHEDULETASK = 0x0000073F, DTB_CLASS_SECURITY_FOLDER = 0x00000740, DTB_CLASS_SQLDB_DATABASE = 0x00000741,
            DTB_CLASS_SQLDB_DATAFILE = 0x00000742, DTB_CLASS_SQLDB_FILEGROUP = 0x00000743, DTB_CLASS_SQLDB_INDEX = 0x00000744,
            DTB_CLASS_SQLDB_INSTANCE = 0x00000745, DTB_CLASS_SQLDB_LOGFILE = 0x00000746, DTB_CLASS_SQLDB_PARTITION = 0x00000747,
            DTB_CLASS_SQLDB_SCHEMA = 0x00000748, DTB_CLASS_SQLDB_SERVER = 0x00000749, DTB_CLASS_SQLDB_TABLE = 0x0000074A,
            DTB_CLASS_SQL_DATABASE = 0x0000074B, DTB_CLASS_SQL_DATAFILE = 0x0000074C, DTB_CLASS_SQL_FILEGROUP = 0x0000074D,
            DTB_CLASS_SQL_INDEX = 0x0000074E, DTB_CLASS_SQL_LOGFILE = 0x0000074F, DTB_CLASS_SQL_ROOT = 0x00000750,
            DTB_CLASS_SQL_SERVER = 0x00000751, DTB_CLASS_SQL_TABLE = 0x00000752, DTB_CLASS_STORAGEPOLICY = 0x00000753,
            DTB_CLASS_SUBCLIENT = cOC_USER, DTB_CLASS_SYSGRP = 0x00000755, DTB_CLASS_SYSTEM_STATE = 0x00000756,
            DTB_CLASS_TSE = 0x00000757, DTB_CLASS_USER_DIRECTORY = 0x00000758, DTB_CLASS_USER_FILE = 0x00000759,
            DTB_CLASS_USER_FOLDER = 0x0000075A, DTB_CLASS_VERIFYSET = 0x0000075B, DTB_CLASS_VIRGINMEDIAPOOL = 0x0000075C,
            DTB_CLASS_VSSWRITER = 0x0000075D, DTB_CLASS_ZONE = 0x0000075E, LOADER_MEDIACONTAINER = 0x0000075F,
            LOADER_MEDIADRIVE = 0x00000760, DTB_CLASS_HOME = cOC_HOME_CONTAINER, DTB_CLASS_NETWORK = cOC_NETWORK_CONTAINER,
            DTB_CLASS_SECURITY = cOC_SECURITY_CONTAINER
        }
        public enum cDTB_PID
        {
            /// <summary>
            /// cPID_SCHEDULE and cPID_SCHEDULE_START are the same value. cPID_SCHEDULE_COUNT is a
            /// count, not an ID.
            /// </summary>
            cPID_DRIVERS = 0x01000064, cPID_COMMTEST = 0x41000005, cPID_PINGTEST = 0x41000004, cPID_EQUIV = 0x4100000B,
            cPID_MEMBERS = 0x4100000A, cPID_GROUPS = 0x41000009, cPID_RIGHTS = 0x41000008, cPID_LOGIN_CONTROL = 0x01000006,
            cPID_TRUSTEE = 0x41000007, cPID_LOADER_STATUS = 0x11000036, cPID_LOADER_GEOMETRY = 0x11000031, cPID_LOADER_TEST = 0x4100001B,
            cPID_COMMAND = 0x01000021, cPID_AUDIT = 0x41000022, cPID_STORAGE = 0x41000013, cPID_CONNECTIONS = 0x4100001F, cPID_MEDIA_CONTROL = 0x01000014,
            cPID_DIAGNOSTICS = 0x41000002, cPID_SCHEDULE_END = 0x0100002E, cPID_SCHEDULE_COUNT = 0x00000002, cPID_SCHEDULE_START = 0x0100002D,
            cPID_SCHEDULE = 0x0100002D, cPID_LOGS = 0x01000003, cPID_RST_JOB_OPTIONS = 0x01000017, cPID_VER_JOB_OPTIONS = 0x01000016, cPID_BKP_JOB_OPTIONS = 0x01000015,
            cPID_SELECTION = 0x41000012, cPID_ADDRESS = 0x01000000, cPID_GENERIC = 0x41000001, cPID_NONE = 0,
            // Page ids the web application names. The last four are the ids of the pages that use them
            // (audit, loader status, ping, trustees); the others are new ids from 0x41000040 up.
            DTB_PID_JOB_VSSWRITERS = 0x41000040, DTB_PROP_MEMBERS_OF = 0x41000041, PID_PRINTER_PUB = 0x41000042, PID_PRINTER_PRI = 0x41000043,
            PID_PRINTING = 0x41000044, PID_SECURITY = 0x41000045, PID_SECURITY_EXTENTION = 0x41000046, PID_SECURITY_ADVANCED = 0x41000047,
            PID_TAPE_DRIVE = 0x41000048, PID_MEDIA_OPTIONS = 0x41000049, PID_TIME_SCHEDULE = 0x4100004A, PID_OBJECT = 0x4100004B,
            PID_ENGINE_STATUS = 0x4100004C, PID_TAPE_DEVICE = 0x4100004D, PID_DEFN_BACKUP = 0x4100004E, PID_DEFN_BACKUP_QUICK = 0x4100004F,
            PID_DEFN_BACKUP_STATUS = 0x41000050, PID_DEFN_RESTORE = 0x41000051, PID_DEFN_COPY = 0x41000052, PID_DEFN_TRASH = 0x41000053,
            PID_DEFN_VERIFY = 0x41000054, PID_DEFN_ERASE = 0x41000055, PID_DEFN_PRINT = 0x41000056, PID_DEFN_PRINT_REPORT = 0x41000057,
            DTB_PID_AUDITHIVE = cPID_AUDIT, DTB_PID_STATUS = cPID_LOADER_STATUS, PID_PING = cPID_PINGTEST, DTB_PROP_PERMISSIONS = cPID_TRUSTEE
        }
        public enum cDTB_SCHEDULE_AS
        {
            cST_FORCE = 0x00000080, cST_RUN_WARNING = 0x00000007, cST_YEARLY = 0x00000006, cST_MONTHLY = 0x00000005, cST_WEEKLY = 0x00000004,
            cST_DAILY = 0x00000003, cST_RUN_FAILED = 0x00000002, cST_RUN_COMPLETED = 0x00000001, cST_NONE = 0
        }
        public enum cDTB_SCHEDULE_TYPE
        {
            cSCHEDULE_CUSTOM = 10, cSCHEDULE_4 = 9, cSCHEDULE_6 = 8, cSCHEDULE_10 = 7, cSCHEDULE_11 = 6, cSCHEDULE_12 = 5, cSCHEDULE_GFS_20 = 4,
            cSCHEDULE_GFS_25 = 3, cSCHEDULE_GFS_30 = 2, cSCHEDULE_MANUAL = 1, cSCHEDULE_NONE = 0,
            // Schedule types the web application names. The wizard stores ONCE + 0 to ONCE + 8, so the
            // eight values after ONCE (22 to 29) are left free.
            DTB_SCHEDULE_TYPE_ANYTIME = 11, DTB_SCHEDULE_DAILY_FULL = 12, DTB_SCHEDULE_DAILY_INCR = 13, DTB_SCHEDULE_DAILY_DIFF = 14,
            DTB_SCHEDULE_WEEK_FULL = 15, DTB_SCHEDULE_WEEK_INCR = 16, DTB_SCHEDULE_WEEK_DIFF = 17, DTB_SCHEDULE_MONTH_FULL = 18,
            DTB_SCHEDULE_MONTH_INCR = 19, DTB_SCHEDULE_MONTH_DIFF = 20, DTB_SCHEDULE_TYPE_ONCE = 21
        }
        public enum cDTB_SECURITY_FLAG
        {
            /// <summary>
            /// DEFAULT_USER_RIGHTS is the six GEN bits from 0x01 to 0x20. GROUP drops ACCESS
            /// (0x01), and ALL adds SUPERVISOR (0x40). GEN_VIEW uses the sign bit, so it needs
            /// unchecked.
            /// </summary>
            cSS_DEFAULT_GROUP_RIGHTS = 0x0000003E, cSS_DEFAULT_USER_RIGHTS = 0x0000003F, cSS_DEFAULT_RIGHTS = 0x0000003F, cSS_ALL_RIGHTS = 0x0000007F,
            cSS_GEN_VIEW = unchecked((int)0x80000000), cSS_GEN_SUPERVISOR = 0x00000040, cSS_GEN_READ = 0x00000020, cSS_GEN_WRITE = 0x00000010,
            cSS_GEN_DELETE = 0x00000008, cSS_GEN_MODIFY = 0x00000004, cSS_GEN_CREATE = 0x00000002, cSS_GEN_ACCESS = 0x00000001
        }
        public enum cDTB_VIEWTYPE
        {
            /// <summary>
            /// The numbers are not contiguous in declaration order, and 12 and 13 are unused. Pass
            /// the value as is.
            /// </summary>
            cVT_SELECT_DEVICE = 9, cVT_SELECT_RESTORE = 8, cVT_SELECT_VERIFY = 7, cVT_SELECT_BACKUP = 6, cVT_SECURITY = 10, cVT_DEVICE = 5, cVT_QUEUE = 11,
            cVT_MEDIA = 4, cVT_JOB_RESTORE = 3, cVT_JOB_VERIFY = 2, cVT_JOB_BACKUP = 1, cVT_DATABASE = 14,
            // View types the web application names, each the type of the view name it is allocated under
            // (BACKUP, RESTORE, VERIFY, SELECT_*, DATABASE, MEDIA); GENERIC_FILESYS opens any of the
            // SELECT_ views and takes the first selection type.
            DTB_VIEWTYPE_JOBS = cVT_JOB_BACKUP, DTB_VIEWTYPE_BACKUPSET = cVT_JOB_BACKUP, DTB_VIEWTYPE_JOBS_QUALIFY = cVT_JOB_RESTORE,
            DTB_VIEWTYPE_RESTORESET = cVT_JOB_RESTORE, DTB_VIEWTYPE_JOBS_VERIFY = cVT_JOB_VERIFY, DTB_VIEWTYPE_VERIFYSET = cVT_JOB_VERIFY,
            DTB_VIEWTYPE_JOBS_BACKUP = cVT_SELECT_BACKUP, DTB_VIEWTYPE_JOBS_RESTORE = cVT_SELECT_RESTORE, DTB_VIEWTYPE_JOBS_VERIFICATION = cVT_SELECT_VERIFY,
            DTB_VIEWTYPE_USER = cVT_DATABASE, DTB_VIEWTYPE_ZONE = cVT_DATABASE, DTB_VIEW_JOBTABLE = cVT_MEDIA,
            DTB_VIEWTYPE_GENERIC_FILESYS = cVT_SELECT_BACKUP
        }
        public enum cDTB_WIZTYPE
        {
            cBKPWIZ_NETWORK = 4,
            cBKPWIZ_ALL_SERVERS = 3,
            cBKPWIZ_ALL_WORKSTATIONS = 2,
            cBKPWIZ_LOCAL = 1,
            cBKPWIZ_NONE = 0
        }
        public enum cWEB_ERROR
        {
            WEBERR_FILE_NOT_FOUND = 404,
            WEBERR_BROWSER_SUPPORT = 499,
            WEBERR_HELP_NOT_INSTALLED = 498,
            WEBERR_SERVER_NOT_INSTALLED = 102,
            WEBERR_KERNEL_INITIALIZE = 101,
            WEBERR_KERNEL_INITIALIZE_CRASH = 100,
            // The web application's names for the same three start-up failures.
            DTB_WEB_REGISTRY = WEBERR_SERVER_NOT_INSTALLED,
            DTB_WEB_SVC_FAIL = WEBERR_KERNEL_INITIALIZE,
            DTB_WEB_SVC_OTHERFAIL = WEBERR_KERNEL_INITIALIZE_CRASH
        }

        //============================
        // Public Structs
        //============================
        [StructLayout(LayoutKind.Sequential, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_OBJECT
        {
            /// <summary>
            /// The layout is sequential and packed at 1, so every offset must match the native record
            /// byte for byte. The fields from 0 to 76 are 20 uints.
            /// </summary>
            public uint objectId;
            public uint nextObjectId;
            public uint prevObjectId;
            public uint childObjectId;
            public uint parentObjectId;
            public uint firstInstanceId;
            public cDTB_CLASS classId;
            public uint flags;
            public uint attributes;
            public uint instanceCount;
            public uint childInstanceCount;
            public uint accessTime;
            public uint modifyTime;
            public uint createTime;
            public uint deleteTime;
            public uint backupTime;
            public uint loadedTime;
            public uint dataSize;
            public uint other1;
            public uint other2;
            /// <summary>
            /// Only byte 80 and byte 83 are named. Bytes 81 and 82 are held by _gap81 and keep
            /// whatever the native side writes.
            /// </summary>
            [MarshalAs(UnmanagedType.U1)]
            public byte filler;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] _gap81;
            [MarshalAs(UnmanagedType.U1)]
            public byte nameSpace;
            /// <summary>
            /// The name starts at 84 and is 256 characters in size. It is marshalled as a fixed
            /// in-place buffer, not as a pointer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string name;
        }

        //============================
        // Job Status structures.
        //============================
        [StructLayout(LayoutKind.Explicit, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_JSTINF_SUMMARY
        {
            [FieldOffset(0)]
            public uint jobStatus;
            [FieldOffset(4)]
            public uint jobFlags;
            [FieldOffset(8)]
            public uint flags;
            [FieldOffset(12)]
            public uint selectedSizeLo;
            [FieldOffset(16)]
            public uint selectedSizeHi;
            [FieldOffset(20)]
            public uint selectedCount;
            [FieldOffset(24)]
            public uint completedSizeLo;
            [FieldOffset(28)]
            public uint completedSizeHi;
            [FieldOffset(32)]
            public uint completedCount;
            [FieldOffset(36)]
            public uint failedSizeLo;
            [FieldOffset(40)]
            public uint failedSizeHi;
            [FieldOffset(44)]
            public uint failedCount;
            [FieldOffset(48)]
            public uint kbPerMinute;
            [FieldOffset(52)]
            public uint currentObjectId;
            [FieldOffset(56)]
            public uint jobStartTime;
            [FieldOffset(60)]
            public uint jobCurrentTime;
            [FieldOffset(64)]
            public uint jobEndTime;
            [FieldOffset(68)]
            public uint activeStreams;
            [FieldOffset(72)]
            public uint passNumber;
            [FieldOffset(76)]
            public uint numberPasses;
            [FieldOffset(80)]
            public uint passType;
        }

        [StructLayout(LayoutKind.Explicit, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_JSTINF_DEVICE
        {
            [FieldOffset(0)]
            public uint jobStatus;
            [FieldOffset(4)]
            public uint jobFlags;
            [FieldOffset(8)]
            public uint flags;
            [FieldOffset(12)]
            public uint kbPerMinute;
            [FieldOffset(16)]
            public uint currentObjectId;
            [FieldOffset(20)]
            public uint alertCode;
            [FieldOffset(24)]
            public uint maxStreams;
            [FieldOffset(28)]
            public uint activeStreams;
            [FieldOffset(32)]
            public uint elementIdLoaded;
        }

        [StructLayout(LayoutKind.Explicit, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_JSTINF_MEDIA
        {
            [FieldOffset(0)]
            public uint jobStatus;
            [FieldOffset(4)]
            public uint jobFlags;
            [FieldOffset(8)]
            public uint flags;
            [FieldOffset(12)]
            public uint selectedSizeLo;
            [FieldOffset(16)]
            public uint selectedSizeHi;
            [FieldOffset(20)]
            public uint selectedCount;
            [FieldOffset(24)]
            public uint completedSizeLo;
            [FieldOffset(28)]
            public uint completedSizeHi;
            [FieldOffset(32)]
            public uint completedCount;
            [FieldOffset(36)]
            public uint failedSizeLo;
            [FieldOffset(40)]
            public uint failedSizeHi;
            [FieldOffset(44)]
            public uint failedCount;
            [FieldOffset(48)]
            public uint kbPerMinute;
            [FieldOffset(52)]
            public uint currentObjectId;
        }

        [StructLayout(LayoutKind.Explicit, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_JSTINF_STREAM
        {
            [FieldOffset(0)]
            public uint jobStatus;
            [FieldOffset(4)]
            public uint jobFlags;
            [FieldOffset(8)]
            public uint flags;
            [FieldOffset(12)]
            public uint selectedSizeLo;
            [FieldOffset(16)]
            public uint selectedSizeHi;
            [FieldOffset(20)]
            public uint selectedCount;
            [FieldOffset(24)]
            public uint completedSizeLo;
            [FieldOffset(28)]
            public uint completedSizeHi;
            [FieldOffset(32)]
            public uint completedCount;
            [FieldOffset(36)]
            public uint failedSizeLo;
            [FieldOffset(40)]
            public uint failedSizeHi;
            [FieldOffset(44)]
            public uint failedCount;
            [FieldOffset(48)]
            public uint currentObjectId;
            [FieldOffset(52)]
            public uint currentDeviceObjectId;
        }

        /// <summary>
        /// The four parts sit back to back with no gaps. The summary holds 21 uints, so it is 84
        /// bytes and the device part starts at 84. The device part holds 9 uints, so it is 36 bytes
        /// and media starts at 120. Media holds 14 uints, 56 bytes, so stream starts at 176. If a
        /// part's field count changes, every offset after it must move.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_JSTINF
        {
            public cDTB_JSTINF_SUMMARY summary;
            /// <summary>
            /// 84 is the byte size of cDTB_JSTINF_SUMMARY, which is 21 fields of 4 bytes each.
            /// </summary>
            public cDTB_JSTINF_DEVICE device;
            /// <summary>
            /// 84 + 36 = 120, where 36 bytes is the 9 uints of cDTB_JSTINF_DEVICE.
            /// </summary>
            public cDTB_JSTINF_MEDIA media;
            /// <summary>
            /// 120 + 56 = 176, where 56 bytes is the 14 uints of cDTB_JSTINF_MEDIA.
            /// </summary>
            public cDTB_JSTINF_STREAM stream;
        }

        /// <summary>
        /// Passed as [In, Out] to DtbFormatAlert and [Out] to DtbGetAlertRequest. Since this is a
        /// class, the marshaller hands native code a pointer to a copy of this layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_ALERT
        {
            public uint alertCode;
            public uint alertFlags;
            public uint objectId1;
            public uint objectId2;
            public uint objectId3;
            /// <summary>
            /// The other field takes 252 bytes, matching cMAX_ALERT_INFO. 20 + 252 = 272, which is
            /// where alertTime begins.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 252)]
            public byte[] other;
            /// <summary>
            /// 272 follows directly from the 252-byte other field that starts at 20.
            /// </summary>
            public uint alertTime;
        }

        /// <summary>
        /// The layout is sequential and packed at 1, so the strings follow the ten 4-byte fields
        /// with no padding: className starts at 40 and name at 73.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_PRPGENERIC
        {
            public cDTB_CLASS classId;
            public uint effectiveRights;
            public uint attributes;
            public uint flags;
            public uint backupTime;
            public uint createTime;
            public uint deleteTime;
            public uint modifyTime;
            public uint accessTime;
            public uint dataSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
            public string className;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string name;
        }
        /// <summary>
        /// uniqueId starts at 24, so the Svc.XPTADDR at offset 4 has 20 bytes to itself. A larger
        /// XPTADDR would overlap uniqueId.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_PRPADDRESS
        {
            public uint xptType;
            [MarshalAs(UnmanagedType.Struct)]
            public Svc.XPTADDR address;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] uniqueId;
        }
        [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_PRPJOBOPTIONS
        {
            public uint numberPasses;
            public uint passDelay;
            public uint openMode;
            public uint jobOptions;
            /// <summary>
            /// 16 entries of 4 bytes take up offsets 16 to 79, matching cMAX_JOB_MEDIA = 16.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public uint[] mediaObjectId;
            /// <summary>
            /// Starts at 16 + 64 = 80, holds cMAX_JOB_DEVICE = 16 entries, and ends at 143.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public uint[] deviceObjectId;
            public uint minimumInstances;
            public uint daysSinceLastAccess;
            public uint autoFormatParentFolder;
            /// <summary>
            /// 156 + 256 = 412, which is where the password field starts.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string autoFormatName;
            /// <summary>
            /// 412 + 48 = 460, which is where compType starts.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
            public string autoFormatPassword;
            public uint compType;
            public uint encrType;
        }
        [Serializable, StructLayout(LayoutKind.Explicit, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_PRPLOGS
        {
            /// <summary>
            /// 64 time stamps, matching cMAX_LOGS.
            /// </summary>
            [FieldOffset(0)]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public uint[] time;
        }
        [StructLayout(LayoutKind.Explicit, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_PRPMEDIACONTROL
        {
            [FieldOffset(0)]
            public uint firstFormatTime;
            [FieldOffset(4)]
            public uint lastFormatTime;
            [FieldOffset(8)]
            public uint lastWriteTime;
            [FieldOffset(12)]
            public uint lastReadTime;
            [FieldOffset(16)]
            public uint mBytesRead;
            [FieldOffset(20)]
            public uint mBytesWritten;
            [FieldOffset(24)]
            public uint countRead;
            [FieldOffset(28)]
            public uint countWritten;
            [FieldOffset(32)]
            public uint expireTime;
            [FieldOffset(36)]
            public uint expireCount;
            [FieldOffset(40)]
            public uint numberSessions;
            [FieldOffset(44)]
            public uint currentKBytes;
            [FieldOffset(48)]
            public uint logicalFormatType;
            [FieldOffset(52)]
            public uint mediaClass;
            [FieldOffset(56)]
            public uint flags;
            [FieldOffset(60)]
            public uint mediaIdentifier;
            [FieldOffset(64)]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string volumeTag;
        }
        [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_PRPSET
        {
            /// <summary>
            /// 125 uints take 500 bytes, so otherInfo starts right at offset 500.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 125)]
            public uint[] objectId;
            /// <summary>
            /// 500 + 500 = 1000 bytes in total for the set.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 125)]
            public uint[] otherInfo;
        }
        [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_PRPLOGONCONTROL
        {
            public uint accountDisabled;
            public uint accountHasExpirationDate;
            public uint allowUserToChangePassword;
            public uint requirePassword;
            public uint limitGraceLogins;
            public uint graceLoginsAllowed;
            public uint forcePeriodicPasswordChange;
            public uint requireUniquePasswords;
            public uint numberOfConcurrentConnections;
            public uint minimumPasswordLength;
            public uint daysBetweenPasswordChange;
            public uint accountExpirationDate;
            public uint passwordExpirationDate;
            /// <summary>
            /// 16 uints from offset 52 end at 115, which is why remainingGraceLogins sits at 116.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public uint[] limitToNodeObjectId;
            public uint remainingGraceLogins;
            /// <summary>
            /// 120 + 48 = 168, which is where oldPassword starts.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
            public string password;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 480)]
            public string oldPassword;
        }
        [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_PRPSCHEDULE
        {
            public uint scheduleType;
            public uint lastRunTime;
            public uint startTime;
            public uint executorObjectId;
            /// <summary>
            /// 4 ushorts take 8 bytes, so nextSets follows at 24 and tapeType at 32.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public ushort[] tapeSets;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public ushort[] nextSets;
            /// <summary>
            /// 4 bytes, ending at 35. The four single-byte fields then fill bytes 36 to 39.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] tapeType;
            public byte endOfWeekDay;
            public byte dayOfWeekMask;
            public byte isBackup;
            public byte filler;
            /// <summary>
            /// The 3840-byte info block starts at 40.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3840)]
            public byte[] info;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 1), MiscellaneousBits(1)]
        public class cDTB_FILTER
        {
            /// <summary>
            /// 16 class IDs take up offsets 0 to 63, and browseMode follows at 64.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public uint[] classFilter;
            public uint browseMode;
            public uint flagsRequired;
            public uint flagsNotAllowed;
            public uint backupMode;
            public uint backupTimeOnOrAfter;
            public uint backupTimeOnOrBefore;
            public uint modifyMode;
            public uint modifyTimeOnOrAfter;
            public uint modifyTimeOnOrBefore;
            public uint createMode;
            public uint createTimeOnOrAfter;
            public uint createTimeOnOrBefore;
            public uint deleteMode;
            public uint deleteTimeOnOrAfter;
            public uint deleteTimeOnOrBefore;
            public uint accessMode;
            public uint accessTimeOnOrAfter;
            public uint accessTimeOnOrBefore;
            public uint sizeMode;
            public uint minSize;
            public uint maxSize;
            public uint instanceMode;
            public uint minInstances;
            public uint maxInstances;
            public uint attribRequired;
            public uint attribNotAllowed;
            public uint allowParents;
            public uint allowChildren;
            public uint nameMode;
            /// <summary>
            /// 180 + 256 = 436, which is where excludeName starts.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string includeName;
            /// <summary>
            /// 436 + 256 = 692, which is where the media ID list starts.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string excludeName;
            /// <summary>
            /// The filter holds 32 media IDs, twice the 16 that cMAX_JOB_MEDIA allows a job.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public uint[] mediaObjectId;
        }
   
        //============================================================================
        // Method:              DtbGetWizardMask
        // Description:     Returns a mask to use to select objects in the information
        //                  base.
        // Input:
        //      zoneName        Defines the wizard name e.g. all network servers
        // Output:
        //      mask            A mask to pass to the select object methods.
        // Return:      LE_OK
        //              LE_OBJECT_NOT_FOUND
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DtbGetWizardMask(string zoneName, ref uint mask);

        //============================================================================
        // Method:              DcsAllocateDevice
        // Description: Allocate a device structure for a catalog station calls.
        // Input:
        //      objectId        The object ID of the device
        //      hContext        Database context handle
        // Output:
        //      phDevice        Address of formatted information base device handle
        // Return:      LE_OK
        //              LE_NOT_FOUND
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DcsAllocateDevice(uint hContext, uint objectId, ref uint phDevice);

        //============================================================================
        // Method:              DcsReleaseDevice
        // Description: Release a device handle allocated by DcsAllocateDevice()
        // Input:
        //      hDevice     Device handle as returned by DcsAllocateDevice()
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DcsReleaseDevice(uint hDevice);

        //============================================================================
        // Method:              DcsRewind
        // Description: Rewind a device
        // Input:
        //      hDevice     Device handle as returned by DcsAllocateDevice()
        // Output:
        //      none
        // Return:      LE_OK if successful, LE_FAIL, LE_RD_DEV_NOT_READY, LE_PROG_ERROR
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DcsRewind(uint hDevice);

        //============================================================================
        // Method:              DcsFormat
        // Description: Format a media into a physical format.
        // Input:
        //      hDevice         device handle
        //      mediaLtfType    Logical format type
        //      mediaParentId   The parent id of the media
        // Output:
        //      mediaObjectId   The object ID of the new media
        // Return:      LE_OK
        //              LE_FAIL
        //              LE_MEM_REQUEST_DENIED       Cannot allocate enough memory.
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DcsFormat(uint hDevice, uint mediaLtfType, uint mediaParentId,
                StringBuilder mediaName, StringBuilder mediaPassword, ref uint mediaObjectId);

        //============================================================================
        // Method:              DcsCleanDevice
        // Return:      LE_FAIL
        //              LE_OK, the device has been cleaned.
        //              LE_DEVICE_NO_CLEANING_SDLT          When cleaning the drive it appears to be
        //                                                  an SDLT drive and SDLT drives should not be cleaned.
        //              LE_DEVICE_NO_CLEANING_MEDIA         No cleaning media is mounted
        //              LE_DEVICE_NO_CLEANING_NODRIVES      This device does not appear to contain drives.
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DcsCleanDevice(uint hDevice);

        //============================================================================
        // Method:              DcsEjectMagazine
        // Return:      LE_OK, the magazine has been ejected.
        //              LE_FAIL, request to eject a magazine was denied.
        //              LE_CD_NO_INSTALLED_MAGAZINE, no magazine has been installed.
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DcsEjectMagazine(uint hDevice);

        //============================================================================
        // Method:              DcsNeedsCleaning
        // Description:     Test a device to see if it needs cleaning
        // Input:
        //      hDevice     device handle
        // Output:
        //      needsCleaning 0  if the device does not need cleaning or doesn't have the ability
        //                to report that it needs cleaning
        //                1 if the device needs cleaning
        // Return:      LE_OK   if successful
        //              LE_FAIL,
        //              LE_EOF, no media is mounted
        //              LE_WR_DEV_NOT_READY, no media is mounted
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DcsNeedsCleaning(uint hDevice, ref uint needsCleaning);

        //============================================================================
        // Method:              DcsGetMediaInfo
        // Description:         Infers the present media information
        //
        // Input:
        //      hDevice         Device handle opened by the DcsAllocateDevice method.
        //      elementId       Reserved for future use
        // Output:
        //      mediaObjectId   The information base object ID of a media.
        //      mediaName       The media name.
        // Return:      LE_OK
        //              LE_FAIL
        //              LE_WR_DEV_NOT_READY     Media may not have yet spun up.
        //              LE_EOF, no media is mounted
        //              LE_PROG_INTERNAL_ERROR  Memory allocation failed.
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DcsGetMediaInfo(uint hDevice, uint elementId, ref uint mediaObjectId,
                    StringBuilder mediaName);

        //============================================================================
        // Method:              DcsEraseSecurity
        // Description:     Erases the media security data
        // Input:
        //      hDevice     device handle
        //      options     Erase options
        // Output:
        //      none
        // Return:      LE_OK   if successful
        //              LE_FAIL
        //              LE_RD_DEV_NOT_READY
        //              LE_WR_DEV_NOT_READY, no media is mounted
        //              LE_EOF, no media is mounted
        //              LE_DEVICE_WRITE_PROTECTED
        //              LE_DEVICE_NOT_LISTED
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DcsEraseSecurity(uint hDevice, uint options);

        //============================================================================
        // Method:              DcsErase
        // Description: This function will erase a magnetic media.
        // Input:
        //      hDevice     device handle
        // Output:
        //      none
        // Return:      LE_OK   if successful
        //              LE_FAIL
        //              LE_RD_DEV_NOT_READY
        //              LE_WR_DEV_NOT_READY, no media is mounted
        //              LE_EOF, no media is mounted
        //              LE_DEVICE_WRITE_PROTECTED
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DcsErase(uint hDevice);

        //============================================================================
        // Method:              DcsEject
        // Description: This function will eject the media in a magnetic tape drive.
        // Input:
        //      hDevice     device handle
        // Output:
        //      none
        // Return:      LE_OK, device was ejected.
        //              LE_FAIL General Failure
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DcsEject(uint hDevice);

        //============================================================================
        // Method:              DcsRetension
        // Description: Retension the tape during load.
        // Input:
        //      hDevice     device Handle as returned by DcsAllocateDevice()
        // Output:
        //      none
        // Return:      LE_OK   if successful, LE_FAIL, LE_RD_DEV_NOT_READY, LE_PROG_ERROR
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DcsRetension(uint hDevice);

        //============================================================================
        // Method:              DcsReset
        // Description: This function will reset the magnetic media drive.
        //      The device should have a tape loaded prior to its use.
        // Input:
        //      device Handle as returned by DcsAllocateDevice()
        // Output:
        //      none
        // Return:      LE_OK   if successful, LE_FAIL, LE_RD_DEV_NOT_READY, LE_PROG_ERROR
        //============================================================================
        [DllImport("twwinsup.dll")]
        public static extern uint DcsReset(uint hDevice);
    }
}
