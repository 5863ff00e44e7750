/*
 * Runs device, media and loader operations through their pages and checks the result in the page's
 * status box, a popup URL or the loader's element list. Operations finish after the page answers,
 * so each is followed by Refresh, which waits a second and posts the refresh button; Status then
 * reads and HTML-decodes the status input. Loader rows are chosen by Check, which finds a row's
 * checkbox through Row and sets it on. LoaderStatus and Move open their pages anew, so each read
 * shows the state left by earlier steps.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Backup.Tests
{
    // Device and media operations (Page_Device) and loader operations (the
    // Status and Loader Test pages, Page_Move, Page_ChangeStatus). Each test works on its own
    // drive, media or slots of seed.txt, so the order of the tests does not matter.
    [Collection("site")]
    public class DeviceTests
    {
        readonly SiteFixture site;
        public DeviceTests(SiteFixture site) { this.site = site; }

        // The status box of Page_Device, Page_Move or the Loader Test page.
        static string Status(Browser b)
        {
            // The box is named with xtfStatusText on some pages and xtbStatus on others. The whole
            // input tag is matched first so that the value read belongs to it.
            string box = Regex.Match(b.Html, "<input[^>]*name=\"[^\"]*(?:xtfStatusText|xtbStatus)\"[^>]*>").Value;
            // Empty when no box is found; decoding makes entities compare as plain text.
            return WebUtility.HtmlDecode(Regex.Match(box, "value=\"([^\"]*)\"").Groups[1].Value);
        }

        // The operations run on after the page has answered: wait, then refresh as the page does.
        static void Refresh(Browser b, string button = "xbnRefresh")
        {
            // A fixed wait: an operation slower than a second leaves the old status shown.
            Thread.Sleep(1000);
            b.PostBack(button);
        }

        // The check box of the loader list row that shows this element.
        static string Row(Browser b, string element)
        {
            // Tags become spaces so a row's text can be searched for the element as a whole word
            // between white space. Slot 1 matches a row for Slot 1 but not one for Slot 10, where
            // a 0 follows the 1.
            foreach (Match row in Regex.Matches(b.Html, "<tr.*?</tr>", RegexOptions.Singleline))
                if (Regex.IsMatch(Regex.Replace(row.Value, "<[^>]*>", " "), "\\s" + element + "\\s"))
                    return Regex.Match(row.Value, "name=\"([^\"]*ckSelected)\"").Groups[1].Value;
            // When no row is found, Check builds its dictionary with a null key, which throws.
            return null;
        }

        /// <summary>
        /// Form values for a postback: the element's row checkbox set to on, plus one more field
        /// when a name is given.
        /// </summary>
        static Dictionary<string, string> Check(Browser b, string element, string name = null, string value = null)
        {
            var values = new Dictionary<string, string> { { Row(b, element), "on" } };
            if (name != null) values[name] = value;
            return values;
        }

        static Browser LoaderStatus(SiteFixture site)
        {
            var b = Browser.AtConsole(site);
            // Object 62 is the loader that Move works on; tab 1 shows its element list and loader
            // toolbar.
            b.Get("Page_Properties.aspx?view=DEVICE&objectId=62");
            b.PostBack("TabStrip", "tab:1");
            return b;
        }

        // Moves the media of one element of Autoloader 0 to another, through Page_Device and
        // Page_Move.
        static Browser Move(SiteFixture site, string from, string to)
        {
            var b = Browser.AtConsole(site);
            b.Get("Page_Device.aspx?view=DEVICE&objectId=62&action=Move");
            // The source is checked on Page_Device and the target on the Move popup, then OK
            // starts the move.
            b.PostBack("xbnActionButton", "", Check(b, from));
            b.Get(b.Popups()[0]);
            b.PostBack("btnOk", "", Check(b, to));
            Refresh(b);
            return b;
        }

        static void MediaTabShows(SiteFixture site, string name)
        {
            // A new console session draws the media tab fresh.
            var console = Browser.AtConsole(site);
            console.PostBack("TabStrip", "tab:4");
            Assert.Contains(name, console.Text());
        }

        [Fact]
        public void AFormattedMediaIsShownWithItsNewName()
        {
            var b = Browser.AtConsole(site);
            b.Get("Page_Device.aspx?view=DEVICE&objectId=61&action=Format");
            Assert.Contains("Insert Media", b.Text());
            b.PostBack("xbnActionButton", "", new Dictionary<string, string> { { "xtfMediaName", "MONDAY-NEW" } });
            Refresh(b);
            Assert.Equal("The operation is complete.", Status(b));
            MediaTabShows(site, "MONDAY-NEW");
        }

        [Fact]
        public void FormattingWithoutAMediaNameIsRefused()
        {
            var b = Browser.AtConsole(site);
            b.Get("Page_Device.aspx?view=DEVICE&objectId=61&action=Format");
            b.PostBack("xbnActionButton", "", new Dictionary<string, string> { { "xtfMediaName", "" } });
            // An empty name is refused at once with an error popup, before any operation or
            // refresh.
            Assert.StartsWith("Page_Error.aspx?errorCode=1504", b.Popups()[0]);
        }

        [Fact]
        public void IdentifyOpensTheMediaInTheDrive()
        {
            var b = Browser.AtConsole(site);
            b.Get("Page_Device.aspx?view=DEVICE&objectId=101&action=Identify");
            Refresh(b);
            // Identify answers with a popup to the properties of the media found in the drive.
            Assert.Equal("Page_Properties.aspx?view=MEDIA&objectId=111", b.Popups()[0]);
            b.Get(b.Popups()[0]);
            Assert.Contains("Properties - TAPE-1", b.Text());
        }

        [Fact]
        public void AnEjectedDriveIsEmpty()
        {
            var b = Browser.AtConsole(site);
            b.Get("Page_Device.aspx?view=DEVICE&objectId=103&action=Eject Media");
            Refresh(b);
            Assert.Equal("The operation is complete.", Status(b));
            // Rewinding the now empty drive shows that the eject took effect.
            b.Get("Page_Device.aspx?view=DEVICE&objectId=103&action=Rewind");
            Refresh(b);
            Assert.StartsWith("Page_Error.aspx?errorCode=1801&errorTitle=There is no media", b.Popups()[0]);
        }

        [Fact]
        public void EjectingFromAnEmptyDriveIsRefused()
        {
            var b = Browser.AtConsole(site);
            b.Get("Page_Device.aspx?view=DEVICE&objectId=102&action=Eject Media");
            Refresh(b);
            // This refusal comes in the status box, not in an error popup.
            Assert.Equal("There is no media in the drive or slot.", Status(b));
        }

        [Fact]
        public void ARenamedMediaIsShownWithItsNewName()
        {
            var b = Browser.AtConsole(site);
            b.Get("Page_Device.aspx?view=MEDIA&objectId=115&action=Rename");
            b.PostBack("xbnActionButton", "", new Dictionary<string, string> { { "xtfMediaName", "LDR-THREE" } });
            // Rename answers by returning to the console page, with no status.
            Assert.EndsWith("default.aspx", b.Url);
            MediaTabShows(site, "LDR-THREE");
        }

        [Fact]
        public void AMediaPasswordIsAskedForBeforeItChanges()
        {
            var admin = Browser.AtConsole(site);
            admin.Get("Page_Device.aspx?view=MEDIA&objectId=116&action=Change Password");
            // After the toggle, xtfMediaName is checked as the current password and xtfPassword is
            // the new one. Empty passes while no password is set; after that, wrong is refused and
            // secret is accepted.
            admin.PostBack("xbnTogglePassword");
            admin.PostBack("xbnActionButton", "", new Dictionary<string, string> { { "xtfMediaName", "" }, { "xtfPassword", "secret" } });
            Assert.Contains("window.close()", admin.Html);

            // Another user must give the password the admin set.
            var op = new Browser(site.BaseUrl).LogIn("operator", "operator");
            op.PostBack("btnContinue");
            op.Get("Page_Device.aspx?view=MEDIA&objectId=116&action=Change Password");
            op.PostBack("xbnTogglePassword");
            op.PostBack("xbnActionButton", "", new Dictionary<string, string> { { "xtfMediaName", "wrong" }, { "xtfPassword", "other" } });
            // A wrong password gives an error popup and leaves the page open for another try.
            Assert.StartsWith("Page_Error.aspx?errorCode=250", op.Popups()[0]);
            op.PostBack("xbnActionButton", "", new Dictionary<string, string> { { "xtfMediaName", "secret" }, { "xtfPassword", "other" } });
            Assert.Contains("window.close()", op.Html);
        }

        [Fact]
        public void AMovedMediaIsShownInItsNewSlot()
        {
            var b = LoaderStatus(site);
            Assert.Contains("Slot 1 Loaded LDR-01", b.Text());
            // The toolbar button posted here leads to Page_Device and then Page_Move, and each
            // needs its own row checked.
            b.PostBack("Property_Status$loaderToolbar$ToolbarControl", "btn:9", Check(b, "Slot 1"));
            b.Get(b.Popups()[0]);
            b.PostBack("xbnActionButton", "", Check(b, "Slot 1"));
            b.Get(b.Popups()[0]);
            b.PostBack("btnOk", "", Check(b, "Slot 3"));
            Refresh(b);
            Assert.Equal("The move is complete.", Status(b));
            // A fresh LoaderStatus reads the list after the move.
            b = LoaderStatus(site);
            Assert.Contains("Slot 1 Empty No media", b.Text());
            Assert.Contains("Slot 3 Loaded LDR-01", b.Text());
        }

        [Fact]
        public void MovingIntoAFullSlotIsRefused()
        {
            var b = Move(site, "Slot 2", "Slot 4");
            // The refusal is shown in the target row of the Move page, and Slot 2 keeps its media.
            Assert.Contains("Slot 4 Loaded The slot or drive already holds a media.", b.Text());
            Assert.Contains("Slot 2 Loaded LDR-02", LoaderStatus(site).Text());
        }

        [Fact]
        public void AnInsertedMediaFillsTheEmptySlot()
        {
            var b = Browser.AtConsole(site);
            b.Get("Page_Device.aspx?view=DEVICE&objectId=62&action=Insert Media");
            b.PostBack("xbnActionButton", "", Check(b, "Slot 5"));
            Refresh(b);
            // The inserted media gets a NEW- name with a varying number.
            Assert.Matches("Slot 5 Loaded NEW-\\d+", LoaderStatus(site).Text());
        }

        [Fact]
        public void AChangedElementStatusIsShownByTheLoaderStatus()
        {
            var b = LoaderStatus(site);
            // The toolbar button posted here opens a popup where the status is picked from
            // xddlStatus.
            b.PostBack("Property_Status$loaderToolbar$ToolbarControl", "btn:14", Check(b, "Slot 6"));
            b.Get(b.Popups()[0]);
            b.PostBack("xbnOk", "", new Dictionary<string, string> { { "xddlStatus", "Quarantined" } });
            Assert.Contains("Slot 6 Loaded, quarantined LDR-04", LoaderStatus(site).Text());
        }

        [Fact]
        public void TheLoaderTestReportsItsMoves()
        {
            var b = LoaderStatus(site);
            b.PostBack("TabStrip", "tab:2");
            // Start answers at once; the result shows only after a refresh.
            b.PostBack("Property_LoaderTest$xbnStart");
            Assert.Equal("The loader test is running.", Status(b));
            Refresh(b, "Property_LoaderTest$xbnRefresh");
            Assert.Equal("All loader operations succeeded.", Status(b));
            // Total moves must be a positive number, so at least one move was made.
            Assert.Matches("value=\"[1-9]\\d*\" name=\"Property_LoaderTest\\$xtbTotalMoves\"", b.Html);
        }

        [Fact]
        public void TheLoaderTestReportsADriveLeftFull()
        {
            // With a media in Drive 1, the test meets a full drive. Moving it back at the end
            // leaves Slot 2 as the other tests expect.
            Move(site, "Slot 2", "Drive 1");
            var b = LoaderStatus(site);
            b.PostBack("TabStrip", "tab:2");
            b.PostBack("Property_LoaderTest$xbnStart");
            Refresh(b, "Property_LoaderTest$xbnRefresh");
            Assert.Equal("Error: The slot or drive already holds a media.", Status(b));
            Move(site, "Drive 1", "Slot 2");
        }

        [Fact]
        public void RebuildLibraryFindsTheSlotsOfAnEjectedMagazineAgain()
        {
            var b = Browser.AtConsole(site);
            b.Get("Page_Device.aspx?view=DEVICE&objectId=62&action=Eject Magazine");
            // The ejected magazine's slots vanish from the list until Rebuild Library finds them.
            b.PostBack("xbnActionButton");
            Refresh(b);
            Assert.DoesNotContain("Slot 2", LoaderStatus(site).Text());
            b.Get("Page_Device.aspx?view=DEVICE&objectId=62&action=Rebuild Library");
            b.PostBack("xbnActionButton");
            Refresh(b);
            Assert.Contains("Slot 2 Loaded LDR-02", LoaderStatus(site).Text());
        }

        [Fact]
        public void RestoreDatabaseFromTheDeviceMenuRunsOnTheDrive()
        {
            var b = Browser.AtConsole(site);
            b.PostBack("TabStrip", "tab:5");
            b.PostBack("Tab_Device$ComboView$TreeView$TreeControl", "sel:0.0.0");
            // Selecting the drive opens several popups; Single picks the Yes/No one by its page
            // and message id.
            b.Get(b.Popups().Single(u => u.StartsWith("Page_YesNo.aspx") && u.EndsWith("messageId=460252")));
            Assert.Contains("Restore the database from the media?", b.Text());
            b.PostBack("xbnYes");
            // Yes opens the device page for Restore Database as the next popup.
            b.Get(b.Popups()[0]);
            Assert.EndsWith("action=Restore Database", b.Url);
            Refresh(b);
            Assert.Equal("The operation is complete.", Status(b));
        }

        [Fact]
        public void FormatRunsOnTheDrivePickedWithBrowse()
        {
            var b = Browser.AtConsole(site);
            b.Get("Page_Device.aspx?view=DEVICE&objectId=102&action=Format");
            // Browse's tree window writes the drive picked there, Tape Drive 0, into the page.
            b.PostBack("xbnActionButton", "", new Dictionary<string, string> { { "xtfMediaName", "MONDAY-PICKED" }, { "DEVICEObjectId", "61" } });
            // The status and the media tab show that the format ran on object 61, sent as
            // DEVICEObjectId, not on drive 102 from the URL, which another test finds empty.
            Refresh(b);
            Assert.Equal("The operation is complete.", Status(b));
            MediaTabShows(site, "MONDAY-PICKED");
        }
    }
}
