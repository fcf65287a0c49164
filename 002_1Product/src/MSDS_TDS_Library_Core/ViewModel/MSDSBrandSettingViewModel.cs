/*
 * Loads the MSDS brand list for the country and language stored in AppSettings, so both settings
 * must be chosen first. GetMSDSBrands starts the request. DataLoaded then parses the reply with
 * Helper.ConvertToObject into brands and signals success, or passes the error message to
 * brandMSDSErrorEventHandler.
 */
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Services;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using System;
using System.Collections.Generic;
using System.Net;

namespace MSDS_TDS_Library_Core.ViewModel
{
    public class MSDSBrandSettingViewModel
    {
        public EventHandler brandMSDSEventHandler = null;
        public EventHandler<string> brandMSDSErrorEventHandler = null;
        public List<Setting> brands = new List<Setting>();

        public MSDSBrandSettingViewModel()
        {
        }

        public void GetMSDSBrands()
        {
            SearchService.Instance.GetMsdsBrands(AppSettings.Instance.MsdsCountrySetting.Value, AppSettings.Instance.MsdsLanguageSetting.Value, DataLoaded);
        }

        private void DataLoaded(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                // brands is replaced, not merged, so a reload discards the previous list.
                this.brands = Helper.ConvertToObject(e.Result);
                this.brandMSDSEventHandler.Invoke(this, null);
            }
            else
                this.brandMSDSErrorEventHandler.Invoke(this, e.Error.Message);
        }
    }
}
