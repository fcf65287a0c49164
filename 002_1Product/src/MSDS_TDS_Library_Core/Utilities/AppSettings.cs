/*
 * Keeps the application's settings in one process-wide instance whose dictionary mirrors the rows
 * of the SQLite Setting table. The first read of Instance builds the object, and building it loads
 * every row keyed by SettingKey. The typed properties then read and replace entries in that
 * dictionary only. Edits reach the database only when SaveSettings runs, which updates existing
 * rows. ReloadSettings swaps in a fresh copy from disk and drops unsaved edits. SQLite errors are
 * written to standard error, not thrown, so a failed load leaves an empty or partial dictionary
 * whose getters throw KeyNotFoundException.
 */
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Mono.Data.Sqlite;
using System;

using System.Collections.Generic;

namespace Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities
{
    public class AppSettings
    {
        // MSDS FIELDS
        
        public static string MSDS_COUNTRY = "MsdsCountry";
        /// <summary>
        /// Each key string must equal a SettingKey value stored in the Setting table. A key with no
        /// row makes its property getter throw after loading.
        /// </summary>
        public static string MSDS_LANGUAGE = "MsdsLanguage";
        public static string MSDS_BRAND = "MsdsBrand";
        public static string MSDS_COUNTRYTemp = "MsdsCountryTemp";
        public static string MSDS_LANGUAGETemp = "MsdsLanguageTemp";
        public static string MSDS_BRANDTemp = "MsdsBrandTemp";
        public static string MSDS_CATEGORY = "MsdsCategory";
        public static string MSDS_CATEGORYTemp = "MsdsCategoryTemp";

        /// <summary>
        /// The search configuration keys are private, so callers reach those entries only through
        /// MsdsSearchConfigSetting and TdsSearchConfigSetting.
        /// </summary>
        private static string MSDS_SEARCH_CONFIGURATION = "MsdsSearchConfiguration";
        public static bool iS_MSDSMode = true;
        /// <summary>
        /// Keyed by SettingKey. Each Setting holds SettingDescription in Name and SettingValue in
        /// Value. A new dictionary replaces this one on every load, so a reference a caller kept
        /// goes stale after ReloadSettings.
        /// </summary>
        public Dictionary<string, Setting> values;

        #region TDS FIELDS
        public static string TDS_COUNTRY = "TdsCountry";
        public static string TDS_COUNTRYTemp = "TdsCountryTemp";
        public static string TDS_LANGUAGE = "TdsLanguage";
        public static string TDS_LANGUAGETemp = "TdsLanguageTemp";
        public static string TDS_BRAND = "TdsBrand";
        public static string TDS_BRANDTemp = "TdsBrandTemp";
        public static string TDS_CATEGORY = "TdsCategory";
        public static string TDS_CATEGORYTemp = "TdsCategoryTemp";
        private static string TDS_SEARCH_CONFIGURATION = "TdsSearchConfiguration"; 
        #endregion
        #region APPLICATION
        private static string APPLICATION_LANGUAGE = "ApplicationLanguage";
        #endregion

        /// <summary>
        /// Marked volatile so that a thread reading it outside the lock sees the reference
        /// published inside the lock. syncRoot guards creation.
        /// </summary>
        private static volatile AppSettings instance = null;
        private static object syncRoot = new Object();

        private AppSettings()
        {
            LoadSettings();
        }

        public static AppSettings Instance
        {
            get
            {
                if(instance == null)
                {
                    lock(syncRoot)
                    {
                        // The second check inside the lock stops two threads that both saw null
                        // from each building an instance and reading the database.
                        if(instance == null)
                        {
                            instance = new AppSettings();
                        }
                    }
                }

                return instance;
            }
        }
        
