using System.Text;
using System.Runtime.InteropServices;

namespace Backup
{
    public partial class DtbLoader2
    {
        /// <summary>
        /// Binds the same native entry point as DtbLoader.DtbLdrGetElementOpStatus.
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

        #region cDTB_DCSIDT
        
        // Structure used to return  the media Id of a loaded media
        [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
        public class cDTB_DCSIDT
        {
            public DtbLoader.cDTB_DCSOPHDR  header;           // Must be the first element in the struct.
            public uint           notInDatabase;
            public uint           mediaObjectId;    // A number that identifies a media.
            /// <summary>
            /// ANSI ByValTStr with SizeConst 255 holds at most 254 characters plus the terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
            public string mediaName;
        }
        
        #endregion

        #region cDTB_DCSFMT

        /// <summary>
        /// logicalFormat follows the 21600-byte header. In the fixed-size strings, mediaName keeps
        /// at most 63 characters and mediaPassword at most 47.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Sequential, Pack=1)]
        public class cDTB_DCSFMT
        {
            public DtbLoader.cDTB_DCSOPHDR  header;                   // Must be the first element in the struct.
            public uint           logicalFormat;            // The format type
            public uint           mediaFolderId;            // This comes from the database, Zero if new media being formatted.
            
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]            
            public string mediaName;                     // This comes from the database, NULL string if new media being formatted.
            
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
            public string mediaPassword;                  // This comes from the database, NULL string if new media being formatted.
        }
        #endregion

        #region cDTB_DCSERS

        [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
        public class cDTB_DCSERS
        {
            public DtbLoader.cDTB_DCSOPHDR  header;                   // Must be the first element in the struct.
        }
        
        #endregion

        #region cDTB_DCSIMP

        /// <summary>
        /// mediaFolderId starts at byte 21600, and mediaPassword holds at most 47 ANSI characters.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Sequential, Pack=1)]
        public class cDTB_DCSIMP
        {
            public DtbLoader.cDTB_DCSOPHDR  header;                   // Must be the first element in the struct.
            public uint           mediaFolderId;            // This comes from the database, Zero if new media being formatted.
           
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]           
            public string mediaPassword;                  // This comes from the database, NULL string if new media being formatted.
        }
        #endregion

        #region cDTB_DCSRTN

        [StructLayoutAttribute(LayoutKind.Sequential,Pack=1)]
        public class cDTB_DCSRTN
        {
            public DtbLoader.cDTB_DCSOPHDR  header;                   // Must be the first element in the struct.
        }
        
        #endregion

        #region cDTB_DCSCLN

        [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
        public class cDTB_DCSCLN
        {
            public DtbLoader.cDTB_DCSOPHDR  header;                   // Must be the first element in the struct.
        }
        
        #endregion

        #region cDTB_DCSRWD
        
        [StructLayoutAttribute(LayoutKind.Sequential, Pack=1)]
        public class cDTB_DCSRWD
        {
            public DtbLoader.cDTB_DCSOPHDR  header;                   // Must be the first element in the struct.
        }
        #endregion

        #region cDTB_DCSRDB
        
        /// <summary>
        /// lastTimeStamp and options follow the header at bytes 21600 and 21604. This options field
        /// is separate from header.options.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Sequential, Pack=1)]
        public class cDTB_DCSRDB
        {
            public DtbLoader.cDTB_DCSOPHDR  header;              // Must be the first element in the struct.
            public uint           lastTimeStamp;       // The time of the last import or database update
            public uint           options;             // Some options
        };

        #endregion
    }
}
