/*
 * Builds GET addresses under one base address and fetches their bodies asynchronously, with a new
 * WebClient for each call. Every Get method except GetDatasheet names a service path and passes
 * its query as alternating name, value strings to DownloadString. DownloadString escapes the
 * values, sets UTF-8 and subscribes the caller's handler before the request starts. GetDatasheet
 * instead opens a stream on an absolute address that the caller supplies. The only shared state is
 * the static address strings, fixed when the type initializes, and the single instance that
 * Instance creates on first use.
 */
using System;
using System.Net;

namespace Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Services
{
    /// <summary>
    /// Client of the MSDS/TDS search web service. Each call starts a WebClient request whose completed
    /// event runs the caller's handler on the caller's synchronization context.
    /// </summary>
    public class SearchService
    {
        // the service's address comes from MSDS_TDS_SERVICE_URL; the placeholder stands for the company's service
        private static string WEBSERVICE_URL = (Environment.GetEnvironmentVariable("MSDS_TDS_SERVICE_URL") ?? "https://msds-tds-search.example/").TrimEnd('/') + "/";
        public static string WEBSERVICE_URL_MSDS = WEBSERVICE_URL + "msds/files/";
        public static string WEBSERVICE_URL_TDS = WEBSERVICE_URL + "tds/files/";

        /// <summary>
        /// volatile keeps the unlocked first read in Instance from seeing the reference before the
        /// object's construction is visible to another thread.
        /// </summary>
        private static volatile SearchService instance = null;
        private static object syncRoot = new Object();

        private SearchService()
        {
        }

        public static SearchService Instance
        {
            get
            {
                // The first check skips the lock once the instance exists; the second, inside the
                // lock, stops two threads that both saw null from each creating one.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new SearchService();
                        }
                    }
                }

                return instance;
            }
        }

        public void GetApplicationLanguages(DownloadStringCompletedEventHandler handler)
        {
            this.DownloadString("languages", handler);
        }

        #region MSDS
        public void GetMsdsCountries(DownloadStringCompletedEventHandler handler)
        {
            this.DownloadString("msds/countries", handler);
        }

        public void GetMsdsLanguages(string country, DownloadStringCompletedEventHandler handler)
        {
            this.DownloadString("msds/languages", handler, "country", country);
        }

        public void GetMsdsBrands(string country, string language, DownloadStringCompletedEventHandler handler)
        {
            this.DownloadString("msds/brands", handler, "country", country, "language", language);
        }

        public void GetMsdsCategories(string country, string language, string brand, DownloadStringCompletedEventHandler handler)
        {
            this.DownloadString("msds/categories", handler, "country", country, "language", language, "brand", brand);
        }

        public void GetMsdsSearchConfig(string country, DownloadStringCompletedEventHandler handler)
        {
            this.DownloadString("msds/searchconfig", handler, "country", country);
        }

        /// <summary>
        /// The six filters go out in this fixed order, and a null filter is sent as an empty value
        /// rather than left out: a null category gives ...&amp;category=&amp;searchConfig=...
        /// </summary>
        public void GetMsdsDataSheets(string country, string language, string brand, string searchText, string category, string searchConfig, DownloadStringCompletedEventHandler handler)
        {
            this.DownloadString("msds/datasheets", handler, "country", country, "language", language, "brand", brand, "searchText", searchText, "category", category, "searchConfig", searchConfig);
        }
        #endregion

        #region TDS
        public void GetTdsCountries(DownloadStringCompletedEventHandler handler)
        {
            this.DownloadString("tds/countries", handler);
        }

        public void GetTdsLanguages(string country, DownloadStringCompletedEventHandler handler)
        {
            this.DownloadString("tds/languages", handler, "country", country);
        }

        public void GetTdsBrands(string country, string language, DownloadStringCompletedEventHandler handler)
        {
            this.DownloadString("tds/brands", handler, "country", country, "language", language);
        }

        public void GetTdsCategories(string country, string language, string brand, DownloadStringCompletedEventHandler handler)
        {
            this.DownloadString("tds/categories", handler, "country", country, "language", language, "brand", brand);
        }

        public void GetTdsSearchConfig(string country, DownloadStringCompletedEventHandler handler)
        {
            this.DownloadString("tds/searchconfig", handler, "country", country);
        }

        public void GetTdsDataSheets(string country, string language, string brand, string searchText, string category, string searchConfig, DownloadStringCompletedEventHandler handler)
        {
            this.DownloadString("tds/datasheets", handler, "country", country, "language", language, "brand", brand, "searchText", searchText, "category", category, "searchConfig", searchConfig);
        }
        #endregion

        /// <summary>
        /// The url must be absolute and well formed, because new Uri throws UriFormatException
        /// before any request starts; on completion the handler's event args carry the response
        /// stream in Result.
        /// </summary>
        public void GetDatasheet(string url, OpenReadCompletedEventHandler handler)
        {
            var client = new WebClient();
            client.OpenReadCompleted += handler;
            client.OpenReadAsync(new Uri(url));
        }

        /// <summary>
        /// parameters must hold name, value pairs: an odd count makes parameters[i + 1] throw
        /// IndexOutOfRangeException before any request, and no parameters gives the bare path.
        /// </summary>
        private void DownloadString(string path, DownloadStringCompletedEventHandler handler, params string[] parameters)
        {
            string url = WEBSERVICE_URL + path;
            for (int i = 0; i < parameters.Length; i += 2)
            {
                // Names go in as given and only values are escaped: country DE and language fr BE
                // give ...msds/brands?country=DE&language=fr%20BE.
                url += (i == 0 ? "?" : "&") + parameters[i] + "=" + Uri.EscapeDataString(parameters[i + 1] ?? string.Empty);
            }
            var client = new WebClient();
            // Decodes the response as UTF-8 instead of WebClient's default encoding.
            client.Encoding = System.Text.Encoding.UTF8;
            // The handler is attached before DownloadStringAsync starts the request, so it is in
            // place when completion is raised.
            client.DownloadStringCompleted += handler;
            client.DownloadStringAsync(new Uri(url));
        }
    }
}
