/*
 * Maps backup database object classes and a flag bit to numbered icon images, and maps menu
 * message ids to button image paths. GetImageId picks an IMAGEID value, first from one flag bit
 * and then from the object class. GetImageUrl turns that number into a relative gif path, so the
 * numeric values of IMAGEID also act as image file names. GetMenuImage is separate from the other
 * two and returns fixed paths, choosing a disabled variant for some commands. All members are
 * static and keep no state, so they can be called in any order.
 */
namespace Backup.Components
{
public class ImageClass
{

    /// <summary>
    /// Returns an IMAGEID value as an int. Bit 0x80 of flags overrides the class entirely.
    /// Otherwise the class decides through a many-to-one table, and any class not listed falls back
    /// to the file image. GetImageUrl builds its file name from this result.
    /// </summary>
    public static int GetImageId (Dtb.cDTB_CLASS classId, uint flags)
    {
        int imageId = (int)IMAGEID.BI_OPEN_FOLDER;
        // Only bit 0x80 is tested and the other bits are ignored. Example: flags 0x81 gives
        // BI_CLUSTER (40) whatever the class, while flags 0x7F goes on to the class switch.
        if ((flags & 0x80) != 0)
        {
            imageId = (int)IMAGEID.BI_CLUSTER;
        }
        else
        {
            // C# rejects duplicate case labels, so each class can appear in only one case. Every
            // section ends in break because C# allows no fall-through. Several labels stacked on
            // one section give those classes the same icon.
            switch (classId)
            {
                // Ordinary files and user files share BI_FILE (3), the same image the default
                // branch uses.
                case Dtb.cDTB_CLASS.cOC_FILE:
                case Dtb.cDTB_CLASS.DTB_CLASS_USER_FILE:
                    imageId = (int)IMAGEID.BI_FILE;
                    break;
                // Contexts get the volume image (6), so a context and a volume look alike wherever
                // this icon is shown.
                case Dtb.cDTB_CLASS.DTB_CLASS_CONTEXT:
                case Dtb.cDTB_CLASS.cOC_VOLUME:
                    imageId = (int)IMAGEID.BI_VOLUME;
                    break;
                case Dtb.cDTB_CLASS.cOC_JOB_BACKUP:
                    imageId = (int)IMAGEID.BI_BACKUP_JOB;
                    break;
                case Dtb.cDTB_CLASS.cOC_JOB_RESTORE:
                    imageId = (int)IMAGEID.BI_RESTORE_JOB;
                    break;
                case Dtb.cDTB_CLASS.cOC_JOB_VERIFY:
                    imageId = (int)IMAGEID.BI_VERIFY_JOB;
                    break;
                case Dtb.cDTB_CLASS.cOC_MEDIA:
                    imageId = (int)IMAGEID.BI_MEDIA;
                    break;
                case Dtb.cDTB_CLASS.DTB_CLASS_NETWORK:
                    imageId = (int)IMAGEID.BI_NETWORK;
                    break;
                case Dtb.cDTB_CLASS.cOC_USER:
                    imageId = (int)IMAGEID.BI_USER;
                    break;
                case Dtb.cDTB_CLASS.cOC_GROUP:
                    imageId = (int)IMAGEID.BI_GROUP;
                    break;
                case Dtb.cDTB_CLASS.cOC_MAIL:
                    imageId = (int)IMAGEID.BI_MAIL;
                    break;
                // Driver images
                case Dtb.cDTB_CLASS.cOC_DRIVER_DATASTREAM:
                    imageId = (int)IMAGEID.BI_DRIVER_DATASTREAM;
                    break;
                case Dtb.cDTB_CLASS.cOC_DRIVER_TRANSPORT:
                    imageId = (int)IMAGEID.BI_DRIVER_TRANSPORT;
                    break;
                case Dtb.cDTB_CLASS.cOC_DRIVER_DEVICE:
                    imageId = (int)IMAGEID.BI_DRIVER_DEVICE;
                    break;
                case Dtb.cDTB_CLASS.cOC_DRIVER_CONTROLLER:
                    imageId = (int)IMAGEID.BI_DRIVER_CONTROLLER;
                    break;
                case Dtb.cDTB_CLASS.cOC_DRIVER_AUTOLOADER:
                    imageId = (int)IMAGEID.BI_DRIVER_AUTOLOADER;
                    break;
                case Dtb.cDTB_CLASS.cOC_DRIVER_LTF:
                    imageId = (int)IMAGEID.BI_DRIVER_LTF;
                    break;
                // The three service classes collapse onto BI_DRIVER_SERVICE (25).
                case Dtb.cDTB_CLASS.cOC_DRIVER_SERVICE:
                case Dtb.cDTB_CLASS.DTB_CLASS_DRIVER_NETWORK_SERVICE:
                case Dtb.cDTB_CLASS.DTB_CLASS_DRIVER_REMOTE_SERVICE:
                    imageId = (int)IMAGEID.BI_DRIVER_SERVICE;
                    break;
                case Dtb.cDTB_CLASS.cOC_DRIVER_COMPRESSION:
                    imageId = (int)IMAGEID.BI_DRIVER_COMPRESSION;
                    break;
                case Dtb.cDTB_CLASS.cOC_DRIVER_ENCRYPTION:
                    imageId = (int)IMAGEID.BI_DRIVER_ENCRYPTION;
                    break;
                // Extension, filter and monitor drivers share BI_DRIVER_EXTENSION (29).
                case Dtb.cDTB_CLASS.cOC_DRIVER_EXTENSION:
                case Dtb.cDTB_CLASS.DTB_CLASS_DRIVER_FILTER:
                case Dtb.cDTB_CLASS.DTB_CLASS_DRIVER_MONITOR:
                    imageId = (int)IMAGEID.BI_DRIVER_EXTENSION;
                    break;
                case Dtb.cDTB_CLASS.cOC_DRIVER_MACHINE:
                    imageId = (int)IMAGEID.BI_DRIVER_MACHINE;
                    break;
                // Registry images
                case Dtb.cDTB_CLASS.DTB_CLASS_REGISTRY:
                case Dtb.cDTB_CLASS.DTB_CLASS_REGISTRY_KEY:
                case Dtb.cDTB_CLASS.DTB_CLASS_REGISTRY_HIVE:
                case Dtb.cDTB_CLASS.DTB_CLASS_REGISTRY_VALUE:
                case Dtb.cDTB_CLASS.DTB_CLASS_SYSTEM_STATE:
                case Dtb.cDTB_CLASS.DTB_CLASS_CONFIG_ROOT:
                case Dtb.cDTB_CLASS.DTB_CLASS_CONFIG_KEY:
                case Dtb.cDTB_CLASS.DTB_CLASS_CONFIG_VALUE:
                    imageId = (int)IMAGEID.BI_REGISTRY;
                    break;
                // NetWare Bindery images
                case Dtb.cDTB_CLASS.DTB_CLASS_NB_ROOT:
                    imageId = (int)IMAGEID.BI_NETWARE_BINDERY;
                    break;
                // NetWare NDS images
                case Dtb.cDTB_CLASS.DTB_CLASS_NW_ROOT:
                case Dtb.cDTB_CLASS.DTB_CLASS_NW_TREE:
                case Dtb.cDTB_CLASS.DTB_CLASS_NW_SERVER:
                case Dtb.cDTB_CLASS.DTB_CLASS_NW_VOLUME:
                case Dtb.cDTB_CLASS.DTB_CLASS_NW_DIRTREE:
                case Dtb.cDTB_CLASS.DTB_CLASS_NW_DIRECTORY:
                    imageId = (int)IMAGEID.BI_NETWARE_NDS;
                    break;
                // Btrieve images
                case Dtb.cDTB_CLASS.DTB_CLASS_BT_ROOT:
                    imageId = (int)IMAGEID.BI_BTRIEVE;
                    break;
                case Dtb.cDTB_CLASS.DTB_CLASS_BT_SET:
                    imageId = (int)IMAGEID.BI_BTRIEVE_SET;
                    break;
                // Database objects and NT volumes both map to BI_DATABASE (33), not to the volume
                // image.
                case Dtb.cDTB_CLASS.cOC_DATABASE:
                case Dtb.cDTB_CLASS.DTB_CLASS_NT_VOLUME:
                    imageId = (int)IMAGEID.BI_DATABASE;
                    break;
                case Dtb.cDTB_CLASS.DTB_CLASS_HOME:
                    imageId = (int)IMAGEID.BI_HOME;
                    break;
                case Dtb.cDTB_CLASS.DTB_CLASS_SECURITY:
                    imageId = (int)IMAGEID.BI_SECURITY;
                    break;
                case Dtb.cDTB_CLASS.cOC_USER_GROUP_CONTAINER:
                    imageId = (int)IMAGEID.BI_USER_GROUP_CONTAINER;
                    break;
                // Container-like classes, from plain folders and directories to the manual class,
                // all use BI_FOLDER (2).
                case Dtb.cDTB_CLASS.DTB_CLASS_FOLDER:
                case Dtb.cDTB_CLASS.DTB_CLASS_DATABASE_FOLDER:
                case Dtb.cDTB_CLASS.DTB_CLASS_DATABASE_SET:
                case Dtb.cDTB_CLASS.DTB_CLASS_SECURITY_FOLDER:
                case Dtb.cDTB_CLASS.DTB_CLASS_USER_FOLDER:
                case Dtb.cDTB_CLASS.DTB_CLASS_GROUP_FOLDER:
                case Dtb.cDTB_CLASS.cOC_DIRECTORY:
                case Dtb.cDTB_CLASS.DTB_CLASS_CONTAINER:
                case Dtb.cDTB_CLASS.DTB_CLASS_NW_CONTAINER:
                case Dtb.cDTB_CLASS.DTB_CLASS_USER_DIRECTORY:
                case Dtb.cDTB_CLASS.DTB_CLASS_MANUAL:
                    imageId = (int)IMAGEID.BI_FOLDER;
                    break;
                // MSSQL images
                case Dtb.cDTB_CLASS.DTB_CLASS_MSSQL_ROOT:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSSQL_SERVER:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSSQL_DATABASE:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSSQL_FILEGROUP:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSSQL_DATAFILE:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSSQL_LOGFILE:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSSQL_TABLE:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSSQL_JOB:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSSQL_DIFF_JOB:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSSQL_LOG_JOB:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQL_SERVER:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQL_DATABASE:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQL_DATAFILE:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQL_LOGFILE:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQL_FILEGROUP:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQL_TABLE:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQL_INDEX:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQLDB_SERVER:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQLDB_INSTANCE:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQLDB_DATABASE:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQLDB_SCHEMA:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQLDB_DATAFILE:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQLDB_LOGFILE:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQLDB_FILEGROUP:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQLDB_PARTITION:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQLDB_TABLE:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQLDB_INDEX:
                case Dtb.cDTB_CLASS.DTB_CLASS_SQL_ROOT:
                    imageId = (int)IMAGEID.BI_MSQL;
                    break;
                // MSEX images
                case Dtb.cDTB_CLASS.DTB_CLASS_MSEX_ROOT:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSEX_SERVER:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSEX_SRVINFSTORE:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSEX_DATABASE:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSEX_DATAFILE:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSEX_LOGFILE:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSEX_MAILBOX:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSEX_STORAGE_GROUP:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSEX_PUBLIC_FOLDER:
                case Dtb.cDTB_CLASS.DTB_CLASS_MSEX_MAILBOX_STORE:
                case Dtb.cDTB_CLASS.DTB_CLASS_EXCH_SERVER:
                case Dtb.cDTB_CLASS.DTB_CLASS_EXCH_STORE:
                    imageId = (int)IMAGEID.BI_MEXC;
                    break;
                // Any class without a case here gets the file image (3) rather than an error,
                // including any value later added to cDTB_CLASS.
                default:
                    imageId = (int)IMAGEID.BI_FILE;
                    break;
            }                                                                         
        }

        return imageId;

    }

