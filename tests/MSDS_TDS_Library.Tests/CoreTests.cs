using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MSDS_TDS_Library_Core.ViewModel;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using Xunit;

namespace MSDS_TDS_Library.Tests
{
    // the core in this process: HOME is a data folder holding the shipped database, the service its own
    public sealed class CoreFixture : IDisposable
    {
        public readonly Service Service = new Service();
        public readonly string Data = Scenario.Configured("PRI");

        public CoreFixture()
        {
            Environment.SetEnvironmentVariable("HOME", Data);
            Environment.SetEnvironmentVariable("MSDS_TDS_SERVICE_URL", Service.Url);
        }

        public void Dispose() => Service.Dispose();
    }

    /// <summary>
    /// All CoreTests share one fixture, and so one data folder and one service. xUnit runs a
    /// collection's tests one at a time, but rows and service state that one test leaves behind are
    /// seen by the next.
    /// </summary>
    [CollectionDefinition("core")]
    public class CoreCollection : ICollectionFixture<CoreFixture>
    {
    }

    [Collection("core")]
    public class CoreTests
    {
        private readonly CoreFixture core;

        public CoreTests(CoreFixture core)
        {
            this.core = core;
        }

        /// <summary>
        /// Starts a call that reports through the given callback. The test fails after 20 seconds
        /// rather than hanging if the callback never fires.
        /// </summary>
        private static void Await(Action<Action> start)
        {
            using var done = new ManualResetEventSlim();
            start(done.Set);
            Assert.True(done.Wait(TimeSpan.FromSeconds(20)), "no answer came");
        }

        [Fact]
        public void HelperConvertsEachAnswerShape()
        {
            var countries = Helper.ConvertToObject("[\"France\",\"United Kingdom\"]");
            Assert.Equal(new[] { "France", "United Kingdom" }, countries.Select(c => c.Name));
            // A plain JSON array of strings becomes settings whose Name and Value are the same
            // text.
            Assert.Equal(countries.Select(c => c.Name), countries.Select(c => c.Value));

            // The other answer shapes arrive as a JSON string that itself holds JSON, hence the
            // double escaping.
            var languages = Helper.ConvertToObjectList<ApplicationLanguage>("\"[{\\\"Code\\\":\\\"en\\\",\\\"Description\\\":\\\"English\\\"}]\"");
            Assert.Equal(new ApplicationLanguage("en", "English"), languages.Single());

            var result = Helper.ConvertToObject<SearchResult>("\"{\\\"TotalResults\\\":1,\\\"DataSheets\\\":[{\\\"FileName\\\":\\\"a.pdf\\\",\\\"DownloadFile\\\":\\\"a.pdf\\\",\\\"SheetInformation\\\":{\\\"ProductName\\\":\\\"Alpha\\\",\\\"Brand\\\":\\\"Wanda\\\"}}]}\"");
            Assert.Equal(1, result.TotalResults);
            Assert.Equal("Alpha", result.DataSheets[0].SheetInformation.ProductName);

            var pairs = Helper.ConvertToList<string, string>("\"{\\\"k1\\\":\\\"v1\\\",\\\"k2\\\":null}\"");
            // A null value comes back as an empty string, not null.
            Assert.Equal(new[] { new KeyValuePair<string, string>("k1", "v1"), new KeyValuePair<string, string>("k2", "") }, pairs);
        }

        [Fact]
        public void AppSettingsKeepASavedSettingAfterReload()
        {
            AppSettings.Instance.TdsCategorySetting = new Setting("Basecoats", "BAS");
            AppSettings.Instance.SaveSettings();
            AppSettings.Instance.TdsCategorySetting = new Setting("unsaved", "unsaved");
            AppSettings.Instance.ReloadSettings();
            Assert.Equal("BAS", AppSettings.Instance.TdsCategorySetting.Value);
            Assert.Equal("Basecoats", AppSettings.Instance.TdsCategorySetting.Name);
        }

