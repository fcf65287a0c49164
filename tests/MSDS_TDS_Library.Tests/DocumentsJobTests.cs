using System.IO;
using Xunit;

namespace MSDS_TDS_Library.Tests
{
    public class DocumentsJobTests
    {
        // three saved datasheets, written in another order than their product names
        private static string WithDocuments()
        {
            string data = Scenario.Configured();
            foreach (var (file, product) in new[] { ("z.pdf", "Zeta Primer"), ("a.pdf", "Alpha Clear"), ("m.pdf", "Mid Filler") })
            {
                File.WriteAllText(Path.Combine(data, "Documents", file), "%PDF-1.4 " + product);
                Scenario.Sql(data, $"INSERT INTO History VALUES ('{file}', '{file}', '{product}', 'msds-uk', 'Primers', 'MSDS', 'Dynacoat', '')");
            }
            return data;
        }

        /// <summary>
        /// The expected trace line for a PDF opened through the provider's content URI. It maps to
        /// the file in the data folder's Documents, and its trailing space is part of the expected
        /// text.
        /// </summary>
        private static string Viewer(string data, string file) => $"viewer: application/pdf content://com.selrotec.msdstdslibrary.provider/files/{file} -> {Path.Combine(data, "Documents", file)} ";

        [Fact]
        public void J9_SavedDocumentsAreSortedFilteredAndOpened()
        {
            string data = WithDocuments();
            // screens[0] is the starting screen, and each command adds one, so screens[n] is the
            // screen after the n-th command.
            var screens = Scenario.Run(data, "nav navigation_dashboard; type zeta; type qqq; press OK; item 0");
            Assert.Contains("title: My Documents", screens[1]);
            Assert.Contains("recycler_view: 3 items\n  0: @drawable/dynacoat | Alpha Clear | Dynacoat (MSDS) | Primers | @drawable/star_details\n  1: @drawable/dynacoat | Mid Filler |", screens[1]);
            Assert.Contains("  2: @drawable/dynacoat | Zeta Primer |", screens[1]);
            Assert.Contains("recycler_view: 1 items\n  0: @drawable/dynacoat | Zeta Primer |", screens[2]);
            Assert.Contains("dialog: MSDS/TDS Library | No document found | [OK]", screens[3]);
            // Dismissing "No document found" empties the search box and restores the full sorted
            // list, so item 0 is Alpha Clear (a.pdf).
            Assert.Contains("searchBoxDoc: []\nrecycler_view: 3 items", screens[4]);
            Assert.Contains(Viewer(data, "a.pdf"), screens[5]);
        }

        [Fact]
        public void DeleteAsksFirstAndCancelKeepsTheDocument()
        {
            string data = WithDocuments();
            // Cancel keeps all three. Item 0 is Alpha Clear, so the confirmed delete removes a.pdf
            // and Mid Filler moves to the top.
            var screens = Scenario.Run(data, "nav navigation_dashboard; tap imAddOrDelete 0; press Cancel; tap imAddOrDelete 0; press OK");
            Assert.Contains("dialog: Alert!!! | Are You sure you want to delete | [OK] [Cancel]", screens[2]);
            Assert.Contains("recycler_view: 3 items", screens[3]);
            Assert.Contains("recycler_view: 2 items\n  0: @drawable/dynacoat | Mid Filler |", screens[5]);
            Assert.Equal(0L, Scenario.Sql(data, "SELECT COUNT(*) FROM History WHERE FileName = 'a.pdf'"));
            Assert.Equal(2L, Scenario.Sql(data, "SELECT COUNT(*) FROM History"));
        }

        [Fact]
        public void WhileFilteredTheTappedDocumentIsOpenedAndDeleted()
        {
            string data = WithDocuments();
            // While filtered to "zeta", index 0 is Zeta Primer. Both the open and the delete must
            // act on z.pdf, not on the first document of the full list.
            var screens = Scenario.Run(data, "nav navigation_dashboard; type zeta; item 0; tap imAddOrDelete 0; press OK");
            Assert.Contains(Viewer(data, "z.pdf"), screens[3]);
            Assert.Equal(0L, Scenario.Sql(data, "SELECT COUNT(*) FROM History WHERE FileName = 'z.pdf'"));
            Assert.Equal(2L, Scenario.Sql(data, "SELECT COUNT(*) FROM History"));
        }

        [Fact]
        public void J10_ThePortalOpensInTheBrowserAfterConfirmation()
        {
            var screens = Scenario.Run(Scenario.Configured(), "nav navigation_notifications; tap CustomerSetting; press Cancel; tap CustomerSetting; press OK");
            Assert.Contains("dialog: MSDS/TDS Library | Go to customer Service Portal and Leave the app. | [OK] [Cancel]", screens[2]);
            // After Cancel no browser is opened.
            Assert.DoesNotContain("browser:", screens[3]);
            Assert.Contains("browser: https://my.customer-portal.example", screens[5]);
            Assert.Contains("title: Settings", screens[5]);
            Assert.Contains("SettingTitle: Customer Service Portal", screens[5]);
        }

        [Fact]
        public void J12_TabsSwitchScreensAndBackReturnsOrCloses()
        {
            // Back from a screen opened from a tab returns to that tab. The final back, on the
            // Search tab itself, closes the app.
            var screens = Scenario.Run(Scenario.Configured(), "nav navigation_dashboard; nav navigation_notifications; tap MsdsSetting; back; nav navigation_main; tap rl_Category; back; back");
            Assert.Contains("title: My Documents", screens[1]);
            Assert.Contains("navigation: Search | My Documents* | Settings", screens[1]);
            Assert.Contains("title: Settings", screens[2]);
            Assert.Contains("title: MSDS settings", screens[3]);
            Assert.Contains("title: Settings", screens[4]);
            Assert.Contains("title: Search\nselected_brand_label: Search MSDS for  Dynacoat", screens[5]);
            Assert.Contains("title: Select product category", screens[6]);
            Assert.Contains("title: Search", screens[7]);
            Assert.Contains("app closed", screens[8]);
        }
    }
}
