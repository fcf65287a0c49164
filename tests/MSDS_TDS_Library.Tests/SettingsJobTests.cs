/*
 * Drives the device's settings screens through scripted runs. It checks both the printed screens
 * and the Setting rows left in the data folder's database. Tests start either from an empty
 * folder, where the device creates its database and shows the welcome dialog, or from
 * Scenario.Configured. Setting reads one value back, and an ivPhoto marker on a list line marks
 * the selected item.
 */
using System.IO;
using Xunit;

namespace MSDS_TDS_Library.Tests
{
    public class SettingsJobTests
    {
        /// <summary>
        /// Yields null when no row has that key, because ExecuteScalar then finds nothing.
        /// </summary>
        private static string Setting(string data, string key) => (string)Scenario.Sql(data, $"SELECT SettingValue FROM Setting WHERE SettingKey = '{key}'");

        [Fact]
        public void J1_FirstStartCopiesTheDatabaseAndTheWelcomeOpensSettings()
        {
            // A fresh folder has no database, so the first run checks that the device creates one.
            // The second run on the same folder checks that a restart keeps an edited value rather
            // than replacing the database.
            string data = Scenario.NewData();
            var screens = Scenario.Run(data, "press OK");
            Assert.True(File.Exists(Scenario.Database(data)));
            Assert.Contains("title: Search", screens[0]);
            Assert.Contains("navigation: Search* | My Documents | Settings", screens[0]);
            Assert.Contains("dialog: MSDS/TDS Library | Welcome to the JaltaVan VELDEZO MSDS/TDS Library.", screens[0]);
            Assert.Contains("title: Settings", screens[1]);
            // All three configuration rows show empty details because nothing has been chosen in a
            // fresh database.
            Assert.Contains("SettingTitle: Language\nSettingDetail: \nSettingTitle: MSDS Settings\nSettingDetail: \nSettingTitle: TDS Settings\nSettingDetail: \nSettingTitle: Customer Service Portal", screens[1]);
            Assert.DoesNotContain("dialog:", screens[1]);

            Scenario.Sql(data, "UPDATE Setting SET SettingValue = 'kept' WHERE SettingKey = 'MsdsBrand'");
            Scenario.Run(data, "screen");
            Assert.Equal("kept", Setting(data, "MsdsBrand"));
        }

        [Fact]
        public void J2_TheChosenApplicationLanguageIsStoredAndShown()
        {
            string data = Scenario.NewData();
            // screens[2] opens the language list and screens[3] marks Deutsch after item 1.
            // screens[4] is Settings after Done.
            var screens = Scenario.Run(data, "press OK; tap LanguageLayout; item 1; menu done_menu");
            Assert.Contains("my_recycler_view: 2 items\n  0: English\n  1: Deutsch\n", screens[2]);
            Assert.Contains("  1: Deutsch | ivPhoto", screens[3]);
            Assert.Contains("title: Settings", screens[4]);
            Assert.Contains("SettingTitle: Language\nSettingDetail: Deutsch\n", screens[4]);
            Assert.Equal("Deutsch", Setting(data, "ApplicationLanguage"));
        }

        [Fact]
        public void J3_MsdsCountryClearsWhatDependsOnItThenLanguageAndBrandFollowIt()
        {
            string data = Scenario.Configured("PRI");
            // Choosing Germany as the MSDS country empties the language and brand shown in
            // screens[5]. Their lists then offer one entry each, and the search configuration and
            // category follow the country.
            var screens = Scenario.Run(data, "nav navigation_notifications; tap MsdsSetting; tap CountrySetting; item 0; menu done_menu; tap LanguageSetting; item 0; menu done_menu; tap BrandSetting; item 0; menu done_menu");
            // Before item 0, the list marks United Kingdom, the country Configured stored.
            Assert.Contains("  0: Germany\n  1: United Kingdom | ivPhoto\n", screens[3]);
            Assert.Contains("title: MSDS settings", screens[5]);
            Assert.Contains("SettingTitle: Select your country\nSettingDetail: Germany\nSettingTitle: Select your language\nSettingDetail: \nSettingTitle: Select brand\nSettingDetail: \n", screens[5]);
            Assert.Contains("my_recycler_view: 1 items\n  0: German\n", screens[6]);
            Assert.Contains("my_recycler_view: 1 items\n  0: Sikkens\n", screens[9]);
            Assert.Contains("SettingDetail: Germany\nSettingTitle: Select your language\nSettingDetail: German\nSettingTitle: Select brand\nSettingDetail: Sikkens\n", screens[11]);
            Assert.Equal("msds-de", Setting(data, "MsdsSearchConfiguration"));
            // The category stored by Configured("PRI") is cleared by the country change.
            Assert.Equal("", Setting(data, "MsdsCategory"));
            Assert.Equal("Sikkens", Setting(data, "MsdsBrand"));
        }

