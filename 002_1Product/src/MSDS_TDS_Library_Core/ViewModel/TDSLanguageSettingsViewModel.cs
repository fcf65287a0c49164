/*
 * Loads TDS languages for the country in AppSettings.Instance.TdsCountrySetting, so a country must
 * be chosen first. GetTDSLanguage starts the request. DataLoaded then replaces languages with the
 * parsed list and raises languageTDSEventHandler, or raises languageTDSErrorEventHandler with the
 * error message.
 */
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Services;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using System;
using System.Collections.Generic;
using System.Net;

namespace MSDS_TDS_Library_Core.ViewModel
{
    public class TDSLanguageSettingsViewModel
    {
        public EventHandler languageTDSEventHandler = null;
        public EventHandler<string> languageTDSErrorEventHandler = null;
        public List<Setting> languages = new List<Setting>();

        public TDSLanguageSettingsViewModel()
        {
        }

        public void GetTDSLanguage()
        {
            SearchService.Instance.GetTdsLanguages(AppSettings.Instance.TdsCountrySetting.Value, DataLoaded);
        }

        private void DataLoaded(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                this.languages = Helper.ConvertToObject(e.Result);
                // Invoked without a null check, so a success subscriber must be assigned before
                // GetTDSLanguage is called.
                this.languageTDSEventHandler.Invoke(this, null);
            }
            else
                this.languageTDSErrorEventHandler.Invoke(this, e.Error.Message);
        }
    }
}
