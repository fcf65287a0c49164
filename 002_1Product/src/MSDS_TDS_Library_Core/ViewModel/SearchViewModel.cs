/*
 * Runs data sheet searches and downloads for MSDS and TDS, and keeps a local SQLite History table
 * of saved sheets. A search reads country, language, brand, category and search configuration from
 * AppSettings for the chosen mode, then returns the raw reply string through searchEvent. A view
 * download writes the file to the temp folder and raises viewPDFEvent with its path. A save
 * download writes it to the download folder, adds a History row built from the download field and
 * searchText, and raises dataSuccessUiUpdate. Errors from any step are reported through
 * searchErrorEvent as a message.
 */
using System;
using System.IO;
using System.Net;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Services;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using Mono.Data.Sqlite;

namespace MSDS_TDS_Library_Core.ViewModel
{
    public class SearchViewModel
    {
        public EventHandler<string> searchEvent = null;
        public EventHandler<string> viewPDFEvent = null;
        /// <summary>
        /// Local file name for the next view or save download, set by both download methods from
        /// their docname argument.
        /// </summary>
        public string filename;
        public EventHandler dataSuccessUiUpdate = null;
        public EventHandler recordAlert = null;
        /// <summary>
        /// Stored with each saved History row as SearchValue. GetDataSheet does not set it, so the
        /// caller assigns it.
        /// </summary>
        public string searchText;
        /// <summary>
        /// Sheet whose FileName, DownloadFile and SheetInformation feed the save path; it must be
        /// assigned before GetDataSheetAndSave.
        /// </summary>
        public DataSheet download;
        string docFilename;

        public EventHandler<string> searchErrorEvent = null;

        public SearchViewModel()
        {
        }

        /// <summary>
        /// The search text is trimmed before sending, so leading or trailing spaces never reach the
        /// service. Any mode other than Msds uses the TDS settings.
        /// </summary>
        public void GetDataSheet(SearchModeEnum mode, string searchText)
        {
            if (mode == SearchModeEnum.Msds)
            {
                SearchService.Instance.GetMsdsDataSheets(
                 AppSettings.Instance.MsdsCountrySetting.Value,
                 AppSettings.Instance.MsdsLanguageSetting.Value,
                 AppSettings.Instance.MsdsBrandSetting.Value,
                 searchText.Trim(),
                 AppSettings.Instance.MsdsCategorySetting.Value,
                 AppSettings.Instance.MsdsSearchConfigSetting.Value,
                 this.DataLoaded);
            }
            else
            {
                SearchService.Instance.GetTdsDataSheets(
                AppSettings.Instance.TdsCountrySetting.Value,
                AppSettings.Instance.TdsLanguageSetting.Value,
                AppSettings.Instance.TdsBrandSetting.Value,
                searchText.Trim(),
                AppSettings.Instance.TdsCategorySetting.Value,
                AppSettings.Instance.TdsSearchConfigSetting.Value,
                 this.DataLoaded);
            }
        }

        /// <summary>
        /// Doctype must equal "MSDS" exactly, case included, to get the MSDS base URL; any other
        /// value selects TDS. The URL is the base followed directly by docFilename, with no
        /// separator added.
        /// </summary>
        public void GetDataSheet(string docFilename, string Doctype, string docname)
        {
            this.filename = docname;

            if (Doctype == "MSDS")
            {
                SearchService.Instance.GetDatasheet(string.Format("{0}{1}", SearchService.WEBSERVICE_URL_MSDS, docFilename), this.ViewDataSheetDownloadCompleted);
            }
            else
            {
                SearchService.Instance.GetDatasheet(string.Format("{0}{1}", SearchService.WEBSERVICE_URL_TDS, docFilename), this.ViewDataSheetDownloadCompleted);
            }
        }

        /// <summary>
        /// The URL is built from download.DownloadFile, so download must already describe the sheet
        /// being saved; docname becomes the local file name.
        /// </summary>
        public void GetDataSheetAndSave(string Filename, string Doctype, string docname)
        {
            this.filename = docname;

            if (Doctype == "MSDS")
            {
                SearchService.Instance.GetDatasheet(string.Format("{0}{1}", SearchService.WEBSERVICE_URL_MSDS, download.DownloadFile), this.SaveDataSheetDownloadCompleted);
            }
            else
            {
                SearchService.Instance.GetDatasheet(string.Format("{0}{1}", SearchService.WEBSERVICE_URL_TDS, download.DownloadFile), this.SaveDataSheetDownloadCompleted);
            }
        }
        /// <summary>
        /// Runs when the save download finishes. Reading e.Result throws if the download failed,
        /// and that exception, like any database error, reaches searchErrorEvent.
        /// </summary>
        private void SaveDataSheetDownloadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            Stream fileStream = null;

