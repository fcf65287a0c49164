using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using System;


namespace MSDS_TDS_Library.Fragments
{
    public class MSDSSettingsFragment: Fragment
    {
        private TextView languageText;
        private TextView countryText;
        private TextView brandText;
        private Fragment fragment;


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public static MSDSSettingsFragment NewInstance()
        {
            return new MSDSSettingsFragment { Arguments = new Bundle() };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.MSDS_settings_fragment, null);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            Activity.Title = "MSDS settings";
            ((AppCompatActivity)this.Activity).SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            View countrySetting = view.FindViewById(Resource.Id.CountrySetting);
            LinearLayout countryLayout = (LinearLayout)countrySetting.FindViewById(Resource.Id.SettingLayout);
            countryLayout.Click += CountrySetting_Click;
            TextView countryTitle = (TextView)countrySetting.FindViewById(Resource.Id.SettingTitle);
            countryTitle.Text = "Select your country";
            countryText = (TextView)countrySetting.FindViewById(Resource.Id.SettingDetail);
            countrySetting.Click += CountrySetting_Click;

            View languageSetting = view.FindViewById(Resource.Id.LanguageSetting);
            LinearLayout languagelayout = (LinearLayout)languageSetting.FindViewById(Resource.Id.SettingLayout);
            languagelayout.Click += LanguageSetting_Click;
            TextView languageTitle = (TextView)languageSetting.FindViewById(Resource.Id.SettingTitle);
            languageTitle.Text = "Select your language";
            languageText = (TextView)languageSetting.FindViewById(Resource.Id.SettingDetail);
            languageSetting.Click += LanguageSetting_Click;

            View brandSetting = view.FindViewById(Resource.Id.BrandSetting);
            LinearLayout brandLayout = (LinearLayout)brandSetting.FindViewById(Resource.Id.SettingLayout);
            brandLayout.Click += BrandSetting_Click;
            TextView brandTitle = (TextView)brandSetting.FindViewById(Resource.Id.SettingTitle);
            brandText = (TextView)brandSetting.FindViewById(Resource.Id.SettingDetail);
            brandTitle.Text = "Select brand";
            brandSetting.Click += BrandSetting_Click;
            RefreshUi();
            base.OnViewCreated(view, savedInstanceState);
        }
        private void RefreshUi()
        {
            languageText.Text = AppSettings.Instance.MsdsLanguageSetting.Value;
            countryText.Text = AppSettings.Instance.MsdsCountrySetting.Value;
            brandText.Text = AppSettings.Instance.MsdsBrandSetting.Value;
        }

        private void BrandSetting_Click(object sender, EventArgs e)
        {
            Activity.Title = "Select brand";
            MSDS_TDS_Library.Adapters.SettingsAdapter.checkedPosition = -1;
            fragment = SelectItemFragment.NewInstance(AppSettings.MSDS_BRAND);
            LoadFragment();

        }

        public override void OnDestroyView()
        {
            ((AppCompatActivity)Activity).SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            base.OnDestroyView();
        }

        private void LanguageSetting_Click(object sender, EventArgs e)
        {
            Activity.Title = "Select your language";
            MSDS_TDS_Library.Adapters.SettingsAdapter.checkedPosition = -1;
            fragment = SelectItemFragment.NewInstance(AppSettings.MSDS_LANGUAGE);
            LoadFragment();
        }

        private void CountrySetting_Click(object sender, EventArgs e)
        {
            Activity.Title = "Select your country";
            MSDS_TDS_Library.Adapters.SettingsAdapter.checkedPosition = -1;
            fragment = SelectItemFragment.NewInstance(AppSettings.MSDS_COUNTRY);
            LoadFragment();
        }

        private void LoadFragment()
        {
            if (fragment != null)
            { 
                FragmentManager.BeginTransaction()
                .AddToBackStack("selectItem")
                .Replace(this.Id, fragment)
                .Commit();
            }
        }
    }
}
