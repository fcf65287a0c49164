/*
 * Loads TDS brands for the country and language stored in AppSettings, so both must be set before
 * GetTDSBrands runs. The reply is parsed by Helper.ConvertToObject into brands, replacing any
 * earlier list, and brandTDSEventHandler fires. On error, brandTDSErrorEventHandler receives the
 * message.
 */
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Services;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using System;
using System.Collections.Generic;
using System.Net;

namespace MSDS_TDS_Library_Core.ViewModel
{
    public class TDSBrandSettingsViewModel
    {
        public EventHandler brandTDSEventHandler = null;

        public EventHandler<string> brandTDSErrorEventHandler = null;

        public List<Setting> brands = new List<Setting>();

        public TDSBrandSettingsViewModel()
        {
        }

        public void GetTDSBrands()
        {
            SearchService.Instance.GetTdsBrands(AppSettings.Instance.TdsCountrySetting.Value, AppSettings.Instance.TdsLanguageSetting.Value, DataLoaded);
        }
        private void DataLoaded(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                this.brands = Helper.ConvertToObject(e.Result);
                // Subscribers read brands from the view model, since the event itself carries no
                // data.
                this.brandTDSEventHandler.Invoke(this, null);
            }
            else
                this.brandTDSErrorEventHandler.Invoke(this, e.Error.Message);
        }

    }
}
