/*
 * Loads MSDS languages for the country held in AppSettings.Instance.MsdsCountrySetting, so the
 * country must be chosen before GetMSDSLanguage is called. The reply is parsed into languages and
 * success is signalled, while errors pass their message to languageMSDSErrorEventHandler.
 */
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using System;
using System.Collections.Generic;
using System.Net;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Services;

namespace MSDS_TDS_Library_Core.ViewModel
{
   public class MSDSLanguageSettingViewModel
    {
        public EventHandler languageMSDSEventHandler = null;
        public EventHandler<string> languageMSDSErrorEventHandler = null;
        public List<Setting> languages = new List<Setting>();

        public MSDSLanguageSettingViewModel()
        {
        }


        public void GetMSDSLanguage()
        {
            SearchService.Instance.GetMsdsLanguages(AppSettings.Instance.MsdsCountrySetting.Value, DataLoaded);
        }

       
        private void DataLoaded(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                this.languages = Helper.ConvertToObject(e.Result);
                // The null-conditional call lets a load finish with no success subscriber, but the
                // error path below still needs its handler assigned.
                this.languageMSDSEventHandler?.Invoke(this, null);
            }
            else
                this.languageMSDSErrorEventHandler.Invoke(this, e.Error.Message);
        }
    }
}
