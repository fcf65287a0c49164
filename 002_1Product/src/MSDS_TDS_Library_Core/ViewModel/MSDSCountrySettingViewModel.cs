/*
 * Fetches the MSDS country list and, separately, the search configuration for one country, both
 * through SearchService. Country results are parsed into countries before countryMSDSEventHandler
 * fires. Configuration results are forwarded unparsed, as the whole
 * DownloadStringCompletedEventArgs, to MsdsSearchConfig. Failures from either request go to
 * countryMSDSErrorEventHandler with the error message.
 */
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Services;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using System;
using System.Collections.Generic;
using System.Net;

namespace MSDS_TDS_Library_Core.ViewModel
{
    public class MSDSCountrySettingViewModel
    {
       
        public EventHandler countryMSDSEventHandler = null;

        public EventHandler<string> countryMSDSErrorEventHandler = null;
        /// <summary>
        /// Receives the full event args rather than a parsed value, so the subscriber reads
        /// e.Result itself.
        /// </summary>
        public EventHandler<DownloadStringCompletedEventArgs> MsdsSearchConfig;


        public List<Setting> countries = new List<Setting>();
       
        
        public MSDSCountrySettingViewModel()
        {
        }

        public void GetMSDSCountries()
        {
            SearchService.Instance.GetMsdsCountries(DataLoaded);
        }

        /// <summary>
        /// Country is passed through unchanged to GetMsdsSearchConfig, and the reply arrives in
        /// GetMsdsSearchConfig_Handler.
        /// </summary>
        public void GetMSDSSearchConfiguration(string Country)
        {
            SearchService.Instance.GetMsdsSearchConfig(Country,this.GetMsdsSearchConfig_Handler);
        }
        void GetMsdsSearchConfig_Handler(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
                this.MsdsSearchConfig(this, e);
            else
                this.countryMSDSErrorEventHandler.Invoke(this, e.Error.Message);
        }

        private void DataLoaded(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                this.countries = Helper.ConvertToObject(e.Result);
                this.countryMSDSEventHandler.Invoke(this, null);
            }
            else
                this.countryMSDSErrorEventHandler.Invoke(this, e.Error.Message);
        }
    }
}
