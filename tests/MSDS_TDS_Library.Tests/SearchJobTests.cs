/*
 * Checks the search screen end to end. Each test builds a configured data folder and runs the
 * device against the shared search server. It then asserts on the printed screens and on the
 * History rows and files left behind. Screen indices count commands: in "submit; item 1",
 * screens[1] follows submit and screens[2] follows item 1.
 */
using System.IO;
using Xunit;

namespace MSDS_TDS_Library.Tests
{
    public class SearchJobTests
    {
        /// <summary>
        /// SQLite returns COUNT(*) as a 64-bit integer, hence the long cast.
        /// </summary>
        private static long History(string data) => (long)Scenario.Sql(data, "SELECT COUNT(*) FROM History");

        [Fact]
        public void J5_TheCategoryOfTheCurrentModeIsChosenAndSearchWaitsForIt()
        {
            // With no category argument, submit starts no search in screens[2]. Choosing item 1
            // and pressing Done stores CLR and returns to Search in screens[5].
            string data = Scenario.Configured();
            var screens = Scenario.Run(data, "type grey; submit; tap rl_Category; item 1; menu done_menu");
            Assert.DoesNotContain("loading shown", screens[2]);
            Assert.Contains("msds_recyclerView: 0 items", screens[2]);
            Assert.Contains("title: Select product category", screens[3]);
            Assert.Contains("my_recycler_view: 2 items\n  0: Primers\n  1: Clearcoats\n", screens[3]);
            Assert.Contains("title: Search", screens[5]);
            Assert.Contains("category: Clearcoats", screens[5]);
            Assert.Equal("CLR", Scenario.Sql(data, "SELECT SettingValue FROM Setting WHERE SettingKey = 'MsdsCategory'"));
        }

        [Fact]
        public void J6_MsdsAndTdsSearchesListEachFileOnce()
        {
            string data = Scenario.Configured("PRI");
            // screens[2] follows the MSDS submit and screens[3] the TDS tab. screens[7] follows
            // the second submit, after Basecoats was chosen, and lists the two TDS results.
            var screens = Scenario.Run(data, "type grey; submit; tap tdsTab; tap rl_Category; item 0; menu done_menu; submit");
            Assert.Contains("loading shown: Loading", screens[2]);
            Assert.Contains("msds_recyclerView: 1 items\n  0: @drawable/dynacoat | Dynacoat Primer Grey | Dynacoat (MSDS) | Primers | @drawable/ic_star_add\n", screens[2]);
            Assert.Contains("selected_brand_label: Search TDS for  Sikkens", screens[3]);
            Assert.Contains("  0: Basecoats\n", screens[4]);
            Assert.Contains("msds_recyclerView: 2 items\n  0: @drawable/sikkens | Sikkens Autobase Plus | Sikkens (TDS) | Basecoats | @drawable/ic_star_add\n  1: @drawable/sikkens | Sikkens Autowave | Sikkens (TDS) | Basecoats", screens[7]);
        }

        [Fact]
        public void NoMatchSaysNoRecordsFound()
        {
            var screens = Scenario.Run(Scenario.Configured("PRI"), "type nothing like it; submit");
            Assert.Contains("msds_recyclerView: 0 items", screens[2]);
            Assert.Contains("dialog: Alert!!! | No Records Found | [OK]", screens[2]);
        }

        [Fact]
        public void AServiceErrorIsShownInAnAlert()
        {
            // A URL that refuses connections makes submit end in an alert that carries the
            // connection error.
            var screens = Scenario.Run(Scenario.Configured("PRI"), "submit", Scenario.DeadService);
            Assert.Matches("dialog: Alert!!! | .*refused.* | \\[OK\\]", screens[1]);
            Assert.DoesNotContain("loading: ", screens[1]);
        }

        [Fact]
        public void J7_AResultOpensAsAPdfFromTheTempFolder()
        {
            string data = Scenario.Configured("PRI");
            // Opening item 1 writes the file into Documents/tmp. The expected viewer line embeds
            // that file's real size, and the %PDF prefix confirms the bytes are a PDF.
            var screens = Scenario.Run(data, "submit; item 1");
            string file = Path.Combine(data, "Documents", "tmp", "dynacoat-adhesion-primer-msds-en.pdf");
            Assert.Contains("loading shown: Opening", screens[2]);
            Assert.Contains($"viewer: application/pdf content://com.selrotec.msdstdslibrary.provider/files/tmp/dynacoat-adhesion-primer-msds-en.pdf -> {file} ({new FileInfo(file).Length} bytes)", screens[2]);
            Assert.StartsWith("%PDF", File.ReadAllText(file));
        }

        [Fact]
        public void J8_AResultIsSavedOnceAndListedInMyDocuments()
        {
            string data = Scenario.Configured("PRI");
            // Saving item 1 switches to My Documents in screens[2]. Tapping the same item again in
            // screens[5], after leaving and returning, still leaves one saved entry and one
            // History row.
            var screens = Scenario.Run(data, "submit; tap imAddOrDelete 1; nav navigation_dashboard; nav navigation_main; tap imAddOrDelete 1");
            Assert.Contains("loading shown: Saving", screens[2]);
            Assert.Contains("title: My Documents", screens[2]);
            Assert.Contains("recycler_view: 1 items\n  0: @drawable/dynacoat | Dynacoat Adhesion Primer | Dynacoat (MSDS) | Primers | @drawable/star_details\n", screens[2]);
            Assert.Contains("recycler_view: 1 items", screens[5]);
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(data, "Documents", "dynacoat-adhesion-primer-msds-en.pdf")));
            Assert.Equal(1L, History(data));
        }

        [Fact]
        public void FiftySavedDocumentsRefuseAnother()
        {
            string data = Scenario.Configured("PRI");
            // Fills History with 50 rows so the next save hits the limit. Each insert gives eight
            // values in column order, with no column list.
            for (int i = 0; i < 50; i++)
                Scenario.Sql(data, $"INSERT INTO History VALUES ('f{i}.pdf', 'f{i}.pdf', 'P{i}', 'msds-uk', 'Primers', 'MSDS', 'Dynacoat', '')");
            var screens = Scenario.Run(data, "submit; tap imAddOrDelete 0");
            Assert.Contains("dialog: Alert!!! | Saved Document exceeded maximum limit of 50 .Please delete some document to continue | [OK]", screens[2]);
            // The refused save keeps the count at 50 and writes no file for the first result.
            Assert.Equal(50L, History(data));
            Assert.False(File.Exists(Path.Combine(data, "Documents", "dynacoat-primer-grey-msds-en.pdf")));
        }
    }
}
