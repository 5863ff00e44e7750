using System;

namespace Backup
{
    /// <summary>
    /// Instance flags the web application tests, in bits clear of the cIF_ verify flags.
    /// </summary>
    public partial class Dtb2OBJINS
    {
        public partial class cDTB_OBJINS
        {
            public const byte INSTANCE_COMPLETE = 0x10;
            public const byte INSTANCE_INCOMPLETE = 0x20;
        }
    }
}