    /// <summary>
    /// Builds a relative path of the form Images/image_&lt;id&gt;.gif from the number GetImageId
    /// returns. A matching gif is therefore needed for every value that method can produce.
    /// Example: cOC_MEDIA with flags 0 gives 15, so the path is "Images/image_15.gif".
    /// </summary>
    public static string GetImageUrl(Dtb.cDTB_CLASS classId, uint flags, bool selected)
    {
        // int.ToString writes the plain decimal value with no padding, so id 3 becomes
        // "image_3.gif", not "image_03.gif".
        string strImageUrl = "Images/" + "image_" + GetImageId(classId, flags).ToString() + ".gif";

        return strImageUrl;
    }

    /// <summary>
    /// Returns the image path for a menu command id. Commands written with a ternary have a paired
    /// file with a _dis suffix and pick it when enabledState is false. The other commands ignore
    /// enabledState and return the same image in both states. Unknown ids fall back to
    /// Images/button_1.gif, which several listed commands also use.
    /// </summary>
    public static string GetMenuImage(uint msgId, bool enabledState)
    {
        // The UI.STR_MENU_ values must be compile-time constants with distinct values, because
        // switch labels must be constant and C# rejects two labels with the same value.
        switch (msgId)
        {
            case UI.STR_MENU_NEW:
                // Example: STR_MENU_NEW with enabledState false returns
                // "Images/newobject_dis.gif".
                return (enabledState) ? "Images/newobject.gif" : "Images/newobject_dis.gif";
            case UI.STR_MENU_NEW_AGENT:
                return "Images/button_1.gif";
            case UI.STR_MENU_DELETE:
                return "Images/button_20.gif";
            case UI.STR_MENU_REPORT:
                return "Images/report.gif";
            case UI.STR_MENU_UPDATE:
                return (enabledState) ? "Images/button_4.gif" : "Images/button_4_dis.gif";
            case UI.STR_MENU_LOGOUT:
                return "Images/logout.gif";
            case UI.STR_MENU_EXIT:
                return "Images/exit.gif";
            case UI.STR_MENU_COPY:
                return (enabledState) ? "Images/CopyObject.gif" : "Images/CopyObject_dis.gif";
            case UI.STR_MENU_PASTE:
                return (enabledState) ? "Images/paste.gif" : "Images/paste_dis.gif";
            case UI.STR_MENU_MOVE:
                return "Images/MoveObject.gif";
            case UI.STR_MENU_FIND:
                return (enabledState) ? "Images/button_3.gif" : "Images/button_3_dis.gif";
            case UI.STR_MENU_ARRANGE:
                return "Images/button_1.gif";
            case UI.STR_MENU_REFRESH:
                return "Images/button_1.gif";
            case UI.STR_MENU_PROPERTIES:
                return (enabledState) ? "Images/button_5.gif" : "Images/button_5_dis.gif";
            case UI.STR_MENU_SHOW_WIZARD:
                return (enabledState) ? "Images/tab_wizard.gif" : "Images/tab_wizard_dis.gif";
            case UI.STR_MENU_SCAN_NOW:
                return (enabledState) ? "Images/button_11.gif" : "Images/button_11_dis.gif";
            case UI.STR_MENU_SCAN_ADVANCED_NOW:
                return (enabledState) ? "Images/button_12.gif" : "Images/button_12_dis.gif";
            case UI.STR_MENU_SCAN_MEDIA:
                return "Images/button_1.gif";
            case UI.STR_MENU_SET_DEFAULT:
                return "Images/button_1.gif";
            case UI.STR_MENU_OPTIONS:
                return (enabledState) ? "Images/button_13.gif" : "Images/button_13_dis.gif";
            case UI.STR_MENU_ALERT_STATUS:
                return (enabledState) ? "Images/status.gif" : "Images/status_dis.gif";
            case UI.STR_MENU_SCAN_HARD_DEV:
                return "Images/button_1.gif";
            case UI.STR_MENU_SCAN_HARD_VOL:
                return "Images/button_1.gif";
            case UI.STR_MENU_SCAN_MODIFIED:
                return (enabledState) ? "Images/button_14.gif" : "Images/button_14_dis.gif";
            case UI.STR_MENU_RETENSION:
                return (enabledState) ? "Images/retension.gif" : "Images/retension_dis.gif";
            case UI.STR_MENU_SCAN_ALL:
                return (enabledState) ? "Images/button_15.gif" : "Images/button_15_dis.gif";
            case UI.STR_MENU_ERASE_SECURE:
                return (enabledState) ? "Images/secureerase.gif" : "Images/secureerase_dis.gif";
            case UI.STR_MENU_SCAN_FILES:
                return (enabledState) ? "Images/button_16.gif" : "Images/button_16_dis.gif";
            case UI.STR_MENU_INSERT_DRIVE:
                return "Images/button_1.gif";
            case UI.STR_MENU_INSERT_MED_LIB:
                return "Images/button_1.gif";
            case UI.STR_MENU_REBUILD_MED_LIB:
                return "Images/button_1.gif";
            case UI.STR_MENU_REBUILD_MED_LIB_DETAIL:
                return (enabledState) ? "Images/button_17.gif" : "Images/button_17_dis.gif";
            case UI.STR_MENU_CLEAN:
                return (enabledState) ? "Images/button_19.gif" : "Images/button_19_dis.gif";
            case UI.STR_MENU_RESTORE_AS_USER:
                return "Images/button_1.gif";
            case UI.STR_MENU_SCAN_NEW_FILES:
                return (enabledState) ? "Images/button_6.gif" : "Images/button_6_dis.gif";
            case UI.STR_MENU_INSERT_SUB_DEV:
                return "Images/subMenu.gif";
            // Clearing alerts reuses the same button_19 pair as the clean command above.
            case UI.STR_MENU_ALERT_CLEAR:
                return (enabledState) ? "Images/button_19.gif" : "Images/button_19_dis.gif";
            case UI.STR_MENU_ALERT_ALERTS:
                return "Images/alerts.gif";
            case UI.STR_MENU_ALERT_INSTRUCTIONS:
                return "Images/instructions.gif";
            case UI.STR_MENU_INDEX:
                return "Images/button_18.gif";
            case UI.STR_MENU_HELP:
                return "Images/help.gif";
            case UI.STR_MENU_INVOKE_URL:
                return "Images/button_1.gif";
            case UI.STR_MENU_ABOUT:
                return "Images/about.gif";
            default:
                return "Images/button_1.gif";
        }
    }

