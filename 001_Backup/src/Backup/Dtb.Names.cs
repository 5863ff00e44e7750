using System;

namespace Backup
{
    /// <summary>
    /// Names the web application uses for Dtb values that this wrapper lacked. Each value is
    /// worked out from how the web application uses the name; where that is a value the wrapper
    /// already has, the name is defined as that value.
    /// </summary>
    public partial class Dtb
    {
        /// <summary>
        /// Success, in the three spellings the web application uses; the natives return 0.
        /// </summary>
        public const uint cERROR_SUCCESS = 0;
        public const uint DTB_ERROR_NONE = 0;
        public class cDTB_ERROR
        {
            public const uint DTB_ERROR_NONE = 0;
        }

        /// <summary>
        /// Results of the object lookups. The end of a walk is Svc.cTWERR_END; the invalid job
        /// count is a new code outside the cTWERR_ codes.
        /// </summary>
        public class DTB_DB_STATUS
        {
            public const uint DTB_STATUS_OK = 0;
            public const uint DTB_STATUS_INVALID_JOB_COUNT = 1000;
        }

        /// <summary>
        /// The INCLUDE bits are options of DtbGetObject and DtbGetChildObject, clear of the
        /// cGETOPTION_ bits; they are also ORed into the audit hive id, so they are bits that
        /// cHIVEID_AUDIT already holds. The OBJECT_FLAG bits are object flags, clear of the cEF_
        /// bits.
        /// </summary>
        public class DTB_FLAG
        {
            public const uint DTB_FLAG_INCLUDE_HIDDEN = 0x00000100;
            public const uint DTB_FLAG_INCLUDE_PRIVATE = 0x00000200;
            public const uint DTB_OBJECT_FLAG_PRIVATE = 0x00010000;
            public const uint DTB_OBJECT_FLAG_MAPPED = 0x00000200;
            public const uint DTB_OBJECT_FLAG_CLIENT_SELECTED = 0x00400000;
        }

        /// <summary>
        /// Object flag: the object was picked by browsing its instances. A new bit, clear of the
        /// cEF_ bits.
        /// </summary>
        public const uint cEF_OBJECT_BROWSED = 0x00800000;

        /// <summary>
        /// Object flags tested by the driver tree: a node is checked when the object or its
        /// children are selected, and only tree items are listed outside stand-alone mode.
        /// </summary>
        public class cDTB_OBJECT_FLAGS
        {
            public const uint DTB_OBJECT_FLAGS_CHECK_INDICATOR_BITS = cEF_OBJECT_SELECTED | cEF_CHILDREN_SELECTED;
            public const uint DTB_OBJECT_FLAGS_SELECT_TREE_ITEM = 0x00000400;
        }

        /// <summary>
        /// A protected object is shown read only.
        /// </summary>
        public class cDTB_OBJECTFLAG
        {
            public const uint DTB_OBJECTFLAG_PROTECTED = cEF_READONLY;
        }

        /// <summary>
        /// Options of DtbGetObject, DtbGetChildObject and DtbGetNextObject, clear of the
        /// cGETOPTION_ bits.
        /// </summary>
        public const uint DTB_GETF_METRICS = 0x00000008;
        public class cDTB_GET_BASE_OBJECT
        {
            public const uint DTB_GET_BASE_OBJECT_CHECKED = 0x00000010;
            public const uint DTB_GET_BASE_OBJECT_GLOBAL = 0x00000020;
        }

        /// <summary>
        /// Passed as the third argument of DtbSelectObject, where the other callers pass
        /// uint.MaxValue.
        /// </summary>
        public const uint DTB_PRORITY_VERYLOW = 0xFFFFFFFF;
        public class DTB_CLASSID
        {
            public const uint DTB_CLASSID_ANY = 0xFFFFFFFF;
        }

        /// <summary>
        /// Options of DtbGetDisplayPath.
        /// </summary>
        public class cDTB_GET_DISPLAY_PATH
        {
            public const uint GDP_HIDE_DOMAIN = 0x00000001;
            public const uint GDP_DEVICE_AND_HOST = 0x00000002;
        }

        /// <summary>
        /// The run choice of the job wizard. The write and verify choices are the cJF_ modes.
        /// </summary>
        public class cDTB_JOB_OPTIONS
        {
            public const uint DTB_OPT_NONE = 0;
            public const uint DTB_OPT_RUN_NOW = 1;
            public const uint DTB_OPT_RUN_SAVED = 2;
            public const uint DTB_OPT_RUN_SCHEDULED = 3;
        }
        public class cWIZARD_WHEN_TO_RUN_JOB
        {
            public const uint WIZARD_RUNOPTION_NOW = cDTB_JOB_OPTIONS.DTB_OPT_RUN_NOW;
            public const uint WIZARD_RUNOPTION_SCHEDULE = cDTB_JOB_OPTIONS.DTB_OPT_RUN_SCHEDULED;
        }

