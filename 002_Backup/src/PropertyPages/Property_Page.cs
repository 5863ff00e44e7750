/*
 * Members each property page implements: get, put and cancel calls on an object id within a
 * context, plus name and id.
 */
using System;

namespace Backup.PropertyPages
{
    public interface Property_Page
    {
        void GetProperty(Global pApp, uint hContext, uint objectId, bool readonlyFlag);
        void PutProperty(Global pApp, uint hContext, uint objectId, uint other);
        void OnCancel(Global pApp, uint hContext, uint objectId);
        String GetPropertyName();
        Dtb.cDTB_PID GetPropertyId();
    }
}