        [Fact]
        public void ACountryListComesFromTheServiceAndErrorsWhenItIsDown()
        {
            var viewModel = new MSDSCountrySettingViewModel();
            var tdsViewModel = new TDSCountrySettingsViewModel();
            string error = null, msdsConfigError = null, tdsConfigError = null;
            Await(done =>
            {
                viewModel.countryMSDSEventHandler += (s, e) => done();
                viewModel.GetMSDSCountries();
            });
            Assert.Equal(new[] { "Germany", "United Kingdom" }, viewModel.countries.Select(c => c.Value));

            // With the service stopped, every request fails with a refused connection. The finally
            // block restarts it so later tests in the collection can still reach it.
            core.Service.Dispose();
            try
            {
                Await(done =>
                {
                    viewModel.countryMSDSErrorEventHandler += (s, message) => { error = message; done(); };
                    viewModel.GetMSDSCountries();
                });
                Await(done =>
                {
                    // This is an assignment, not +=. The handler added above would otherwise fire
                    // again and call Set on the earlier ManualResetEventSlim, which is already
                    // disposed and would throw.
                    viewModel.countryMSDSErrorEventHandler = (s, message) => { msdsConfigError = message; done(); };
                    viewModel.GetMSDSSearchConfiguration("Germany");
                });
                Await(done =>
                {
                    tdsViewModel.countryTDSErrorEventHandler += (s, message) => { tdsConfigError = message; done(); };
                    tdsViewModel.GetTDSConfiguration("France");
                });
            }
            finally
            {
                core.Service.Start();
            }
            Assert.Contains("refused", error);
            Assert.Contains("refused", msdsConfigError);
            Assert.Contains("refused", tdsConfigError);
        }

        [Fact]
        public void ADatasheetIsSavedOnceAndNotPastFifty()
        {
            var viewModel = new SearchViewModel { searchText = "" };
            viewModel.download = new DataSheet { FileName = "lesonal-filler-msds-en.pdf", DownloadFile = "lesonal-filler-msds-en.pdf", SheetInformation = new SheetInformation { ProductName = "Lesonal Filler", SearchConfigData = "msds-uk", Category = "Primers", DocumentType = "MSDS", Brand = "Lesonal" } };
            int refused = 0;
            Action save = () => Await(done =>
            {
                viewModel.dataSuccessUiUpdate = (s, e) => done();
                viewModel.recordAlert = (s, e) => { refused++; done(); };
                viewModel.GetDataSheetAndSave(viewModel.download.DownloadFile, "MSDS", viewModel.download.FileName);
            });
            Func<long> rows = () => (long)Scenario.Sql(core.Data, "SELECT COUNT(*) FROM History WHERE FileName = 'lesonal-filler-msds-en.pdf'");

            save();
            // Saving the same file a second time must not add a second History row.
            save();
            Assert.Equal(1L, rows());
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(core.Data, "Documents", "lesonal-filler-msds-en.pdf")));

            Scenario.Sql(core.Data, "DELETE FROM History WHERE FileName = 'lesonal-filler-msds-en.pdf'");
            // Tops History up to exactly 50 rows, so the next save is refused through recordAlert.
            // For example, with 3 rows present, 47 filler rows are added.
            long filler = 50 - (long)Scenario.Sql(core.Data, "SELECT COUNT(*) FROM History");
            for (int i = 0; i < filler; i++)
                Scenario.Sql(core.Data, $"INSERT INTO History VALUES ('filler{i}.pdf', '', 'Filler', '', '', '', '', '')");
            save();
            // The filler rows are removed before the asserts, so a failing assert does not leave a
            // full table for the other tests.
            Scenario.Sql(core.Data, "DELETE FROM History WHERE FileName LIKE 'filler%'");
            Assert.Equal(1, refused);
            Assert.Equal(0L, rows());

            // counting the saved documents leaves no connection open
            Func<int> open = () => Directory.GetFiles("/proc/self/fd").Count(fd => new FileInfo(fd).LinkTarget == Scenario.Database(core.Data));
            // Reading /proc/self/fd works only on Linux. Each entry there is a link to the file
            // that descriptor has open.
            int before = open();
            viewModel.HistoryRecords();
            Assert.Equal(before, open());
        }

        [Fact]
        public void MyDocumentsLoadsAndDeletesHistory()
        {
            Scenario.Sql(core.Data, "INSERT INTO History VALUES ('history.pdf', 'history.pdf', 'History Primer', 'msds-uk', 'Primers', 'MSDS', 'Miluz', 'primer')");
            var viewModel = new MyDocumentsViewModel();
            var products = new List<string>();
            viewModel.loadHistoryData += (s, e) => products.Add(viewModel.productName + "/" + viewModel.brand + "/" + viewModel.documentType);
            viewModel.LoadHistory();
            // Contains rather than Equal, because the shared data folder may hold History rows
            // from other tests.
            Assert.Contains("History Primer/Miluz/MSDS", products);

            bool deleted = false;
            viewModel.deleteHistorySuccess += (s, e) => deleted = true;
            viewModel.DeleteHistory("history.pdf");
            Assert.True(deleted);
            Assert.Equal(0L, Scenario.Sql(core.Data, "SELECT COUNT(*) FROM History WHERE FileName = 'history.pdf'"));
        }
    }
}
