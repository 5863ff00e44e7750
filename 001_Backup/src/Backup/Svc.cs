using System;
using System.Runtime.InteropServices;

namespace Backup
{
    public partial class Svc
    {
        /// <summary>
        /// Defines the transport address for PortCalls.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Pack = 1, CharSet = CharSet.Ansi)]
        public class XPTADDR
        {
            /// <summary>
            /// Pack = 1 with explicit offsets fixes the layout at 20 bytes: type at 0, net at 4 and
            /// a 12-byte inline array at 8.
            /// </summary>
            [FieldOffset(0)]
            public UInt32 type;
            [FieldOffset(4)]
            public UInt32 net;
            /// <summary>
            /// SizeConst fixes the inline array at 12 bytes; a managed array of any other length
            /// will not marshal to the expected layout.
            /// </summary>
            [FieldOffset(8)]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
            public byte[] addr;
        }

        /// <summary>
        /// A structure describing the connection information.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public class cCONNINFO
        {
            /// <summary>
            /// The hostname of the connection.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string hostName;

            /// <summary>
            /// Text describing what the connection is being used for.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string purpose;

            /// <summary>
            /// The two preceding 32-byte ByValTStr fields each reserve room for 31 characters plus
            /// a terminator, which is why this counter starts at 64; 31 matches cMAX_CONN_NAME.
            /// </summary>
            public UInt32 referenceCount;

            /// <summary>
            /// The source connection ID.
            /// </summary>
            public UInt32 srcConnection;

            /// <summary>
            /// The destination connection ID.
            /// </summary>
            public UInt32 dstConnection;

            /// <summary>
            /// The destination address.
            /// </summary>
            public XPTADDR dstAddress;

            /// <summary>
            /// Offsets from here run in 4-byte steps up to 204, so the native block this mirrors is
            /// 208 bytes; inserting or widening a field shifts every later offset and must match
            /// the native layout exactly.
            /// </summary>
            public UInt32 procState;

            public UInt32 connState;

            public UInt32 callNumber;

            public UInt32 validator;

            public UInt32 dbConnState;

            public UInt32 nextPacketId;

            public UInt32 sendNoTimeouts;

            public UInt32 sendDelay;

            public UInt32 maxLogPacketSize;

            public UInt32 maxPhyPacketSize;

            public UInt32 watchdogCount;

            public UInt32 retries;

            public UInt32 timeout;

            public UInt32 duplicates;

            public UInt32 outOfSequence;

            public UInt32 duplicateCalls;

            public UInt32 timeouts;

            public UInt32 sendNack;

            public UInt32 sendAck;

            public UInt32 sendInq;

            public UInt32 sendRquCount;

            public UInt32 sendSubPacket;

            public UInt32 sendErrors;

            public UInt32 recvNack;

            public UInt32 recvAck;

            public UInt32 recvInq;

            public UInt32 recvRquCount;

            public UInt32 recvSubPacket;
        }

        /// <summary>
        /// This describes the type of connection. 
        /// </summary>
        public enum cCONN : int
        {

            /// <summary>
            /// The connection is a pipe.
            /// </summary>
            cCS_CHANNEL = (0x100),

            /// <summary>
            /// A watchdog packet was dropped.
            /// </summary>
            cCS_WDOG_DROPPED = (0x80),

            /// <summary>
            /// This connection is being used for alerts.
            /// </summary>
            cCS_ALERT = (0x40),

            /// <summary>
            /// The connection is in use.
            /// </summary>
            cCS_INUSE = (0x20),

            /// <summary>
            /// The connection is closed.
            /// </summary>
            cCS_CLOSED = (0x10),

            /// <summary>
            /// The connection failed to be opened.
            /// </summary>
            cCS_FAILURE = (0x8),

            /// <summary>
            /// The connection is in a bind state. The endpoint is a well-known address.
            /// </summary>
            cCS_BIND = (0x4),

            /// <summary>
            /// Indicates that the connection is local. (For querying the the connection info and for dispatching packets.)
            /// </summary>
            cCS_LOCAL = (0x2),

            /// <summary>
            /// This indicates that the connection it the server connection.
            /// </summary>
            cCS_SERVER = (0x1)
        }


