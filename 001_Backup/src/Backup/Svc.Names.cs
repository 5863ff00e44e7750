using System;

namespace Backup
{
    /// <summary>
    /// Names the web application uses for Svc values that this wrapper holds under other names or
    /// lacked; each is joined to the wrapper's own value where one exists.
    /// </summary>
    public partial class Svc
    {
        /// <summary>
        /// Error codes as an enum, so results can be cast to it and back; the values are the
        /// cTWERR_ codes.
        /// </summary>
        public enum cERROR : uint
        {
            ERR_NOT_CONNECTED = cTWERR_INVALID_CONNECTION
        }

        /// <summary>
        /// Success is 0. A missing context is reported as an invalid connection.
        /// </summary>
        public const uint S_OK = 0;
        public enum cSVCERROR : uint
        {
            SUCCESS = 0,
            OBJ_BAD_CONTEXT = cTWERR_INVALID_CONNECTION
        }

        /// <summary>
        /// The login page looks for servers of the service it logs in to.
        /// </summary>
        public const int SVCID_DISCOVERY_MASK = (int)cSVCID.cSVCID_DATABASE;

        /// <summary>
        /// Buffer length for a loadable message read into a StringBuilder.
        /// </summary>
        public class cSizes
        {
            public const int cURLMAXLEN = 2048;
        }
    }
}
