/*
 * Static helpers for the library. They unwrap JSON that arrives as a quoted, escaped string and
 * build file paths under the user's Documents folder and its parent. They also create the SQLite
 * connection that AppSettings uses for all its reads and writes, map product names to brand icon
 * keys, and check that the MSDS and TDS country, language and brand settings have names. Path
 * helpers feed CreateDBConnection. The configuration checks read through AppSettings.Instance, so
 * they can trigger the first settings load.
 */
using System;
using System.Collections.Generic;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using Newtonsoft.Json;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using System.IO;
using Mono.Data.Sqlite;


namespace Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities
{
    public static class Helper {

        public static bool tapEnable { get; set; }
        public static bool docTapEnable { get; set; }

        /// <summary>
        /// Expects a JSON array of plain strings and turns each one into a Setting whose Name and
        /// Value are both that string, e.g. ["NL","BE"] gives Setting("NL","NL") and
        /// Setting("BE","BE").
        /// </summary>
        public static List<Setting> ConvertToObject(string data)
        {
            List<string> stringValues = JsonConvert.DeserializeObject<List<string>>(data);
            var results = new List<Setting>();
            foreach(var stringValue in stringValues)
            {
                results.Add(new Setting(stringValue, stringValue));
            }

            return results;
        }

        /// <summary>
        /// Expects JSON wrapped as a quoted string with escaped quotes. Unescaping and then
        /// dropping the first and last character leaves the bare array, e.g. "[{\"Name\":\"A\"}]"
        /// becomes [{"Name":"A"}]. Input shorter than two characters makes Remove throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static List<T> ConvertToObjectList<T>(string data)
        {
            var dataToConvert = data.Replace("\\\"", "\"").Remove(0, 1);
            dataToConvert = dataToConvert.Remove(dataToConvert.Length - 1, 1);
            return JsonConvert.DeserializeObject<List<T>>(dataToConvert);
        }

        /// <summary>
        /// Same unwrapping as ConvertToObjectList, but for a single object instead of an array.
        /// </summary>
        public static T ConvertToObject<T>(string data)
        {
            var dataToConvert = data.Replace("\\\"", "\"").Remove(0, 1);
            dataToConvert = dataToConvert.Remove(dataToConvert.Length - 1, 1);
            return JsonConvert.DeserializeObject<T>(dataToConvert);
        }

        /// <summary>
        /// This converts json strings of the format: "{\"key1\":\"value1\",\"key2\":\"value2\"}""
        /// </summary>
        public static List<KeyValuePair<T, K>> ConvertToList<T, K>(string data)
        {
            // Nulls become empty strings first so that every value is quoted and matches the
            // patterns below. Only flat objects with string or null values fit.
            var dataToConvert = data.Replace(":null", ":\"\"");
            dataToConvert = dataToConvert.Replace("\\\"", "\"");
            dataToConvert = dataToConvert.Remove(0, 1);
            dataToConvert = dataToConvert.Remove(dataToConvert.Length - 1, 1);
            // Splits the pairs into separate objects, e.g. {"k1":"v1","k2":"v2"} becomes
            // {"k1":"v1"},{"k2":"v2"}. This must run before the next replace, whose inserted ","
            // would otherwise be split again.
            dataToConvert = dataToConvert.Replace("\",\"", "\"},{\"");
            // Turns each key/value colon into a Value property, giving
            // {"k1","Value":"v1"},{"k2","Value":"v2"}.
            dataToConvert = dataToConvert.Replace("\":\"", "\",\"Value\":\"");
            // Runs last so that it also catches the braces the split added, naming each key:
            // {"Key":"k1","Value":"v1"}. The brackets added next make an array that Json.NET reads
            // as KeyValuePair items.
            dataToConvert = dataToConvert.Replace("{\"", "{\"Key\":\"");
            dataToConvert = String.Format("[{0}]", dataToConvert);
            return JsonConvert.DeserializeObject<List<KeyValuePair<T, K>>>(dataToConvert);
        }

        public static string GetDBPath()
        {
            // Resolves to Library/Caches/MsdsTdsLibrary/ under the parent of the Documents folder.
            // The directory is not created here.
            return Path.Combine(GetApplicationBaseDirectory(), "Library/Caches/MsdsTdsLibrary/");
        }