        public enum cINIT_TYPE : int
        {
            /// <summary>
            /// These values are passed unchanged to SvcInitialize and SvcDeinitialize; the
            /// unchecked casts let values with the top bit set fit the int base type as negative
            /// numbers.
            /// </summary>
            cINIT_TYPE_INSTALL_FULL = (unchecked((int)0xC0586BEC)),

            /// <summary>
            /// Svc for the install program on low memory systems.
            /// </summary>
            cINIT_TYPE_INSTALL_LOW = (unchecked((int)0x800063E8)),
            /// <summary>
            /// Low and full are plain bit masks below the sign bit, so no unchecked cast is needed.
            /// </summary>
            cINIT_TYPE_LOW = (0x5063E8),

            /// <summary>
            /// Full Svc.
            /// </summary>
            cINIT_TYPE_FULL = (0x7FFFFF)
        }


        /// <summary>
        /// Passed to SvcAllocateServiceConnection; the unchecked cast keeps the top-bit value
        /// inside the int base type.
        /// </summary>
        public enum cSVCID : int
        {

            /// <summary>
            /// Represents the database server.
            /// </summary>
            cSVCID_DATABASE = (unchecked((int)0xFF000201))
        }


        /// <summary>
        /// All bits set, so this equals uint.MaxValue.
        /// </summary>
        public const uint cNULLID = (0xFFFFFFFF);

        /// <summary>
        /// The maximum length of a connection name.
        /// </summary>
        public const uint cMAX_CONN_NAME =  (31);
        /// <summary>
        /// Held as a plain limit; nothing shown here enforces it.
        /// </summary>
        public const uint cMAX_OBJSET =  (125);

        /// <summary>
        /// No Errors.
        /// </summary>
        public const uint cTWERR_END =  (1);
        /// <summary>
        /// Error codes are uint constants, not an enum, so they compare directly against the UInt32
        /// results returned by the native calls.
        /// </summary>
        public const uint cTWERR_INVALID_COMMAND =  (24);
        public const uint cTWERR_INVALID_OBJECT_ID =  (60);
        public const uint cTWERR_INVALID_CONNECTION =  (28);
        public const uint cTWERR_DUPLICATE_OBJECT =  (54);
        public const uint cTWERR_ALERT_JOB_STATUS =  (177);
        public const uint cTWERR_SET_FULL =  (66);
        public const uint cTWERR_MEDIA_NOT_FOUND =  (84);
        public const uint cTWERR_FILE_NOT_FOUND =  (11);
        /// <summary>
        /// Held as a constant for comparison with the value that SvcGetBuildVersion returns.
        /// </summary>
        public const uint cUI_BUILD =  (399);
        /// <summary>
        /// These connection option bits are single-bit flags and can be ORed together into the
        /// options argument of the allocate calls.
        /// </summary>
        public const uint cCO_DATA =  (0x0001);
        public const uint cCO_LARGE_LOCAL =  (0x0002);
        public const uint cCO_LOCAL =  (0x0004);
        public const uint cCO_CHANNEL =  (0x0008);
        /// <summary>
        /// These day-boundary flags are distinct bits, so they can be combined into one mask.
        /// </summary>
        public const uint cDAY_WEEK_BEGIN =  (0x0001);
        public const uint cDAY_WEEK_END =  (0x0002);
        public const uint cDAY_MONTH_BEGIN =  (0x0004);
        public const uint cDAY_MONTH_END =  (0x0008);
        public const uint cDAY_YEAR_BEGIN =  (0x0010);
        public const uint cDAY_YEAR_END =  (0x0020);

        /// <summary>
        /// True.
        /// </summary>
        public const uint cTRUE =  (1);

        /// <summary>
        /// False.
        /// </summary>
        public const uint cFALSE =  (0);

        /// <summary>
        /// Each format value is the OR of one time flag and one date flag, for example fixed 0x24 =
        /// cTIMEFLAG_FIXED 0x20 | cDATEFLAG_FIXED 0x04, and long 0x09 = 0x08 | 0x01.
        /// </summary>
        public enum cDATE_TIME_FORMAT : int
        {

            /// <summary>
            /// Use fixed length date and time format.
            /// </summary>
            cFORMAT_FIXED = (0x24),

            /// <summary>
            /// Use a short date and time format.
            /// </summary>
            cFORMAT_SHORT = (0x12),

            /// <summary>
            /// Use a long date and time format.
            /// </summary>
            cFORMAT_LONG = (0x09),

