using System;
using System.Collections.Generic;
using System.Linq;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using System.Net;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Services;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;

namespace MSDS_TDS_Library_Core.ViewModel
{
    /// <summary>
    /// Results arrive through the handler fields, not as return values.
    /// </summary>
    public class CategorySettingViewModel
    {
        public List<Setting> categories = new List<Setting>();

        public EventHandler categoriesEventHandler; // event handler for loaded categories
        public EventHandler<string> categoriesErrorEventHandler; //event handler for errors occurrence when loading categories

        /// <summary>
        /// Calls the search web service for the categories within the country, language and brand settings of the given search mode
        /// </summary>
        /// <param name="searchMode"></param>
        public void GetCategories(SearchModeEnum searchMode)
        {
            // Any mode other than Msds takes the TDS branch. The setting Values are sent, not
            // their Names.
            if (searchMode == SearchModeEnum.Msds)
            {
                SearchService.Instance.GetMsdsCategories(AppSettings.Instance.MsdsCountrySetting.Value, AppSettings.Instance.MsdsLanguageSetting.Value, AppSettings.Instance.MsdsBrandSetting.Value, new DownloadStringCompletedEventHandler(DataLoaded));
            }
            else
            {
                SearchService.Instance.GetTdsCategories(AppSettings.Instance.TdsCountrySetting.Value, AppSettings.Instance.TdsLanguageSetting.Value, AppSettings.Instance.TdsBrandSetting.Value, new DownloadStringCompletedEventHandler(DataLoaded));
            }
        }

        /// <summary>
        /// Upon receiving the data from services response, store the response data into the categories and signal the event for data loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DataLoaded(object sender, DownloadStringCompletedEventArgs e)
        {
            // Both handler fields must be assigned before GetCategories, because invoking a null
            // handler throws. On error the previous categories list is kept.
            if (e.Error == null)
            {
                // The response is a JSON string wrapping the array, hence ConvertToObjectList.
                categories = Helper.ConvertToObjectList<Setting>(e.Result);
                // set the event
                categoriesEventHandler.Invoke(this, null);
            }
            else
            {
                categoriesErrorEventHandler.Invoke(this, e.Error.Message);
            }
        }


    }
}
