using System;

namespace Backup
{
    /// <summary>
    /// Names the web application uses for DtbLoader values that this wrapper lacked.
    /// </summary>
    public partial class DtbLoader
    {
        /// <summary>
        /// The parameter and work-space slots of the operation header (pParams, workSpace).
        /// </summary>
        public enum DCS_OPERAION_ARGUMENTS : int
        {
            MAX_PARAMS = 8
        }

        /// <summary>
        /// Element error code of a failed load; any non-zero code is an error.
        /// </summary>
        public enum cDTB_LDROPERROR : int
        {
            DCSOPERROR_LOADFAIL = 1
        }
    }
}