            /// <summary>
            /// Time flags use bits 0x08 to 0x40 and date flags use bits 0x01 to 0x04, so one time
            /// flag and one date flag can be combined without collision.
            /// </summary>
            cTIMEFLAG_FIRST = (0x40),

            cTIMEFLAG_FIXED = (0x20),

            cTIMEFLAG_SHORT = (0x10),

            cTIMEFLAG_LONG = (0x08),

            cDATEFLAG_FIXED = (0x04),

            cDATEFLAG_SHORT = (0x02),

            cDATEFLAG_LONG = (0x01),

            // The web application's format names, each one of the combinations above: a date and
            // time, a time or a date alone, long (precise) or fixed-length (log and table columns).
            cDATE_TIME_STRING_FORMAT_DEFAULT = cFORMAT_SHORT,

            DF_DATE_TIME = cFORMAT_SHORT,

            DTF_DATE_TIME = cFORMAT_SHORT,

            DF_SHORT_TIME = cTIMEFLAG_SHORT,

            SVC_TIME_SHORT = cTIMEFLAG_SHORT,

            SVC_DATE_SHORT = cDATEFLAG_SHORT,

            TIM_FULL_DATETIME = cFORMAT_LONG,

            SVC_ABSOLUTE_DETAILED = cFORMAT_LONG,

            SVC_DATETIME_DMHMS_WDMY = cFORMAT_LONG,

            SVC_DATE_TIME_FORMAT_DATE_TIME_PRECISE_TZ = (cTIMEFLAG_LONG | cDATEFLAG_SHORT),

            STRING_FORMAT_DD_MMM_YYYY_HH_MM = cFORMAT_FIXED,

            TW_DATE_TIME_FORMAT_LOGGING = cFORMAT_FIXED
        }

        /// <summary>
        /// Defines the time elements of the date and time.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Pack = 1, CharSet = CharSet.Ansi)]
        public class cLOCALTIME
        {
            /// <summary>
            /// The year.
            /// </summary>
            [FieldOffset(0)]
            public UInt32 year;

            /// <summary>
            /// The month.
            /// </summary>
            [FieldOffset(4)]
            public UInt32 month;

            /// <summary>
            /// The day of the month.
            /// </summary>
            [FieldOffset(8)]
            public UInt32 day;

            /// <summary>
            /// The hour.
            /// </summary>
            [FieldOffset(12)]
            public UInt32 hour;

            /// <summary>
            /// The minute.
            /// </summary>
            [FieldOffset(16)]
            public UInt32 minute;

            /// <summary>
            /// The seconds.
            /// </summary>
            [FieldOffset(20)]
            public UInt32 second;

            /// <summary>
            /// The day of the week.
            /// </summary>
            [FieldOffset(24)]
            public UInt32 dayOfWeek;

            /// <summary>
            /// The day of the year.
            /// </summary>
            [FieldOffset(28)]
            public UInt32 dayOfYear;
        }

        /// <summary>
        /// Indicates the current state of the Svc Service.
        /// </summary>
        public enum cSVC_STATUS : int
        {

            /// <summary>
            /// The normal state - the app object is created, bound..
            /// </summary>
            cSVC_APP_RUNNING = (0xFF),

            /// <summary>
            /// The old application is running.
            /// </summary>
            cSVC_OLD_APP_RUNNING = (0xFE),

            /// <summary>
            /// The old service is running.
            /// </summary>
            cSVC_OLD_SVC_RUNNING = (0xFD),

            /// <summary>
            /// The service is paused.
            /// </summary>
            cSVC_PAUSED = (0x0007),

            /// <summary>
            /// THe service is idle and will pause when instructed.
            /// </summary>
            cSVC_PAUSE_PENDING = (0x0006),

            /// <summary>
            /// The SCM is communicating the service's desire to resume operation after having been paused.
            /// </summary>
            cSVC_CONTINUE_PENDING = (0x0005),

            /// <summary>
            /// The service is running.
            /// </summary>
            cSVC_RUNNING = (0x0004),

            /// <summary>
            /// The SCM is communicating the service's desire to stop.
            /// </summary>
            cSVC_STOP_PENDING = (0x0003),

            /// <summary>
            /// The SCM is communicating the service's desire to start.
            /// </summary>
            cSVC_START_PENDING = (0x0002),

