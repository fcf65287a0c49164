/*
 * Fetches the TDS country list and the search configuration for one country through SearchService.
 * Countries are parsed into countries before countryTDSEventHandler fires, while the configuration
 * reply is passed as its raw string to configTDSEventHandler. Both requests report failures
 * through countryTDSErrorEventHandler, so that handler must be assigned even when only the
 * configuration is requested.
 */
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Services;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using System;
using System.Collections.Generic;
using System.Net;

namespace MSDS_TDS_Library_Core.ViewModel
{
    public class TDSCountrySettingsViewModel
    {
        public EventHandler countryTDSEventHandler = null;
        public EventHandler<string> configTDSEventHandler = null;

        public EventHandler<string> countryTDSErrorEventHandler = null;

        public List<Setting> countries = new List<Setting>();

        public TDSCountrySettingsViewModel()
        {
        }

        public void GetTDSCountries()
        {
            SearchService.Instance.GetTdsCountries(DataLoaded);
        }

        private void DataLoaded(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                this.countries = Helper.ConvertToObject(e.Result);
                this.countryTDSEventHandler.Invoke(this, null);
            }
            else
                this.countryTDSErrorEventHandler.Invoke(this, e.Error.Message);
        }

        public void GetTDSConfiguration(string value)
        {
            SearchService.Instance.GetTdsSearchConfig(value, this.GetTdsSearchConfig_Handler);
        }

        void GetTdsSearchConfig_Handler(object sender, DownloadStringCompletedEventArgs e)
        {
            // Unlike the MSDS counterpart, which hands over the whole event args, this passes only
            // the result string.
            if (e.Error == null)
                this.configTDSEventHandler.Invoke(this, e.Result);
            else
                this.countryTDSErrorEventHandler.Invoke(this, e.Error.Message);
        }
    }
}