    /// <summary>
    /// GetImageUrl puts these numbers into image file names, so changing a value changes which gif
    /// is loaded. The values run from 1 to 40 with no gaps.
    /// </summary>
    public enum IMAGEID
    {
        BI_OPEN_FOLDER=1,
        BI_FOLDER=2,
        BI_FILE=3,         
        BI_REGISTRY=4,      
        BI_NETWORK=5,        
        BI_VOLUME=6,
        BI_CDROM=7,        
        BI_DRIVER_MACHINE=8,        
        BI_DRIVER_DEVICE=9,        
        BI_BACKUP_JOB=10,
        BI_RESTORE_JOB=11,
        BI_VERIFY_JOB=12,
        BI_MIRROR_JOB=13,
        BI_ARCHIVE_JOB=14,           
        BI_MEDIA=15,    
        BI_DRIVER_CONTROLLER=16,            
        BI_DRIVER_TRANSPORT=17,           
        BI_DRIVER_DATASTREAM=18,          
        BI_OVERLAYMASK_ERROR=19,            
        BI_USER=20,       
        BI_GROUP=21,        
        BI_OVERLAYMASK_INACTIVE=22,              
        BI_MAIL=23,       
        BI_DRIVER_LTF=24,       
        BI_DRIVER_SERVICE=25,            
        BI_DRIVER_COMPRESSION=26,               
        BI_DRIVER_ENCRYPTION=27,              
        BI_DRIVER_AUTOLOADER=28,               
        BI_DRIVER_EXTENSION=29,             
        BI_NETWARE_NDS=30,             
        BI_NETWARE_BINDERY=31,             
        BI_BTRIEVE=32,           
        BI_DATABASE=33,        
        BI_BTRIEVE_SET=34,             
        BI_HOME=35,       
        BI_SECURITY=36,            
        BI_USER_GROUP_CONTAINER=37,                       
        BI_MSQL=38,       
        BI_MEXC=39,       
        BI_CLUSTER=40                   
    }
}
}