            /// <summary>
            /// The service is stopped.
            /// </summary>
            cSVC_STOPPED = (0x0001)
        }


        /// <summary>
        /// Every import uses the default ANSI string marshaling and the default calling convention,
        /// and every call returns a UInt32 status that callers compare against the cTWERR
        /// constants.
        /// </summary>
        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcAllocateConnection(XPTADDR Address, string purpose, UInt32 options, ref UInt32 phConn);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcReleaseConnection(UInt32 hConn);

        /// <summary>
        /// phConn receives the handle only through the ref argument, so the caller must pass a
        /// variable.
        /// </summary>
        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcAllocateServiceConnection(string serviceName, Svc.cSVCID serviceId, string purpose, UInt32 options, ref UInt32 phConn);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcReleaseServiceConnection(UInt32 hConn);

        /// <summary>
        /// argC is passed separately from argV, so the caller must keep it equal to the array
        /// length.
        /// </summary>
        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcInitialize(Svc.cINIT_TYPE initType, UInt32 argC, string[] argV);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcDeinitialize(Svc.cINIT_TYPE initType);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcIsClientMode();

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcIsNetworkAvailable();

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetLocalSystemTime(ref UInt32 pTime);

        /// <summary>
        /// Output text is written into the caller's StringBuilder, so its capacity must be set
        /// before the call; no length is passed for this buffer.
        /// </summary>
        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetDateTimeString(UInt32 time, Svc.cDATE_TIME_FORMAT format, System.Text.StringBuilder pString);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcParseDateTimeString(UInt32 current, string dateString, string timeString, ref UInt32 timeValue);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcFormatDateTimeString(UInt32 timeValue, string fmt, System.Text.StringBuilder @string);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetDayOfWeek(UInt32 year, UInt32 month, UInt32 day, ref UInt32 dayOfWeek);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetDayOfWeekString(UInt32 dayOfWeek, UInt32 longShort, System.Text.StringBuilder @string);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetMonthString(UInt32 month, UInt32 longShort, System.Text.StringBuilder @string);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetTime(ref UInt32 seconds);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetNumberOfDaysInMonth(UInt32 year, UInt32 month, ref UInt32 daysInMonth);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetNumberOfDaysInYear(UInt32 year, ref UInt32 daysInYear);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetDayOfYear(UInt32 year, UInt32 month, UInt32 day, ref UInt32 dayOfYear);

        /// <summary>
        /// Marked Out only, so the instance's fields are filled in on return and whatever it held
        /// before is not sent to native code.
        /// </summary>
        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcConvertToLocalTime(uint srcTime, [MarshalAs(UnmanagedType.LPStruct)][Out()] Svc.cLOCALTIME local);

        /// <summary>
        /// Marked In and Out, so the fields are sent to native code and any changes are copied back
        /// into the same instance.
        /// </summary>
        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcConvertFromLocalTime([MarshalAs(UnmanagedType.LPStruct)][In()][Out()] Svc.cLOCALTIME local, ref UInt32 time);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetZoneName(System.Text.StringBuilder pZoneName);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetAddressString(XPTADDR address, System.Text.StringBuilder pProtocol, System.Text.StringBuilder pAddress);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcExpandString(System.Text.StringBuilder @string);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcTrim(System.Text.StringBuilder @string);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcParseDword(string pString, ref UInt32 pValue);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcLoadMessage(UInt32 groupId, string baseName, UInt32 versionId);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcUnloadMessage(UInt32 groupId);

        [DllImport("twWinSup.dll", EntryPoint = "SvcGetMessagePtr")]
        private static extern IntPtr NativeGetMessagePtr(UInt32 messageId);
        public static string SvcGetMessagePtr(UInt32 messageId)
        {
            // The default value is overwritten on the next line; the pointer is only read, never
            // stored, so nothing outlives the call.
            IntPtr tempPointer = default(IntPtr);
            tempPointer = NativeGetMessagePtr(messageId);
            // PtrToStringAnsi copies the native text into a new managed string and never frees the
            // source pointer, so the native side keeps ownership of the message buffer; a zero
            // pointer comes back as null rather than throwing.
            return Marshal.PtrToStringAnsi(tempPointer);
        }

