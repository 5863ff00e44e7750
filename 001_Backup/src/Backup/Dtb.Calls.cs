namespace Backup
{
    /// <summary>
    /// Managed forms of the context and class queries (Module.DtbGetContextInfo,
    /// Module.DtbGetClassInfo). Each returns the native result.
    /// </summary>
    public unsafe partial class Dtb
    {
        /// <summary>
        /// Fills menuBits with the object's context menu bytes, indexed by the cCM_* values (up to
        /// cMAX_CONTEXT_ITEMS); a non-zero byte enables that item.
        /// </summary>
        public static uint DtbGetContextMenuBits(uint hContext, uint objectId, byte[] menuBits)
        {
            tagCONTEXTINFO info = new tagCONTEXTINFO();
            uint rc = Module.DtbGetContextInfo(hContext, objectId, &info);
            for (int i = 0; i < menuBits.Length && i < cMAX_CONTEXT_ITEMS; i++)
                menuBits[i] = info.menuBits[i];
            return rc;
        }

        /// <summary>
        /// Fills classIds with the classes that may be created under the object, 0-terminated (at
        /// most 32).
        /// </summary>
        public static uint DtbGetContextNewClassIds(uint hContext, uint objectId, uint[] classIds)
        {
            tagCONTEXTINFO info = new tagCONTEXTINFO();
            uint rc = Module.DtbGetContextInfo(hContext, objectId, &info);
            for (int i = 0; i < classIds.Length && i < 32; i++)
                classIds[i] = info.newClassIds[i];
            return rc;
        }

        /// <summary>
        /// Sets name to the class's display name; on failure name is left as it was.
        /// </summary>
        public static uint DtbGetClassName(uint hContext, uint classId, ref string name)
        {
            _tagDBCLASSINFO info = new _tagDBCLASSINFO();
            uint rc = Module.DtbGetClassInfo(hContext, classId, &info);
            if (rc == 0)
                name = new string(info.className);
            return rc;
        }
    }
}
