/*
 * Hosts the app's main screen. On creation it copies a bundled SQLite database from the assets
 * into the database folder if the file is not there yet, sets up the toolbar, connects the bottom
 * navigation to fragment swaps in the main container, and shows the search fragment. Back presses
 * on the three top-level titles close the task, while on other screens they pop the fragment back
 * stack. The options-item handler reads the static Settings key and SelectItemFragment's static
 * state to move a pending temp setting into AppSettings, clears the settings that depend on it,
 * saves, and returns to the previous screen.
 */
using Acr.UserDialogs;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using MSDS_TDS_Library.Adapters;
using MSDS_TDS_Library.Fragments;
using Plugin.Permissions;
using System;
using System.IO;
using static Android.Support.Design.Widget.BottomNavigationView;

namespace MSDS_TDS_Library
{
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar", MainLauncher = false)]
    public class MainActivity : AppCompatActivity
    {
        /// <summary>
        /// Keeps the last validation dialog so that a repeated call can dismiss the one still
        /// showing before it builds a new one.
        /// </summary>
        Android.App.AlertDialog alert;
        /// <summary>
        /// Names which pending setting OnOptionsItemSelected commits. It is compared against fixed
        /// strings such as "TdsBrand", and any other value commits nothing, although the settings
        /// are still saved.
        /// </summary>
        public static string Settings;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            UserDialogs.Init(this);
            SetContentView(Resource.Layout.activity_main);
            // Runs before any fragment is shown, so the database file exists by the time the first
            // screen needs it.
            CopyDBToDocuments();
            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            if (toolbar != null)
            {
                SetSupportActionBar(toolbar);
                this.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
                this.SupportActionBar.SetHomeButtonEnabled(true);
            }

            bottomNavigation = FindViewById<BottomNavigationView>(Resource.Id.navigation);
            // The selection is set before the handler is subscribed, so no event reaches
            // LoadFragment here, and the first fragment is loaded explicitly below.
            bottomNavigation.SelectedItemId = Resource.Id.navigation_main;
            bottomNavigation.NavigationItemSelected += BottomNavigation_NavigationItemSelected; ;