        private void LoadSettings()
        { 
            // Starts from an empty dictionary each time, so in-memory edits are dropped. If the
            // query fails partway, the dictionary keeps only the rows read before the failure.
            values = new Dictionary<string, Setting>();

            SqliteConnection dbConnection = null;

            try
            {
                // CreateDBConnection only builds the connection. It is opened below and closed in
                // finally on every path.
                dbConnection = Helper.CreateDBConnection();
                SqliteCommand command = dbConnection.CreateCommand();
                string sql = @"SELECT * FROM Setting";
                command.CommandText = sql;
 
                dbConnection.Open();

                var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // Each column is cast straight to string, so a NULL column throws
                    // InvalidCastException, which the SqliteException handler below does not
                    // catch. A repeated SettingKey likewise makes Add throw ArgumentException.
                    string key = (string)reader["SettingKey"];
                    string settingValue = (string)reader["SettingValue"];
                    string name = (string)reader["SettingDescription"];
                    values.Add(key, new Setting(name, settingValue));
                }
            }
            catch(SqliteException ex)
            {
                // Only SQLite errors are caught. They are printed, and the constructor or
                // ReloadSettings then returns normally.
                Console.Error.WriteLine(ex.Message);
            }
            finally
            {
                if(dbConnection != null)
                {
                    dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Re-reads the whole table into a new dictionary and discards any property changes not yet
        /// saved.
        /// </summary>
        public void ReloadSettings()
        {
            LoadSettings();
        }

        public void SaveSettings()
        {
            SqliteConnection dbConnection = null;

            try
            {
                dbConnection = Helper.CreateDBConnection();
                SqliteCommand command = dbConnection.CreateCommand();
                // Runs UPDATE only, so a key that exists in memory but has no row in the table
                // changes nothing, and no row is inserted.
                string sql = @"UPDATE Setting SET SettingValue = @SettingValue, SettingDescription = @SettingDescription WHERE SettingKey = @SettingKey";
                command.CommandText = sql;
                command.Parameters.Add(new SqliteParameter("@SettingValue"));
                command.Parameters.Add(new SqliteParameter("@SettingDescription"));
                command.Parameters.Add(new SqliteParameter("@SettingKey"));

                dbConnection.Open();
                // Prepared once after opening. The loop then rebinds the three parameters for each
                // entry and runs the same statement again.
                command.Prepare();
                // Each entry runs as its own statement with no transaction. If one fails, rows
                // updated before it stay updated and the remaining entries are skipped.
                foreach (var item in values)
                {
                    command.Parameters["@SettingValue"].Value = item.Value.Value;
                    command.Parameters["@SettingDescription"].Value = item.Value.Name;
                    command.Parameters["@SettingKey"].Value = item.Key;
                    command.ExecuteNonQuery();
                }
            }
            catch (SqliteException ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
            finally
            {
                if (dbConnection != null)
                {
                    dbConnection.Close();
                }
            }
        }

        #region MSDS PROPERTIES
        /// <summary>
        /// Each property below reads or replaces one dictionary entry. Getters throw
        /// KeyNotFoundException when the key was not loaded. Setters change memory only until
        /// SaveSettings runs, and they should not be given null, because SaveSettings reads Value
        /// and Name of every entry. Temp keys are rows of their own, independent of their non-Temp
        /// counterparts.
        /// </summary>
        public Setting MsdsCountrySettingTemp
        {
            get
            {
                return values[AppSettings.MSDS_COUNTRYTemp];
            }
            set
            {
                values[AppSettings.MSDS_COUNTRYTemp] = value;
            }
        }

        public Setting MsdsLanguageSettingTemp
        {
            get
            {
                return values[AppSettings.MSDS_LANGUAGETemp];
            }
            set
            {
                values[AppSettings.MSDS_LANGUAGETemp] = value;
            }
        }

        public Setting MsdsBrandSettingTemp
        {
            get
            {
                return values[AppSettings.MSDS_BRANDTemp];
            }
            set
            {
                values[AppSettings.MSDS_BRANDTemp] = value;
            }
        }

        public Setting MsdsCategorySettingTemp
        {
            get
            {
                return values[AppSettings.MSDS_CATEGORYTemp];
            }
            set
            {
                values[AppSettings.MSDS_CATEGORYTemp] = value;
            }
        }

        public Setting MsdsCountrySetting
        {
            get
            {
                return values[AppSettings.MSDS_COUNTRY];
            }
            set
            {
                values[AppSettings.MSDS_COUNTRY] = value;
            }
        }

        public Setting MsdsLanguageSetting
        {
            get
            {
                return values[AppSettings.MSDS_LANGUAGE];
            }
            set
            {
                values[AppSettings.MSDS_LANGUAGE] = value;
            }
        }

        public Setting MsdsBrandSetting
        {
            get
            {
                return values[AppSettings.MSDS_BRAND];
            }
            set
            {
                values[AppSettings.MSDS_BRAND] = value;
            }
        }

        public Setting MsdsCategorySetting
        {
            get
            {
                return values[AppSettings.MSDS_CATEGORY];
            }
            set
            {
                values[AppSettings.MSDS_CATEGORY] = value;
            }
        }

        public Setting MsdsSearchConfigSetting
        {
            get
            {
                return values[AppSettings.MSDS_SEARCH_CONFIGURATION];
            }
            set
            {
                values[AppSettings.MSDS_SEARCH_CONFIGURATION] = value;
            }
        } 
        #endregion

        #region TDS PROPERTIES
        /// <summary>
        /// Same pattern for the TDS keys, each kept apart from its MSDS counterpart.
        /// </summary>
        public Setting TdsCountrySetting
        {
            get
            {
                return values[AppSettings.TDS_COUNTRY];

            }
            set
            {
                values[AppSettings.TDS_COUNTRY] = value;
            }
        }

        public Setting TdsCountrySettingTemp
        {
            get
            {
                return values[AppSettings.TDS_COUNTRYTemp];
            }
            set
            {
                values[AppSettings.TDS_COUNTRYTemp] = value;
            }
        }

        public Setting TdsLanguageSetting
        {
            get
            {
                return values[AppSettings.TDS_LANGUAGE];
            }
            set
            {
                values[AppSettings.TDS_LANGUAGE] = value;
            }
        }

        public Setting TdsLanguageSettingTemp
        {
            get
            {
                return values[AppSettings.TDS_LANGUAGETemp];
            }
            set
            {
                values[AppSettings.TDS_LANGUAGETemp] = value;
            }
        }

        public Setting TdsBrandSetting
        {
            get
            {
                return values[AppSettings.TDS_BRAND];
            }
            set
            {
                values[AppSettings.TDS_BRAND] = value;
            }
        }

        public Setting TdsBrandSettingTemp
        {
            get
            {
                return values[AppSettings.TDS_BRANDTemp];
            }
            set
            {
                values[AppSettings.TDS_BRANDTemp] = value;
            }
        }

        public Setting TdsCategorySetting
        {
            get
            {
                return values[AppSettings.TDS_CATEGORY];
            }
            set
            {
                values[AppSettings.TDS_CATEGORY] = value;
            }
        }

        public Setting TdsCategorySettingTemp
        {
            get
            {
                return values[AppSettings.TDS_CATEGORYTemp];
            }
            set
            {
                values[AppSettings.TDS_CATEGORYTemp] = value;
            }
        }

        public Setting TdsSearchConfigSetting
        {
            get
            {
                return values[AppSettings.TDS_SEARCH_CONFIGURATION];
            }
            set
            {
                values[AppSettings.TDS_SEARCH_CONFIGURATION] = value;
            }
        } 
        #endregion

        #region APPLICATION PROPERTIES
        /// <summary>
        /// Same pattern for the application-wide language entry.
        /// </summary>
        public Setting ApplicationLanguageSetting
        {
            get
            {
                return values[AppSettings.APPLICATION_LANGUAGE];
            }
            set
            {
                values[AppSettings.APPLICATION_LANGUAGE] = value;
            }

        }
        #endregion
    }
}
