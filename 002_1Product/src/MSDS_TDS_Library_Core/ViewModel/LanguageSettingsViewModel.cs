/*
 * Fetches the application language list through the shared SearchService and reports back through
 * two delegate fields. GetLanguages starts an asynchronous request, and DataLoaded then either
 * fills languages and raises languageEventHandler or raises languageErrorEventHandler with the
 * error message.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Services;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;

namespace MSDS_TDS_Library_Core.ViewModel
{
    public class LanguageSettingsViewModel
    {
        public EventHandler languageEventHandler = null;
        public EventHandler<string> languageErrorEventHandler = null;
        public List<ApplicationLanguage> languages = new List<ApplicationLanguage>();


        public LanguageSettingsViewModel()
        {
        }

        public void GetLanguages()
        {
            SearchService.Instance.GetApplicationLanguages(DataLoaded);
        }

        /// <summary>
        /// Both handlers must be assigned before GetLanguages is called, because each is invoked
        /// without a null check.
        /// </summary>
        private void DataLoaded(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                this.languages = Helper.ConvertToObjectList<ApplicationLanguage>(e.Result);
                this.languageEventHandler.Invoke(this, null);

            }
            else
                this.languageErrorEventHandler.Invoke(this, e.Error.Message);
        }

    }
}