        /// <summary>
        /// Job option bit of a restore job, clear of the cJF_ bits.
        /// </summary>
        public class cDTB_JOBOPT_MEDIA
        {
            public const uint ALLOWRESTORE = 0x00400000;
        }

        /// <summary>
        /// Job states of the job status page. Idle and pause are the cJS_ states; the queue
        /// activities are new values above the cJS_ states.
        /// </summary>
        public class DTB_JS
        {
            public const uint ACTIVE_IDLE = cJS_NOT_RUNNING;
            public const uint ACT_PAUSE = cJS_PAUSED;
            public const uint ACT_QUEUE_HELD = 64;
            public const uint ACT_SCAN_JOBS = 65;
            public const uint ACT_MERGE_EXTRA = 66;
            public const uint ACT_SPLIT_EXTRA = 67;
            public const uint ACT_FAILED_MODS = 68;
            public const uint ACT_DBASE_CHECK = 69;
            public const uint ACT_RUN_PENDING = 70;
            public const uint ACT_STOP_PENDING = 71;
            public const uint ACT_ABORT_PENDING = 72;
        }

        /// <summary>
        /// Item ids of the job wizard pages; equal to Page_Wizard.WIZARD_ITEM.
        /// </summary>
        public class cDTB_PRPEXCHANGE
        {
            public const int DTB_CHANGE_JOB_NAME = 1;
            public const int DTB_CHANGE_JOB_DEVICE = 2;
            public const int DTB_CHANGE_JOB_WRITE = 4;
            public const int DTB_CHANGE_JOB_VERIFY = 5;
            public const int DTB_CHANGE_JOB_SCHEDULE = 6;
            public const int DTB_CHANGE_JOB_SELECT_FILE = 7;
        }

        /// <summary>
        /// Root of the user and group picker of the permissions page.
        /// </summary>
        public class cDTB_SERVER
        {
            public const uint DTB_SRVLOCAL = cOBJID_SECURITY;
        }

        /// <summary>
        /// Class ids, new, following the web application's cDTB_CLASS members.
        /// </summary>
        public class cDTB_OBJECTS
        {
            public const uint OBJ_PRINTER = 0x00000761;
        }
        /// <summary>
        /// The machines of the network container, from which a user may be let log on.
        /// </summary>
        public class cRDB_CLASSID
        {
            public const uint RDB_CLASSID_FILESERVER = (uint)cDTB_CLASS.cOC_DRIVER_MACHINE;
        }

        /// <summary>
        /// Options of DtbAddSimpleObject: a plain add.
        /// </summary>
        public class cDTB_ADD_PHASES
        {
            public const uint DTB_ADD_ADD = 0;
        }

        /// <summary>
        /// Day status that marks a run day in a schedule.
        /// </summary>
        public class cDTB_SCHEDULE_STATUS
        {
            public const uint DTB_SCHEDULE_STATUS_START = (uint)cDTB_SCHEDULE_AS.cST_DAILY;
        }

        /// <summary>
        /// Loader element ids below this are storage slots, the rest are drives: the last
        /// cMAX_LOADER_DEVICES of the cMAX_TOTAL_ELEMENTS elements.
        /// </summary>
        public class DTB_LDRELEMENTID
        {
            public const uint LDR_ELEMENT_DRIVEID_MIN = DtbLoader.cMAX_TOTAL_ELEMENTS - DtbLoader.cMAX_LOADER_DEVICES;
        }

        /// <summary>
        /// Sends a response that carries no other information.
        /// </summary>
        public static uint DtbSendAlertResponseWithInfo(uint hConn, uint hAlert, uint response)
        {
            uint otherInfo = 0;
            return DtbSendAlertResponseWithInfo(hConn, hAlert, response, ref otherInfo);
        }

        /// <summary>
        /// Licence warnings returned by DtbLogin with the cLF_ flags, in bits clear of them.
        /// </summary>
        public class cLOGINSTATUS_KEY
        {
            public const uint LS_KEY_EXPIRE_SOON = 0x00000020;
            public const uint LS_KEY_CONCURRENT_LIMIT = 0x00000040;
        }
    }
}