        public static string GetTempPath()
        {
            
            // Creates Documents/tmp on first use so that callers can write into it directly.
            var tempPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "tmp");
            if(! Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }

            return tempPath;
        }

        public static string GetDownloadPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        internal static string GetApplicationBaseDirectory()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "..");
        }

        /// <summary>
        /// Returns an unopened connection to history.sqlite in the database folder. The caller
        /// opens and closes it, as AppSettings does.
        /// </summary>
        public static SqliteConnection CreateDBConnection()
        {
            var filePath = Path.Combine(GetDBPath(), "history.sqlite");
            return new SqliteConnection("Data Source=" + filePath);
        }

        /// <summary>
        /// return a string representation based on product name that is received in search results
        /// </summary>
        /// <param name="productName"></param>
        /// <returns></returns>
        public static string GetBrandIcon(string productName)
        {
            // The name is lower-cased before matching, so letter case does not matter. Multi-word
            // names map to underscored keys, and any name not listed keeps the default set here. A
            // null name throws at ToLower.
            string brandIcon = "jaltavan";
            switch(productName.ToLower())
            {
                case "acoat selected":
                    brandIcon = "acoat_selected";
                    break;
                case "aerospace coatings":
                    brandIcon = "aerospace_coatings";
                    break;
                case "jaltavan":
                    brandIcon = "jaltavan";
                    break;
                case "dynacoat":
                    brandIcon = "dynacoat";
                    break;
                case "lesonal":
                    brandIcon = "lesonal";
                    break;
                case "mason ct":
                    brandIcon = "mason_ct";
                    break;
                case "miluz":
                    brandIcon = "miluz";
                    break;
                case "sign":
                    brandIcon = "sign";
                    break;
                case "sikkens":
                    brandIcon = "sikkens";
                    break;
                case "sikkens autocoat bt":
                    brandIcon = "sikkens_autocoat_bt";
                    break;
                case "sikkens cr":
                    brandIcon = "sikkens_cr";
                    break;
                case "sikkens cv":
                    brandIcon = "sikkens_cv";
                    break;
                case "soliant":
                    brandIcon = "soliant";
                    break;
                case "stickerfix":
                    brandIcon = "stickerfix";
                    break;
                case "u-tech":
                    brandIcon = "u-tech";
                    break;
                case "wanda":
                    brandIcon = "wanda";
                    break;
                default:
                    break;

            }

            return brandIcon;
        }

        /// <summary>
        /// Configured means the Name, which holds the stored description, of the country, language
        /// and brand settings is non-empty; category is not checked. A missing key throws
        /// KeyNotFoundException instead of returning false.
        /// </summary>
        internal static bool MsdsSettingsConfigured()
        {
            bool isConfigured = true;
            if (string.IsNullOrEmpty(AppSettings.Instance.MsdsCountrySetting.Name))
            {
                isConfigured = false;
            }
            if (string.IsNullOrEmpty(AppSettings.Instance.MsdsLanguageSetting.Name))
            {
                isConfigured = false;
            }
            if (string.IsNullOrEmpty(AppSettings.Instance.MsdsBrandSetting.Name))
            {
                isConfigured = false;
            }

            return isConfigured;
        }

        /// <summary>
        /// Same three checks, applied to the TDS settings.
        /// </summary>
        internal static bool TdsSettingsConfigured()
        {
            bool isConfigured = true;
            if (string.IsNullOrEmpty(AppSettings.Instance.TdsCountrySetting.Name))
            {
                isConfigured = false;
            }
            if (string.IsNullOrEmpty(AppSettings.Instance.TdsLanguageSetting.Name))
            {
                isConfigured = false;
            }
            if (string.IsNullOrEmpty(AppSettings.Instance.TdsBrandSetting.Name))
            {
                isConfigured = false;
            }

            return isConfigured;
        }

        public static bool AllSettingsConfigured()
        {
            // && stops early, so TDS settings are not read when the MSDS ones are incomplete.
            return (Helper.MsdsSettingsConfigured() && Helper.TdsSettingsConfigured());
        }
    }
    
      
}
