using System;
using System.Runtime.InteropServices;

namespace Backup
{
    /// <summary>
    /// Forms of the Dtb2 calls that the web application uses and this wrapper lacked, built on
    /// the existing natives.
    /// </summary>
    public partial class Dtb2
    {
        /// <summary>
        /// Writes the loader status through the pointer form of DtbPutProperty, with the property
        /// id and 3996-byte size the matching DtbGetProperty uses.
        /// </summary>
        public static unsafe uint DtbPutProperty(uint hContext,
                                                 uint objectId,
                                                 cDTB_PRP_LOADER_STATUS property)
        {
            IntPtr buffer = Marshal.AllocHGlobal(3996);
            try
            {
                Marshal.StructureToPtr(property, buffer, false);
                return DtbPutProperty(hContext, objectId, 285212726u, 3996u,
                                      (_tagPRP_LOADER_STATUS*)buffer);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
