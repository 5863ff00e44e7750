/*
 * Members each tab page implements: a tab name and an image URL.
 */
using System;

namespace Backup.Tabs
{
    public interface Tab_Page
    {
        String GetTabName();
        String GetImageUrl();
    }
}
