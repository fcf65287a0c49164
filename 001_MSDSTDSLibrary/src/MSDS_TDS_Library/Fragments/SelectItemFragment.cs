/*
 * Shows one selectable list in a RecyclerView: the app language, or one of the MSDS/TDS country,
 * language, brand or category settings, chosen by the string given to NewInstance. OnCreateView
 * reads that string back from the arguments and, when there is internet access, starts the
 * matching loader, which shows a spinner, creates a view model, requests data and subscribes to
 * its result and error events. Each result handler finds the row to pre-check by matching the
 * saved AppSettings value, then binds a new adapter whose row taps write the choice into
 * AppSettings (mostly into a ...Temp field). Country taps also request a search configuration. The
 * Done menu item checks the selection through CheckedPosition and then opens SettingsFragment or
 * goes back, relying on the static setting field and the adapters' static checkedPosition values.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using MSDS_TDS_Library.Adapters;
using MSDS_TDS_Library_Core.ViewModel;
using System;
using System.Collections.Generic;
using System.Net;
using Android.Webkit;
using Android.App;
using Android.Content;
using Acr.UserDialogs;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using MSDS_TDS_Library_Core.Activities;
using Android.Support.V7.App;
using Xamarin.Essentials;

namespace MSDS_TDS_Library.Fragments
{
	public class SelectItemFragment : Android.Support.V4.App.Fragment
    {

        RecyclerView mRecycleView;
        RecyclerView.LayoutManager mLayoutManager;
        ItemWrapper mPhotoAlbum;
        SelectItemAdapter mAdapter;
        /// <summary>
        /// Static, so it is shared by every instance: NewInstance and OnCreateView both overwrite
        /// it, and CheckedPosition and SaveSelection read whatever value was written last.
        /// </summary>
        public static string setting;
        /// <summary>
        /// Picks which adapter's static selection to read. An empty setting reads SelectItemAdapter
        /// (the app-language list), either category constant reads CategoryAdapter, and any other
        /// value reads SettingsAdapter. For example, setting == AppSettings.TDS_BRAND reads
        /// SettingsAdapter.checkedPosition. A value of -1 means no row is selected.
        /// </summary>
        public static int CheckedPosition => setting == "" ? SelectItemAdapter.checkedPosition : setting == AppSettings.MSDS_CATEGORY || setting == AppSettings.TDS_CATEGORY ? CategoryAdapter.checkedPosition : SettingsAdapter.checkedPosition;
        /// <summary>
        /// One dialog field is shared by the no-network, load-error and validation alerts. Each of
        /// them dismisses a still-showing previous alert before building a new one, so these alerts
        /// do not stack.
        /// </summary>
        Android.App.AlertDialog alert;
        private MSDSBrandSettingViewModel mSDSBrandSettingViewModel;
        private SettingsAdapter settingsAdapter;
        MSDSCountrySettingViewModel mSDSCountrySettingViewModel;

        private List<Setting> countries;
        private LanguageSettingsViewModel languageSettingsViewModel;
        private MSDSLanguageSettingViewModel mSDSLanguageSettingViewModel;
        private TDSCountrySettingsViewModel tdsCountrySettingViewModel;
        private TDSLanguageSettingsViewModel tDSLanguageSettingsViewModel;
        private TDSBrandSettingsViewModel tDSBrandSettingsViewModel;
        private CategorySettingViewModel categorySettingViewModel;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without this flag OnCreateOptionsMenu is not called, and the Done item that triggers
            // SaveSelection would never appear.
            HasOptionsMenu = true;
        }

        /// <summary>
        /// The default empty string selects the app-language list. The value goes both into the
        /// static field and into the argument bundle; the bundle is what OnCreateView reads, so a
        /// recreated fragment still knows its list.
        /// </summary>
        public static SelectItemFragment NewInstance(string Setting = "")
        {
            setting = Setting;
            var fragment = new SelectItemFragment { Arguments = new Bundle() };
            fragment.Arguments.PutString("setting", Setting);

            return fragment;
        }

        #region Options Menu
        public override void OnOptionsMenuClosed(IMenu menu)
        {
            base.OnOptionsMenuClosed(menu);
        }
        #endregion
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Resyncs the shared static field with this instance's own argument, since another
            // NewInstance call may have changed it.
            setting = Arguments.GetString("setting");
            // Data is only requested when Xamarin.Essentials reports full internet access. A
            // setting string that matches none of the branches loads nothing and shows no spinner,
            // which leaves an empty list.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                if (setting == "")
                {
                    GetApplicationLanguage();
                }
                else if (setting == AppSettings.MSDS_COUNTRY)
                {
                    GetMSDSCountries();
                }
                else if (setting == AppSettings.MSDS_LANGUAGE)
                {
                    GetMSDSLanguages();
                }
                else if (setting == AppSettings.MSDS_BRAND)
                {
                    GetMSDSBrands();
                }
                else if (setting == AppSettings.TDS_COUNTRY)
                {
                    GetTDSCountries();
                }
                else if (setting == AppSettings.TDS_LANGUAGE)
                {
                    GetTDSLanguages();
                }
                else if (setting == AppSettings.TDS_BRAND)
                {
                    GetTDSBrands();
                }
                else if (setting == AppSettings.MSDS_CATEGORY)
                {
                    GetMSDSCategory();
                }
                else if (setting == AppSettings.TDS_CATEGORY)
                {
                    GetTDSCategory();
                }
            }
            else
            {
                // Replaces any alert still on screen before building the no-network alert.
                if (alert != null && alert.IsShowing)
                {
                    alert.Dismiss();
                }
                var builder = new Android.App.AlertDialog.Builder(Context);
                alert = builder.Create();
                alert.SetTitle("Alert!!!");
                alert.SetMessage("Network Unavailable");
                // The OK handler is empty, so tapping it only closes the dialog and the screen
                // stays open with an empty list.
                alert.SetButton("OK", (c, ev) =>
                {
                });
                alert.Show();
            }

            // Use this to return your custom view for this Fragment
            return inflater.Inflate(Resource.Layout.SelectItems_Page, container, false);
        }

        #region Tds Category Filter

        /// <summary>
        /// The TDS and MSDS category loaders share categorySettingViewModel. Each call replaces it,
        /// and the result handlers later index into whichever instance is current.
        /// </summary>
        private void GetTDSCategory()
        {
            ShowSpinner();
            categorySettingViewModel = new CategorySettingViewModel();
            categorySettingViewModel.GetCategories(SearchModeEnum.Tds);
            categorySettingViewModel.categoriesEventHandler += TdsCategoryDataReceived;
            categorySettingViewModel.categoriesErrorEventHandler += LanguageDataErrorReceived;
        }

        /// <summary>
        /// Resets the selection to -1, then walks the list comparing Name with the saved TDS
        /// category. If several entries share that name, the last one wins. For categories [A, B,
        /// C] with B saved, checkedPosition becomes 1. With no saved category or no match it stays
        /// -1.
        /// </summary>
        private void TdsCategoryDataReceived(object sender, EventArgs e)
        {
            CategoryAdapter.checkedPosition = -1;
            int selectionPosition = 0;
            if (AppSettings.Instance.TdsCategorySetting != null)
            {
                foreach (Setting setting in categorySettingViewModel.categories)
                {
                    if (setting.Name == AppSettings.Instance.TdsCategorySetting.Name)
                    {
                        CategoryAdapter.checkedPosition = selectionPosition;
                    }
                    selectionPosition = selectionPosition + 1;
                }
            }
            UserDialogs.Instance.HideLoading();

            // A new adapter is created and attached for every result, replacing whatever adapter
            // the RecyclerView held before.
            var adapter = new CategoryAdapter(categorySettingViewModel.categories);
            adapter.ItemClick += TdsCategoryDataSelected;
            mRecycleView.SetAdapter(adapter);
            adapter.NotifyDataSetChanged();
        }
        /// <summary>
        /// Stores the tapped category only in the Temp field and marks MainActivity.Settings; the
        /// saved TdsCategorySetting is not changed here.
        /// </summary>
        private void TdsCategoryDataSelected(object sender, int e)
        {
            MainActivity.Settings = "TDSCategory";
            AppSettings.Instance.TdsCategorySettingTemp =categorySettingViewModel.categories[e];
        }

        #endregion

        #region Msds Category Filter

        private void GetMSDSCategory()
        {
            ShowSpinner();
            categorySettingViewModel = new CategorySettingViewModel();
            categorySettingViewModel.GetCategories(SearchModeEnum.Msds);
            categorySettingViewModel.categoriesEventHandler += MSDSCategoryDataReceived;
            categorySettingViewModel.categoriesErrorEventHandler += LanguageDataErrorReceived;
        }

        /// <summary>
        /// Same pre-check scan as the TDS version, but it matches against the saved MSDS category.
        /// </summary>
        private void MSDSCategoryDataReceived(object sender, EventArgs e)
        {
            CategoryAdapter.checkedPosition = -1;
            int selectionPosition = 0;
            if (AppSettings.Instance.MsdsCategorySetting != null)
            {
                foreach (Setting setting in categorySettingViewModel.categories)
                {
                    if (setting.Name == AppSettings.Instance.MsdsCategorySetting.Name)
                    {
                        CategoryAdapter.checkedPosition = selectionPosition;
                    }
                    selectionPosition = selectionPosition + 1;
                }
            }
            UserDialogs.Instance.HideLoading();
            var adapter = new CategoryAdapter(categorySettingViewModel.categories);
            adapter.ItemClick += MSDSCategoryDataSelected;
            mRecycleView.SetAdapter(adapter);
            adapter.NotifyDataSetChanged();
        }
        /// <summary>
        /// Unlike the TDS category handler, this one also calls SaveSettings right after storing
        /// the Temp choice.
        /// </summary>
        private void MSDSCategoryDataSelected(object sender, int e)
        {
            MainActivity.Settings = "MSDSCategory";
            AppSettings.Instance.MsdsCategorySettingTemp = categorySettingViewModel.categories[e];
            AppSettings.Instance.SaveSettings();
        }
        #endregion
        private void GetTDSBrands()
        {
            ShowSpinner();
            tDSBrandSettingsViewModel = new TDSBrandSettingsViewModel();
            tDSBrandSettingsViewModel.GetTDSBrands();
            tDSBrandSettingsViewModel.brandTDSEventHandler += TdsBrandDataReceived;
            tDSBrandSettingsViewModel.brandTDSErrorEventHandler += LanguageDataErrorReceived;
        }

        /// <summary>
        /// Pre-checks the brand whose Name equals the saved TDS brand, or leaves
        /// SettingsAdapter.checkedPosition at -1.
        /// </summary>
        private void TdsBrandDataReceived(object sender, EventArgs e)
        {
            SettingsAdapter.checkedPosition = -1;
            int selectionPosition = 0;
            if (AppSettings.Instance.TdsBrandSetting != null)
            {
                foreach (Setting setting in tDSBrandSettingsViewModel.brands)
                {
                    if (setting.Name == AppSettings.Instance.TdsBrandSetting.Name)
                    {
                        SettingsAdapter.checkedPosition = selectionPosition;
                    }
                    selectionPosition = selectionPosition + 1;
                }
            }
            UserDialogs.Instance.HideLoading();

            settingsAdapter = new SettingsAdapter(tDSBrandSettingsViewModel.brands);
            settingsAdapter.ItemClick += TdsBrandDataSelected;
            mRecycleView.SetAdapter(settingsAdapter);
            settingsAdapter.NotifyDataSetChanged();
        }
        /// <summary>
        /// The index comes from the adapter's ItemClick and addresses the same brands list that the
        /// adapter was built from.
        /// </summary>
        private void TdsBrandDataSelected(object sender, int e)
        {
            MainActivity.Settings = "TdsBrand";
            AppSettings.Instance.TdsBrandSettingTemp = tDSBrandSettingsViewModel.brands[e];
        }

        private void GetTDSLanguages()
        {
            ShowSpinner();
            tDSLanguageSettingsViewModel = new TDSLanguageSettingsViewModel();
            tDSLanguageSettingsViewModel.GetTDSLanguage();
            tDSLanguageSettingsViewModel.languageTDSEventHandler += TDSLanguageDataReceived;
            tDSLanguageSettingsViewModel.languageTDSErrorEventHandler += LanguageDataErrorReceived;
        }

        /// <summary>
        /// Same scan-then-bind pattern for TDS languages, matching Setting.Name against the saved
        /// TDS language.
        /// </summary>
        private void TDSLanguageDataReceived(object sender, EventArgs e)
        {
            SettingsAdapter.checkedPosition = -1;
            int selectionPosition = 0;
            if (AppSettings.Instance.TdsLanguageSetting != null)
            {
                foreach (Setting setting in tDSLanguageSettingsViewModel.languages)
                {
                    if (setting.Name == AppSettings.Instance.TdsLanguageSetting.Name)
                    {
                        SettingsAdapter.checkedPosition = selectionPosition;
                    }
                    selectionPosition = selectionPosition + 1;
                }
            }
            UserDialogs.Instance.HideLoading();

            settingsAdapter = new SettingsAdapter(tDSLanguageSettingsViewModel.languages);
            settingsAdapter.ItemClick += TdsLanguageDataSelected;
            mRecycleView.SetAdapter(settingsAdapter);
            settingsAdapter.NotifyDataSetChanged();
        }
        private void TdsLanguageDataSelected(object sender, int e)
        {
            MainActivity.Settings = "TdsLanguageData";
            AppSettings.Instance.TdsLanguageSettingTemp = tDSLanguageSettingsViewModel.languages[e];
        }

        /// <summary>
        /// Besides the country list, this loader subscribes to the configuration event that
        /// TdsCountryDataSelected triggers later.
        /// </summary>
        private void GetTDSCountries()
        {
            ShowSpinner();
            tdsCountrySettingViewModel = new TDSCountrySettingsViewModel();
            tdsCountrySettingViewModel.GetTDSCountries();
            tdsCountrySettingViewModel.countryTDSEventHandler += CountryTdsDataReceived;
            tdsCountrySettingViewModel.countryTDSErrorEventHandler += LanguageDataErrorReceived;
            tdsCountrySettingViewModel.configTDSEventHandler += TDSConfigurationSettings;
        }

        /// <summary>
        /// Pre-checks the saved TDS country by Name before binding the country list.
        /// </summary>
        private void CountryTdsDataReceived(object sender, EventArgs e)
        {
            SettingsAdapter.checkedPosition = -1;
            int selectionPosition = 0;
            if (AppSettings.Instance.TdsCountrySetting != null)
            {
                foreach (Setting setting in tdsCountrySettingViewModel.countries)
                {
                    if (setting.Name == AppSettings.Instance.TdsCountrySetting.Name)
                    {
                        SettingsAdapter.checkedPosition = selectionPosition;
                    }
                    selectionPosition = selectionPosition + 1;
                }
            }
            UserDialogs.Instance.HideLoading();

            settingsAdapter = new SettingsAdapter(tdsCountrySettingViewModel.countries);
            settingsAdapter.ItemClick += TdsCountryDataSelected;
            mRecycleView.SetAdapter(settingsAdapter);
            settingsAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Does not set MainActivity.Settings itself. It passes the country's Value to
        /// GetTDSConfiguration, and TDSConfigurationSettings sets the marker when the configuration
        /// arrives.
        /// </summary>
        private void TdsCountryDataSelected(object sender, int position)
        {
            AppSettings.Instance.TdsCountrySettingTemp = tdsCountrySettingViewModel.countries[position];
            tdsCountrySettingViewModel.GetTDSConfiguration(tdsCountrySettingViewModel.countries[position].Value);
        }

        private void GetMSDSBrands()
        {
            ShowSpinner();
            mSDSBrandSettingViewModel = new MSDSBrandSettingViewModel();
            mSDSBrandSettingViewModel.GetMSDSBrands();
            mSDSBrandSettingViewModel.brandMSDSEventHandler += BrandDataReceived;
            mSDSBrandSettingViewModel.brandMSDSErrorEventHandler += LanguageDataErrorReceived;
        }
        /// <summary>
        /// Hides the spinner before scanning, unlike the other handlers. It is also the only
        /// handler that changes the activity title.
        /// </summary>
        private void BrandDataReceived(object sender, EventArgs e)
        {
            UserDialogs.Instance.HideLoading();
            SettingsAdapter.checkedPosition = -1;
            int selectionPosition = 0;
            if (AppSettings.Instance.MsdsBrandSetting != null)
            {
                foreach (Setting setting in mSDSBrandSettingViewModel.brands)
                {
                    if (setting.Name == AppSettings.Instance.MsdsBrandSetting.Name)
                    {
                        SettingsAdapter.checkedPosition = selectionPosition;
                    }
                    selectionPosition = selectionPosition + 1;
                }
            }
            Activity.Title = "Select brand";
            settingsAdapter = new SettingsAdapter(mSDSBrandSettingViewModel.brands);
            settingsAdapter.ItemClick += MSDSBrandDataSelected;
            mRecycleView.SetAdapter(settingsAdapter);
            settingsAdapter.NotifyDataSetChanged();
        }
        private void MSDSBrandDataSelected(object sender, int e)
        {
            MainActivity.Settings = "MSDSBrand";
            AppSettings.Instance.MsdsBrandSettingTemp = mSDSBrandSettingViewModel.brands[e];
        }

        /// <summary>
        /// The MSDS language result is handled by MSDSLanguageDataReceived, and failures go to the
        /// shared error handler.
        /// </summary>
        private void GetMSDSLanguages()
        {
            ShowSpinner();
            mSDSLanguageSettingViewModel = new MSDSLanguageSettingViewModel();
            mSDSLanguageSettingViewModel.GetMSDSLanguage();
            mSDSLanguageSettingViewModel.languageMSDSEventHandler += MSDSLanguageDataReceived;
            mSDSLanguageSettingViewModel.languageMSDSErrorEventHandler += LanguageDataErrorReceived;
        }

        /// <summary>
        /// As with TDS countries, it also subscribes to the search-configuration event that a
        /// country tap triggers.
        /// </summary>
        private void GetMSDSCountries()
        {
            ShowSpinner();
            mSDSCountrySettingViewModel = new MSDSCountrySettingViewModel();
            mSDSCountrySettingViewModel.GetMSDSCountries();
            mSDSCountrySettingViewModel.countryMSDSEventHandler += CountryDataReceived;
            mSDSCountrySettingViewModel.countryMSDSErrorEventHandler += LanguageDataErrorReceived;
            mSDSCountrySettingViewModel.MsdsSearchConfig += GetMsdsSearchConfig_Handler;
        }

        /// <summary>
        /// Wraps the raw configuration string as the Value of a Setting with an empty Name and
        /// stores it directly on AppSettings, not in a Temp field.
        /// </summary>
        private void TDSConfigurationSettings(object sender, string result)
        {
            MainActivity.Settings = "TDSConfiguration";
            AppSettings.Instance.TdsSearchConfigSetting = new Setting(string.Empty, result);

        }

        /// <summary>
        /// Pre-checks the saved MSDS country by Name before binding the country list.
        /// </summary>
        private void CountryDataReceived(object sender, EventArgs e)
        {
            SettingsAdapter.checkedPosition = -1;
            int selectionPosition = 0;
            if (AppSettings.Instance.MsdsCountrySetting != null)
            {
                foreach (Setting setting in mSDSCountrySettingViewModel.countries)
                {
                    if (setting.Name == AppSettings.Instance.MsdsCountrySetting.Name)
                    {
                        SettingsAdapter.checkedPosition = selectionPosition;
                    }
                    selectionPosition = selectionPosition + 1;
                }
            }
            UserDialogs.Instance.HideLoading();
            settingsAdapter = new SettingsAdapter(mSDSCountrySettingViewModel.countries);
            settingsAdapter.ItemClick += MSDSCountryDataSelected;
            mRecycleView.SetAdapter(settingsAdapter);
            settingsAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Keeps the tapped country in the Temp field and requests that country's search
        /// configuration using its Value.
        /// </summary>
        private void MSDSCountryDataSelected(object sender, int position)
        {
            AppSettings.Instance.MsdsCountrySettingTemp = mSDSCountrySettingViewModel.countries[position];
            mSDSCountrySettingViewModel.GetMSDSSearchConfiguration(mSDSCountrySettingViewModel.countries[position].Value);
        }
        /// <summary>
        /// Stores the downloaded string the same way as the TDS configuration: an empty Name, with
        /// the result as Value.
        /// </summary>
        private void GetMsdsSearchConfig_Handler(object o, DownloadStringCompletedEventArgs e)
        {
            AppSettings.Instance.MsdsSearchConfigSetting = new Setting(string.Empty, e.Result);
            MainActivity.Settings = "MSDSConfiguration";
        }

        private void GetApplicationLanguage()
        {
            languageSettingsViewModel = new LanguageSettingsViewModel();
            ShowSpinner();
            languageSettingsViewModel.GetLanguages();
            languageSettingsViewModel.languageEventHandler += LanguageDataReceived;
            languageSettingsViewModel.languageErrorEventHandler += LanguageDataErrorReceived;
        }

        /// <summary>
        /// Same pre-check by Name against the saved MSDS language.
        /// </summary>
        private void MSDSLanguageDataReceived(object sender, EventArgs e)
        {
            SettingsAdapter.checkedPosition = -1;
            int selectionPosition = 0;
            if (AppSettings.Instance.MsdsLanguageSetting != null)
            {
                foreach (Setting setting in mSDSLanguageSettingViewModel.languages)
                {
                    if (setting.Name == AppSettings.Instance.MsdsLanguageSetting.Name)
                    {
                        SettingsAdapter.checkedPosition = selectionPosition;
                    }
                    selectionPosition = selectionPosition + 1;
                }
            }
            UserDialogs.Instance.HideLoading();
            settingsAdapter = new SettingsAdapter(mSDSLanguageSettingViewModel.languages);
            settingsAdapter.ItemClick += MSDSLanguageDataSelected;
            mRecycleView.SetAdapter(settingsAdapter);
            settingsAdapter.NotifyDataSetChanged();
        }

        private void MSDSLanguageDataSelected(object sender, int e)
        {
            MainActivity.Settings = "MSDSLanguage";
            AppSettings.Instance.MsdsLanguageSettingTemp = mSDSLanguageSettingViewModel.languages[e];
        }

        /// <summary>
        /// A black-masked loading overlay. Each result handler and the error handler hide it again.
        /// </summary>
        private void ShowSpinner()
        {
            UserDialogs.Instance.ShowLoading("Loading", Acr.UserDialogs.MaskType.Black);
        }

        /// <summary>
        /// Shared failure handler for every loader. It hides the spinner and shows the message, and
        /// its OK button calls OnBackPressed, leaving a screen whose list could not load.
        /// </summary>
        private void LanguageDataErrorReceived(object sender, string errorMessage)
        {
            if (alert != null && alert.IsShowing)
            {
                alert.Dismiss();
            }
            UserDialogs.Instance.HideLoading();
            var builder = new Android.App.AlertDialog.Builder(Context);
            alert = builder.Create();
            alert.SetTitle("Alert!!!");
            alert.SetMessage(errorMessage);
            alert.SetButton("OK", (c, ev) =>
            {
                Activity.OnBackPressed();
            });
            alert.Show();
        }

        /// <summary>
        /// The app-language list matches Description against the saved Value because
        /// MAdapter_ItemClick stores Code as Name and Description as Value. For example, a saved
        /// Value equal to the third language's Description pre-checks index 2.
        /// </summary>
        private void LanguageDataReceived(object sender, EventArgs e)
        {
            SelectItemAdapter.checkedPosition = -1;
            int selectionPosition = 0;
            if (AppSettings.Instance.ApplicationLanguageSetting != null)
            {
                foreach (ApplicationLanguage applicationLanguage in languageSettingsViewModel.languages)
                {
                    if (applicationLanguage.Description == AppSettings.Instance.ApplicationLanguageSetting.Value)
                    {
                        SelectItemAdapter.checkedPosition = selectionPosition;
                    }
                    selectionPosition = selectionPosition + 1;
                }
            }
            UserDialogs.Instance.HideLoading();
            mAdapter = new SelectItemAdapter(languageSettingsViewModel.languages);
            mAdapter.ItemClick += MAdapter_ItemClick;
            mRecycleView.SetAdapter(mAdapter);
            mAdapter.NotifyDataSetChanged();
        }

        #region Update UI before Destroying View
        /// <summary>
        /// Turns off the up arrow that OnViewCreated enabled, so the screen shown next does not
        /// inherit it.
        /// </summary>
        public override void OnDestroyView()
        {
            ((AppCompatActivity)Activity).SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            base.OnDestroyView();
        }
        #endregion

        /// <summary>
        /// mRecycleView must be assigned here before any result handler runs, because every handler
        /// calls SetAdapter on it.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            mRecycleView = view.FindViewById<RecyclerView>(Resource.Id.my_recycler_view);
            mLayoutManager = new LinearLayoutManager(Activity);
            mRecycleView.SetLayoutManager(mLayoutManager);
            ((AppCompatActivity)Activity).SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            base.OnViewCreated(view, savedInstanceState);
        }

        /// <summary>
        /// Unlike the other lists, the language choice is written straight into
        /// ApplicationLanguageSetting and persisted at once, with no Temp field.
        /// </summary>
        private void MAdapter_ItemClick(object sender, int e)
        {
            var langValue = languageSettingsViewModel.languages[e];
            Setting languageSettings = new Setting();
            languageSettings.Name = langValue.Code;
            languageSettings.Value = langValue.Description;

            AppSettings.Instance.ApplicationLanguageSetting = languageSettings;
            AppSettings.Instance.SaveSettings();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Inflates the Done menu through the activity's inflater rather than the inflater
            // parameter.
            Activity.MenuInflater.Inflate(Resource.Menu.DoneMenu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }
        #region options menu item select

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            switch (id)
            {

                // Done validates and then navigates through SaveSelection; returning true marks
                // the item as handled.
                case Resource.Id.done_menu:
                    {
                        SaveSelection();
                        return true;
                    }

                default:
                    {
                        return base.OnOptionsItemSelected(item);
                    }

            }
        }

        /// <summary>
        /// Its OK button only dismisses the dialog, so the user stays on the list to pick an item,
        /// unlike the error alert, which navigates back.
        /// </summary>
        public void ShowValidationAlert()
        {
            if (alert != null && alert.IsShowing)
            {
                alert.Dismiss();
            }
            UserDialogs.Instance.HideLoading();
            var builder = new Android.App.AlertDialog.Builder(Context);
            alert = builder.Create();
            alert.SetTitle("Alert!!!");
            alert.SetMessage("Please select to Continue");
            alert.SetButton("OK", (c, ev) =>
            {
                alert.Dismiss();
            });
            alert.Show();
        }

        private void SaveSelection()
        {


            // Checked for every list type, not only the language list, so without a saved
            // application language no other setting can be confirmed.
            if (string.IsNullOrEmpty(AppSettings.Instance.ApplicationLanguageSetting?.Value))
            {
                ShowValidationAlert();
                return;
            }

            // Rejects Done while the adapter chosen by CheckedPosition reports no selected row
            // (-1).
            if (CheckedPosition == -1)
            {
                ShowValidationAlert();
                return;
            }
            // Brand lists move forward to SettingsFragment, which replaces the container, and the
            // transaction is added to the back stack under "selectItem" so Back returns here.
            // Every other list simply goes back.
            if (setting == AppSettings.MSDS_BRAND || setting == AppSettings.TDS_BRAND)
            {
                var fragment = SettingsFragment.NewInstance();
                Android.Support.V4.App.FragmentManager manager = FragmentManager;
                Android.Support.V4.App.FragmentTransaction trans = manager.BeginTransaction();
                trans.AddToBackStack("selectItem");
                trans.Replace(Resource.Id.frag_container_frame, fragment);
                trans.Commit();
            }
            else
            {
                Activity.OnBackPressed();
            }


        }

        #endregion
    }
}
