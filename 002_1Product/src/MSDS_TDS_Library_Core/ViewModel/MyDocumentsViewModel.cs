/*
 * Reads and deletes rows of the local History table of saved data sheets, opening a fresh SQLite
 * connection from Helper.CreateDBConnection for each operation. LoadHistory first counts distinct
 * file names, then walks one row per file name and copies its columns into the public string
 * fields. It raises loadHistoryData after each row, so the subscriber must read the fields inside
 * that callback. DeleteHistory removes every row for one file name and raises
 * deleteHistorySuccess. The connection field is shared by HistoryRecords and DeleteHistory, while
 * LoadHistory uses its own local connection.
 */
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using Mono.Data.Sqlite;
using System;

namespace MSDS_TDS_Library_Core.ViewModel
{
    public class MyDocumentsViewModel
    {
        public EventHandler loadHistoryData = null;

        public EventHandler deleteHistorySuccess = null;

        SqliteConnection connection;

        /// <summary>
        /// Number of distinct file names found by the last LoadHistory call; 0 means the single
        /// loadHistoryData call carried no row.
        /// </summary>
        public int historyDataCount;

        public string fileName = "";

        public string downloadFile = "";

        public string productName = "";

        public string searchConfigData = "";

        public string category = "";

        public string documentType = "";

        public string brand = "";

        public string searchValue = "";

        public MyDocumentsViewModel()
        {
            
        }

        /// <summary>
        /// Counts distinct FileName values rather than rows, so several rows for one file count
        /// once. Any exception is logged and reported as 0, which LoadHistory treats as an empty
        /// history.
        /// </summary>
        private int HistoryRecords()
        {
            try
            {
                connection = Helper.CreateDBConnection();

                var command = connection.CreateCommand();

                string storestmt = "SELECT COUNT(DISTINCT FileName) FROM History";
                command.CommandText = storestmt;

                connection.Open();

                var response = command.ExecuteScalar();

                connection.Close();

                return Convert.ToInt32(response);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("exception occured due to " + e?.ToString());
                return 0;
            }
            finally
            {
                if (connection != null)
                    connection.Close();
            }


        }

        /// <summary>
        /// Deletes all rows whose FileName matches, bound as a parameter. deleteHistorySuccess
        /// fires only after the delete runs, and any exception is swallowed, so a failure raises no
        /// event.
        /// </summary>
        public void DeleteHistory(string filename)
        {
            try
            {
                connection = Helper.CreateDBConnection();

                var command = connection.CreateCommand();

                string query = $"DELETE FROM History WHERE FileName = @FileName";

                command.CommandText = query;

                command.Parameters.Add(new SqliteParameter("@FileName", filename));
                connection.Open();

                command.ExecuteNonQuery();

                this.deleteHistorySuccess.Invoke(this, null);
            }
            catch (Exception e)
            {

            }
            finally
            {
                if (connection != null)
                    connection.Close();
            }
        }

        public void LoadHistory()
        {
            this.historyDataCount = this.HistoryRecords();
            // With nothing stored, the subscriber is still called once so it can show an empty
            // state, and the query below is skipped.
            if (this.historyDataCount == 0)
            {
                this.loadHistoryData.Invoke(this, null);
                return;
            }
            SqliteConnection connection = null;
            try
            {
                connection = Helper.CreateDBConnection();

                var command = connection.CreateCommand();

                string query = "SELECT * FROM History GROUP BY FileName";

                command.CommandText = query;
                connection.Open();

                using SqliteDataReader sqliteDataReader = command.ExecuteReader();
                // Fields hold the last non-empty value seen, so an empty column in one row leaves
                // the value from the previous row in place.
                while (sqliteDataReader.Read())
                {
                    if (!string.IsNullOrEmpty((string)sqliteDataReader["FileName"]))
                    {
                        this.fileName = (string)sqliteDataReader["FileName"];
                    }
                    if (!string.IsNullOrEmpty((string)sqliteDataReader["DownloadFile"]))
                    {
                        this.downloadFile = (string)sqliteDataReader["DownloadFile"];
                    }
                    if (!string.IsNullOrEmpty((string)sqliteDataReader["ProductName"]))
                    {
                        this.productName = (string)sqliteDataReader["ProductName"];
                    }
                    // SearchConfigData is read through ToString rather than a string cast, so a
                    // non-text value is still accepted.
                    if (!string.IsNullOrEmpty(sqliteDataReader["SearchConfigData"].ToString()))
                    {
                        this.searchConfigData = sqliteDataReader["SearchConfigData"].ToString();
                    }
                    if (!string.IsNullOrEmpty((string)sqliteDataReader["Category"]))
                    {
                        this.category = (string)sqliteDataReader["Category"];
                    }
                    if (!string.IsNullOrEmpty((string)sqliteDataReader["DocumentType"]))
                    {
                        this.documentType = (string)sqliteDataReader["DocumentType"];
                    }
                    if (!string.IsNullOrEmpty((string)sqliteDataReader["Brand"]))
                    {
                        brand = (string)sqliteDataReader["Brand"];
                    }
                    if (!string.IsNullOrEmpty(searchValue = (string)sqliteDataReader["SearchValue"]))
                    {
                        searchValue = (string)sqliteDataReader["SearchValue"];
                    }
                    // Fires once per grouped row: with 3 file names the subscriber is called 3
                    // times, each time with that row's values in the fields.
                    this.loadHistoryData.Invoke(this, null);
                }

			}
            catch (SqliteException ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
            finally
            {
                if (connection != null)
                    connection.Close();
            }

        }
    }

}