        /// <summary>
        /// maxLen states the buffer size to native code and should not exceed the StringBuilder
        /// capacity.
        /// </summary>
        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetLoadableMessage(UInt32 messageId, UInt32 maxLen, System.Text.StringBuilder pString);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetErrorLoadableMessage(UInt32 errorCode, UInt32 maxLen, System.Text.StringBuilder pString);

        [DllImport("twWinSup.dll", EntryPoint = "SvcGetErrorMessagePtr")]
        private static extern IntPtr NativeGetErrorMessagePtr(UInt32 errorCode);
        public static string SvcGetErrorMessagePtr(UInt32 errorCode)
        {
            IntPtr tempPointer = default(IntPtr);
            tempPointer = NativeGetErrorMessagePtr(errorCode);
            // Same copy-out rule as SvcGetMessagePtr: the returned string is a managed copy, the
            // native buffer is not released here, and a zero pointer yields null.
            return Marshal.PtrToStringAnsi(tempPointer);
        }

        /// <summary>
        /// hContext carries the enumeration state; it starts from the value set by
        /// SvcFindFirstKeyInSection and is passed back on each following call.
        /// </summary>
        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcFindNextKeyInSection(UInt32 hProf, System.Text.StringBuilder pKey, System.Text.StringBuilder pValue, ref UInt32 hContext);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcFindFirstKeyInSection(UInt32 hProf, string pSection, System.Text.StringBuilder pKey, System.Text.StringBuilder pValue, ref UInt32 hContext);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcDeleteProfileKey(UInt32 hProf, string pSection, string pKey);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcDeleteProfileSection(UInt32 hProf, string pSection);

        /// <summary>
        /// maxSize bounds how much is written into pValue and should not exceed the StringBuilder
        /// capacity.
        /// </summary>
        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetProfileString(UInt32 hProf, string pSection, string pKey, string pDefValue, UInt32 maxSize, System.Text.StringBuilder pValue);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcPutProfileString(UInt32 hProf, string pSection, string pKey, string pValue);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetProfileDword(UInt32 hProf, string pSection, string pKey, UInt32 defValue, ref UInt32 pValue);

        /// <summary>
        /// The bool parameters marshal as 4-byte Win32 BOOL values by default.
        /// </summary>
        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcPutProfileDword(UInt32 hProf, string pSection, string pKey, bool hexOutput, UInt32 value);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetProfileWord(UInt32 hProf, string pSection, string pKey, UInt16 defValue, ref UInt16 pValue);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcPutProfileWord(UInt32 hProf, string pSection, string pKey, bool hexOutput, UInt16 value);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetProfileYesNo(UInt32 hProf, string pSection, string pKey, bool defValue, ref bool pValue);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcPutProfileYesNo(UInt32 hProf, string pSection, string pKey, bool value);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcOpenProfile(string pName, string pCommandLine, ref UInt32 hProf);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcCreateProfile(string pName, string pCommandLine, ref UInt32 hProf);

        /// <summary>
        /// Takes a save flag; SvcCloseProfile takes only the handle.
        /// </summary>
        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcCloseProfileEx(UInt32 hProf, bool saveFlag);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcCloseProfile(UInt32 hProf);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcPutCommandLineFromProfile(UInt32 hProf, System.Text.StringBuilder pCommandLine);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetCommandLineInProfile(UInt32 hProf, string pCommandLine);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetOemCompanyId(ref UInt32 oemCompany);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcCreateService(string pPath);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcDeleteService();

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcStartService(UInt32 argC, string[] argV);

        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcStopService();

        /// <summary>
        /// The result is written through ref into the enum, so status values not listed in
        /// cSVC_STATUS still arrive as their raw number.
        /// </summary>
        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetServiceStatus(ref Svc.cSVC_STATUS pServiceStatus);


        /// <summary>
        /// Gets the active connection count.
        /// </summary>
        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetActiveConnectionCount(ref uint count);

        /// <summary>
        /// Compare the returned build number with cUI_BUILD.
        /// </summary>
        [DllImport("twWinSup.dll")]
        public static extern UInt32 SvcGetBuildVersion(ref UInt32 build);


        /// <summary>
        /// This class has no StructLayout attribute, so it uses the default sequential layout.
        /// </summary>
        public class TWVariant
        {
            public UInt32 type;
            public UInt32 filler;
            public _tagVariantValue data;
        }
    }
}