            var fragment = SearchFragment.GetInstance();
            // Only this first transaction goes on the back stack. Tab switches in LoadFragment do
            // not.
            SupportFragmentManager.BeginTransaction()
           .AddToBackStack(null)
            .Replace(Resource.Id.main_container, fragment)
            .Commit();
        }

        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            return base.OnKeyDown(keyCode, e);
        }
        public override void OnBackPressed()
        {

            // Top-level screens are recognised by the activity title text, so those fragments must
            // set exactly these titles. Any other title pops one fragment instead.
            if (Title == "Search" || Title == "My Documents" || Title == "Settings")
            {
                // FinishAffinity also finishes the activities below this one in the task that
                // share its affinity, so the app closes rather than returning to an earlier
                // screen.
                FinishAffinity();
                Finish();
            }
            else
            {
                SupportFragmentManager.PopBackStackImmediate();
            }
        }

        private void BottomNavigation_NavigationItemSelected(object sender, NavigationItemSelectedEventArgs e)
        {
            this.LoadFragment(e.Item.ItemId);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Passes the result on to Plugin.Permissions so that its pending permission requests
            // can complete.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        private void CopyDBToDocuments()
        {
            var dbPath = Helper.GetDBPath();
            var path = System.IO.Path.Combine(dbPath, "history.sqlite");

            // The copy happens only when the file is missing, so an existing database is never
            // overwritten by the bundled one.
            if (!File.Exists(path))
            {
                if (!Directory.Exists(dbPath))
                {
                    Directory.CreateDirectory(dbPath);
                }
                Java.IO.OutputStream outp = new Java.IO.FileOutputStream(path);
                Stream inp = this.Assets.Open("history.sqlite");



                byte[] buffer = new byte[1024];
                int length;


                // Read returns 0 at the end of the asset, which ends the loop. For example, a
                // 2500-byte asset is written in chunks of 1024, 1024 and 452 bytes.
                while ((length = inp.Read(buffer)) > 0)
                {
                    outp.Write(buffer, 0, length);
                }

                outp.Flush();
                outp.Close();
                inp.Close();
            }

        }
        private void LoadFragment(int id)
        {
            Android.Support.V4.App.Fragment fragment = null;
            // An id that matches none of the three cases leaves fragment null, and the method
            // returns without changing the screen.
            switch (id)
            {
                case Resource.Id.navigation_dashboard:
                    fragment = MyDocumentsFragment.GetInstance();
                    break;
                case Resource.Id.navigation_main:
                    fragment = SearchFragment.GetInstance();
                    break;
                case Resource.Id.navigation_notifications:
                    fragment = SettingsFragment.GetInstance(); ;
                    break;
            }
            if (fragment == null)
                return;

            SupportFragmentManager.BeginTransaction()
                  .Replace(Resource.Id.main_container, fragment)
                  .Commit();
        }
        public static BottomNavigationView bottomNavigation;
        public void ShowValidationAlert()
        {
            // Hides any loading indicator first so the alert is not left underneath it.
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            if (alert != null && alert.IsShowing)
            {
                alert.Dismiss();
            }
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
            alert = builder.Create();
            alert.SetTitle("Alert!!!");
            alert.SetMessage("Please select to Continue");

            // The OK handler is empty, so pressing it only closes the dialog.
            alert.SetButton("OK", (c, ev) =>
            {
            });

            alert.Show();
            return;
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Items without a condensed title skip the commit logic and only pop the back stack at
            // the end.
            if (item.TitleCondensedFormatted != null)
            {
                // When a language setting already exists and SelectItemFragment.setting is an
                // empty string, the screen is popped without committing or saving anything.
                if (!string.IsNullOrEmpty(AppSettings.Instance.ApplicationLanguageSetting.Value))
                {
                    if (SelectItemFragment.setting == "")
                    {
                        this.SupportFragmentManager.PopBackStackImmediate();
                        return base.OnOptionsItemSelected(item);
                    }
                }

                // A position of -1 means nothing is selected. The alert is shown and true is
                // returned, which consumes the event and keeps the user on the selection screen.
                if (SelectItemFragment.CheckedPosition == -1)
                {
                    ShowValidationAlert();
                    return true;
                }
                // Each level clears every level below it. A TDS country change clears language,
                // brand and category, a language change clears brand and category, a brand change
                // clears category, and a category change clears nothing. The MSDS branches follow
                // the same order.
                if (Settings == "TdsBrand")
                {
                    AppSettings.Instance.TdsBrandSetting = AppSettings.Instance.TdsBrandSettingTemp;
                    AppSettings.Instance.TdsCategorySetting = new Setting(string.Empty, string.Empty);
                }
                else if (Settings == "TdsLanguageData")
                {
                    AppSettings.Instance.TdsLanguageSetting = AppSettings.Instance.TdsLanguageSettingTemp;
                    AppSettings.Instance.TdsBrandSetting = new Setting(string.Empty, string.Empty);
                    AppSettings.Instance.TdsCategorySetting = new Setting(string.Empty, string.Empty);
                }
                else if (Settings == "TDSConfiguration")
                {
                    AppSettings.Instance.TdsCountrySetting = AppSettings.Instance.TdsCountrySettingTemp;
                    AppSettings.Instance.TdsLanguageSetting = new Setting(string.Empty, string.Empty);
                    AppSettings.Instance.TdsBrandSetting = new Setting(string.Empty, string.Empty);
                    AppSettings.Instance.TdsCategorySetting = new Setting(string.Empty, string.Empty);
                }
                else if (Settings == "TDSCategory")
                {
                    AppSettings.Instance.TdsCategorySetting = AppSettings.Instance.TdsCategorySettingTemp;
                }
                else if (Settings == "MSDSConfiguration")
                {
                    AppSettings.Instance.MsdsCountrySetting = AppSettings.Instance.MsdsCountrySettingTemp;
                    AppSettings.Instance.MsdsLanguageSetting = new Setting(string.Empty, string.Empty);
                    AppSettings.Instance.MsdsBrandSetting = new Setting(string.Empty, string.Empty);
                    AppSettings.Instance.MsdsCategorySetting = new Setting(string.Empty, string.Empty);
                }
                else if (Settings == "MSDSLanguage")
                {
                    AppSettings.Instance.MsdsLanguageSetting = AppSettings.Instance.MsdsLanguageSettingTemp;
                    AppSettings.Instance.MsdsBrandSetting = new Setting(string.Empty, string.Empty);
                    AppSettings.Instance.MsdsCategorySetting = new Setting(string.Empty, string.Empty);
                }
                else if (Settings == "MSDSBrand")
                {
                    AppSettings.Instance.MsdsBrandSetting = AppSettings.Instance.MsdsBrandSettingTemp;
                    AppSettings.Instance.MsdsCategorySetting = new Setting(string.Empty, string.Empty);
                }
                else if (Settings == "MSDSCategory")
                {
                    AppSettings.Instance.MsdsCategorySetting = AppSettings.Instance.MsdsCategorySettingTemp;
                }
                // Runs even when Settings matched none of the branches. In that case it saves the
                // settings unchanged.
                AppSettings.Instance.SaveSettings();
            }
            // Returns to the screen that opened the selection once the choice has been committed.
            this.SupportFragmentManager.PopBackStackImmediate();
            return base.OnOptionsItemSelected(item);
        }
    }

}