            try
            {
                int records = HistoryRecords();
                // At most 50 History rows are kept. With 49 rows the save proceeds and makes 50;
                // the next save sees 50 and raises recordAlert instead.
                if (records < 50)
                {
                    // A sheet already in History is neither rewritten nor inserted, yet
                    // dataSuccessUiUpdate below still fires.
                    if (!this.FileNameExistsInDatabase(download.FileName))
                    {
                        Stream result = e.Result;
                        // PathInFolder rejects names that would resolve outside the download
                        // folder, turning them into an IOException reported through
                        // searchErrorEvent.
                        string filePath = PathInFolder(Helper.GetDownloadPath(), this.filename);
                        if (System.IO.File.Exists(filePath))
                        {
                            System.IO.File.Delete(filePath);
                        }
                        fileStream = System.IO.File.Open(filePath, System.IO.FileMode.Create);
                        byte[] buffer = new byte[8192];
                        int count;



                        // Copies in 8192-byte chunks until Read returns 0, which marks the end of
                        // the stream.
                        while ((count = result.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            fileStream.Write(buffer, 0, count);
                        }
                        using SqliteConnection connection = Helper.CreateDBConnection();

                        var command = connection.CreateCommand();

                        // The file is written before this insert, so if the insert fails the file
                        // stays on disk without a History row.
                        string storestmt = "INSERT INTO History (FileName, DownloadFile, ProductName, SearchConfigData, Category, DocumentType, Brand, SearchValue) Values (@FileName, @DownloadFile, @ProductName, @SearchConfigData, @Category, @DocumentType, @Brand, @SearchValue)";

                        command.CommandText = storestmt;
                        command.Parameters.Add(new SqliteParameter("@FileName"));
                        command.Parameters.Add(new SqliteParameter("@DownloadFile"));
                        command.Parameters.Add(new SqliteParameter("@ProductName"));
                        command.Parameters.Add(new SqliteParameter("@SearchConfigData"));
                        command.Parameters.Add(new SqliteParameter("@Category"));
                        command.Parameters.Add(new SqliteParameter("@DocumentType"));
                        command.Parameters.Add(new SqliteParameter("@Brand"));
                        command.Parameters.Add(new SqliteParameter("@SearchValue"));

                        connection.Open();
                        // Parameters are declared before Prepare and given values after it. Every
                        // value comes from download except SearchValue, which comes from
                        // searchText.
                        command.Prepare();

                        command.Parameters["@FileName"].Value = download.FileName;
                        command.Parameters["@DownloadFile"].Value = download.DownloadFile;
                        command.Parameters["@ProductName"].Value = download.SheetInformation.ProductName;
                        command.Parameters["@SearchConfigData"].Value = download.SheetInformation.SearchConfigData;
                        command.Parameters["@Category"].Value = download.SheetInformation.Category;
                        command.Parameters["@DocumentType"].Value = download.SheetInformation.DocumentType;
                        command.Parameters["@Brand"].Value = download.SheetInformation.Brand;
                        command.Parameters["@SearchValue"].Value = this.searchText;
                        command.ExecuteNonQuery();

                        connection.Close();
                    }
                    this.dataSuccessUiUpdate.Invoke(this, null);
                }
                else
                {
                    this.recordAlert.Invoke(this, null);
                }
            }
            catch (Exception e2)
            {
                Console.Error.WriteLine(e2.Message);
                this.searchErrorEvent.Invoke(this, e2.Message);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes the downloaded sheet to the temp folder under filename, replacing any earlier
        /// copy, and passes the full path to viewPDFEvent. It adds no History row and has no record
        /// limit.
        /// </summary>
        private void ViewDataSheetDownloadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            Stream fileStream = null;

            try
            {

                Stream result = e.Result;
                string filePath = PathInFolder(Helper.GetTempPath(), this.filename);
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
                fileStream = System.IO.File.Open(filePath, System.IO.FileMode.Create);
                byte[] buffer = new byte[8192];
                int count;
                while ((count = result.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fileStream.Write(buffer, 0, count);
                }
                this.viewPDFEvent.Invoke(this, filePath);
            }
            catch (Exception e2)
            {
                this.searchErrorEvent.Invoke(this, e2.Message);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }
        }


        /// <summary>
        /// Combines folder and name, then checks that the resolved path still starts with the
        /// resolved folder plus a trailing separator. Example: folder /data/dl and name ../x.pdf
        /// resolve to /data/x.pdf, which does not start with /data/dl/, so an IOException is
        /// thrown. The added separator keeps a sibling such as /data/dl2 from passing, and an empty
        /// folder is treated as the current directory.
        /// </summary>
        private static string PathInFolder(string folder, string name)
        {
            string filePath = System.IO.Path.Combine(folder, name);
            string basePath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            if (!System.IO.Path.GetFullPath(filePath).StartsWith(basePath, StringComparison.Ordinal))
            {
                throw new IOException("Invalid file name: " + name);
            }
            return filePath;
        }

        /// <summary>
        /// Starts from true and turns false only when the query returns no rows. Exceptions are
        /// logged and rethrown, so the caller's catch reports them.
        /// </summary>
        public bool FileNameExistsInDatabase(string fileName)
        {
            bool isExisting = true;

            try
            {
                using SqliteConnection connection = Helper.CreateDBConnection();

                var command = connection.CreateCommand();

                string rawQuery = "SELECT FileName FROM History WHERE FileName = @FileName";
                command.CommandText = rawQuery;
                command.Parameters.Add(new SqliteParameter("@FileName", fileName));

                connection.Open();

                using SqliteDataReader sqliteDataReader = command.ExecuteReader();
                if (!sqliteDataReader.HasRows)
                {
                    isExisting = false;
                }
                connection.Close();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                throw;
            }
            return isExisting;
        }

        /// <summary>
        /// Counts every row, unlike the distinct count in MyDocumentsViewModel, and rethrows
        /// failures after logging instead of returning 0.
        /// </summary>
        public int HistoryRecords()
        {
            SqliteConnection connection = null;
            try
            {
                connection = Helper.CreateDBConnection();

                using var command = connection.CreateCommand();

                string storestmt = "SELECT COUNT(*) FROM History";
                command.CommandText = storestmt;

                connection.Open();

                var result = command.ExecuteScalar();

                return Convert.ToInt32(result);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("exception occured due to " + e?.ToString());
                throw;
            }
            finally
            {
                if (connection != null)
                    connection.Close();
            }


        }

        /// <summary>
        /// The reply is passed on as the raw string, and parsing is left to the searchEvent
        /// subscriber.
        /// </summary>
        private void DataLoaded(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                this.searchEvent.Invoke(this, e.Result);
            }
            else
                this.searchErrorEvent.Invoke(this, e.Error.Message);
        }
    }
}
