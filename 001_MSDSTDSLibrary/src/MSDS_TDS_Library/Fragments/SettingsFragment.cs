/*
 * Builds the top-level settings screen from four rows (language, MSDS, TDS and customer portal),
 * each a reused row layout whose title and detail text are filled in code. A tap on a row sets the
 * activity title and calls LoadFragment with a number from 0 to 3, which picks the next screen and
 * pushes it onto the back stack in place of this one. The detail texts come from AppSettings when
 * the view is created. The portal row first checks network access and asks for confirmation in a
 * dialog.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using Xamarin.Essentials;

namespace MSDS_TDS_Library.Fragments
{
    public class SettingsFragment : Fragment
    {
        /// <summary>
        /// Backing field for GetInstance; NewInstance bypasses it and always builds a new fragment.
        /// </summary>
        public static SettingsFragment settingsFragment;
        /// <summary>
        /// Holds the portal confirmation dialog so that its Cancel button can dismiss it.
        /// </summary>
        private Android.App.AlertDialog alert;
        private TextView languageText;
        private TextView mSDSText;
        private TextView tDSText;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Activity.Title = "Settings";
        }

        public static SettingsFragment NewInstance()
        {
            return new SettingsFragment { Arguments = new Bundle() };
        }

        /// <summary>
        /// Creates one shared instance on first call and returns that same instance on every later
        /// call.
        /// </summary>
        public static SettingsFragment GetInstance() {

            if (settingsFragment == null)
            {
                settingsFragment = new SettingsFragment() { Arguments = new Bundle() };
            }
            return settingsFragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Activity.Title = "Settings";
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.settings_fragment, null);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            Activity.Title = "Settings";
            View languageSetting = view.FindViewById(Resource.Id.LanguageLayout);
            TextView languageTitle = (TextView)languageSetting.FindViewById(Resource.Id.SettingTitle);
            languageTitle.Text = "Language";
            LinearLayout languageLayout = (LinearLayout)languageSetting.FindViewById(Resource.Id.SettingLayout);
            // Both the row's inner layout and the row itself get the handler, so a tap on either
            // area opens the screen.
            languageLayout.Click += LanguageSetting_Click;
            languageSetting.Click += LanguageSetting_Click;
            languageText = (TextView)languageSetting.FindViewById(Resource.Id.SettingDetail);
            languageText.Text = "";

            View mSDSSetting = view.FindViewById(Resource.Id.MsdsSetting);
            TextView mSDSTitle = (TextView)mSDSSetting.FindViewById(Resource.Id.SettingTitle);
            mSDSTitle.Text = "MSDS Settings";
            LinearLayout mSDSLayout = (LinearLayout)mSDSSetting.FindViewById(Resource.Id.SettingLayout);
            mSDSLayout.Click += MsdsSetting_Click;
            mSDSSetting.Click += MsdsSetting_Click;
            mSDSText = (TextView)mSDSSetting.FindViewById(Resource.Id.SettingDetail);

            View tDSSetting = view.FindViewById(Resource.Id.TdsSetting);
            TextView tDSTitle = (TextView)tDSSetting.FindViewById(Resource.Id.SettingTitle);
            tDSTitle.Text = "TDS Settings";
            LinearLayout tDSLayout = (LinearLayout)tDSSetting.FindViewById(Resource.Id.SettingLayout);
            tDSLayout.Click += TdsSetting_Click;
            tDSSetting.Click += TdsSetting_Click;
            tDSText = (TextView)tDSSetting.FindViewById(Resource.Id.SettingDetail);
            tDSText.Text = "";

            View customerSetting = view.FindViewById(Resource.Id.CustomerSetting);
            LinearLayout customerLayout = (LinearLayout)customerSetting.FindViewById(Resource.Id.SettingLayout);
            customerLayout.Click += CustomerSetting_Click;
            customerSetting.Click += CustomerSetting_Click;
            TextView customerTitle = (TextView)customerSetting.FindViewById(Resource.Id.SettingTitle);
            customerTitle.Text = "Customer Service Portal";
            TextView customerDetail = (TextView)customerSetting.FindViewById(Resource.Id.SettingDetail);
            customerDetail.Text = "";

            // Runs after the lookups above, since it writes into the detail views they stored.
            RefreshUi();
            base.OnViewCreated(view, savedInstanceState);
        }

        /// <summary>
        /// Shows the current language, MSDS brand and TDS brand values from the shared AppSettings
        /// instance.
        /// </summary>
        private void RefreshUi()
        {
            languageText.Text = AppSettings.Instance.ApplicationLanguageSetting.Value;
            mSDSText.Text = AppSettings.Instance.MsdsBrandSetting.Value;
            tDSText.Text = AppSettings.Instance.TdsBrandSetting.Value;
        }

        /// <summary>
        /// Number 3 goes through the network check and dialog in LoadFragment.
        /// </summary>
        private void CustomerSetting_Click(object sender, EventArgs e)
        {
            Activity.Title = "Customer Service Portal";
            LoadFragment(3);
        }

        private void TdsSetting_Click(object sender, EventArgs e)
        {
            Activity.Title = "TDS Settings";
            LoadFragment(2);
        }

        private void LanguageSetting_Click(object sender, EventArgs e)
        {
            Activity.Title = "Language";
            LoadFragment(0);
        }

        private void MsdsSetting_Click(object sender, EventArgs e)
        {
            Activity.Title = "MSDS Settings";
            LoadFragment(1);
        }

        /// <summary>
        /// Numbers map as 0 language list, 1 MSDS settings, 2 TDS settings, 3 customer portal; any
        /// other number leaves fragment null and nothing happens.
        /// </summary>
        private void LoadFragment(int id)
        {
            // Read once up front; only case 3 uses it.
            var current = Connectivity.NetworkAccess;

            Fragment fragment = null;
            switch (id)
            {
                case 0:
                    // Opens the selection list with an empty string as its argument.
                    fragment = SelectItemFragment.NewInstance("");
                    break;
                case 1:
                    fragment = MSDSSettingsFragment.NewInstance();
                    break;
                case 2:
                    fragment = TDSSettingsFragment.NewInstance();
                    break;
                case 3:
                    if (current == NetworkAccess.Internet)
                    {
                        Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this.Context);
                        alert = builder.Create();
                        alert.SetTitle("MSDS/TDS Library");
                        alert.SetMessage("Go to customer Service Portal and Leave the app.");
                        alert.SetButton("OK", (c, ev) =>
                        {
                            // Assigns the captured local only after OK is tapped, by which time
                            // LoadFragment has returned, so this handler commits its own
                            // transaction into content_frame.
                            fragment = CustomerPortalFragment.NewInstance();

                         FragmentManager.BeginTransaction()
                        .AddToBackStack("selectItem")
                        .Replace(Resource.Id.content_frame, fragment)
                        .Commit();
                        });
                        alert.SetButton2("Cancel", (c, ev) => { alert.Dismiss(); });
                        alert.Show();
                    }
                    else
                    {
                        // Without internet access, only a notice is shown and no screen changes.
                        Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this.Context);
                        Android.App.AlertDialog alert = builder.Create();
                        alert.SetTitle("Alert!!!");
                        alert.SetMessage("Network Unavailable");
                        alert.SetButton("OK", (c, ev) =>
                        {
                            return;
                        });
                        alert.Show();
                    }
                    break;
            }

            // Case 3 always arrives here with fragment still null, since its screen change, if
            // any, happens in the dialog's OK handler.
            if (fragment == null)
                return;

            // For a fragment added into a container, this.Id is that container's id, so the new
            // screen takes this one's place and Back returns here.
            FragmentManager.BeginTransaction()
                .AddToBackStack("selectItem")
                .Replace(this.Id, fragment)
                .Commit();
        }
    }
}