        [Fact]
        public void J4_TdsSettingsCompleteTheConfigurationAndTheUpArrowCommitsLikeDone()
        {
            // tds: false leaves the TDS country, language and brand as shipped, so the first
            // screen still shows the welcome dialog.
            string data = Scenario.Configured(tds: false);
            // up after choosing a brand commits it like Done: screens[11] is TDS settings with the
            // brand stored. screens[13] is Search with no welcome dialog, so the configuration is
            // complete.
            var screens = Scenario.Run(data, "press OK; tap TdsSetting; tap CountrySetting; item 0; menu done_menu; tap LanguageSetting; item 0; menu done_menu; tap BrandSetting; item 0; up; nav navigation_dashboard; nav navigation_main");
            Assert.Contains("Welcome to the JaltaVan", screens[0]);
            Assert.Contains("  0: France | ivPhoto\n  1: United Kingdom\n", screens[4]);
            Assert.Contains("SettingTitle: Select your country\nSettingDetail: France\n", screens[5]);
            Assert.Contains("  0: French\n", screens[6]);
            Assert.Contains("  0: Wanda | ivPhoto\n", screens[10]);
            Assert.Contains("title: TDS settings", screens[11]);
            Assert.Contains("SettingTitle: Select brand\nSettingDetail: Wanda\n", screens[11]);
            Assert.Contains("selected_brand_label: Search MSDS for  Dynacoat\n", screens[13]);
            Assert.DoesNotContain("dialog:", screens[13]);
            // tds-fr replaces the tds-uk written by Configured, so the country choice rewrites the
            // search configuration.
            Assert.Equal("tds-fr", Setting(data, "TdsSearchConfiguration"));
        }

        [Fact]
        public void DoneWithNothingChosenAsksForAChoice()
        {
            string data = Scenario.NewData();
            // Each of the three runs presses Done in a list with nothing chosen. The alert
            // appears, the list stays open and nothing is stored.
            var screens = Scenario.Run(data, "press OK; tap MsdsSetting; tap CountrySetting; menu done_menu");
            Assert.Contains("title: Select your country", screens[4]);
            Assert.Contains("dialog: Alert!!! | Please select to Continue | [OK]", screens[4]);
            Assert.Equal("", Setting(data, "MsdsCountry"));

            screens = Scenario.Run(Scenario.NewData(), "press OK; tap LanguageLayout; menu done_menu");
            Assert.Contains("title: Language", screens[3]);
            Assert.Contains("dialog: Alert!!! | Please select to Continue | [OK]", screens[3]);

            data = Scenario.Configured();
            // The category list reached in screens[8] has nothing selected, so Done there is
            // refused as well.
            screens = Scenario.Run(data, "nav navigation_notifications; tap MsdsSetting; tap BrandSetting; item 0; menu done_menu; nav navigation_main; tap rl_Category; menu done_menu");
            Assert.Contains("title: Select product category", screens[8]);
            Assert.Contains("dialog: Alert!!! | Please select to Continue | [OK]", screens[8]);
        }

        [Fact]
        public void J11_WithoutNetworkListsAndThePortalSayNetworkUnavailable()
        {
            string data = Scenario.NewData();
            // After network off, the language list in screens[3] and the MSDS country list in
            // screens[7] open empty with an alert. The portal tap in screens[11] alerts instead of
            // opening a browser.
            var screens = Scenario.Run(data, "press OK; network off; tap LanguageLayout; press OK; back; tap MsdsSetting; tap CountrySetting; press OK; back; back; tap CustomerSetting");
            Assert.Contains("dialog: Alert!!! | Network Unavailable | [OK]", screens[3]);
            Assert.Contains("my_recycler_view: 0 items", screens[3]);
            Assert.Contains("title: Select your country", screens[7]);
            Assert.Contains("dialog: Alert!!! | Network Unavailable | [OK]", screens[7]);
            Assert.Contains("title: Settings", screens[10]);
            Assert.Contains("dialog: Alert!!! | Network Unavailable | [OK]", screens[11]);
            // Checked across every screen, so no command in the run opened the browser.
            Assert.DoesNotContain("browser:", string.Join("", screens));
        }
    }
}
