/*
 * Shows a data-sheet search screen with two modes, MSDS and TDS, chosen by the static flag
 * AppSettings.iS_MSDSMode, which survives view and fragment recreation. When settings are
 * incomplete, a welcome dialog leads to settings and the view is left unwired. A submitted query
 * goes to SearchViewModel.GetDataSheet, and the view model answers through events handled here:
 * results, errors, a saved-document limit alert, a local PDF path to open, and a switch to the
 * documents tab. Results are deduplicated by file name and kept in static per-mode fields. Adapter
 * item positions index into those fields to open or save a sheet.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using static Android.Widget.SearchView;
using MSDS_TDS_Library.Adapters;
using Android.Support.V4.App;
using Android.Graphics;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using System;
using Java.IO;
using Android.Util;
using MSDS_TDS_Library_Core.ViewModel;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using Xamarin.Essentials;
using Acr.UserDialogs;
using Android.Net;
using Android.Support.V4.Content;
using Environment = Android.OS.Environment;
using Uri = Android.Net.Uri;

namespace MSDS_TDS_Library.Fragments
{
    /// <summary>
    /// Implements IOnQueryTextListener so that the SearchView reports typing and submits to
    /// OnQueryTextChange and OnQueryTextSubmit once OnViewCreated registers this fragment as its
    /// listener.
    /// </summary>
    public class SearchFragment : Android.Support.V4.App.Fragment, IOnQueryTextListener
    {
        /// <summary>
        /// Holds the shared instance handed out by GetInstance; NewInstance creates a separate
        /// fragment on every call and does not touch this field.
        /// </summary>
        public static SearchFragment searchFragment;
        public IList<DataSheet> DataSheetTemp;
        Button msdsButton;
        Button tdsButton;
        /// <summary>
        /// Shared by every dialog this fragment shows, so a new dialog can close the one before it
        /// through this reference.
        /// </summary>
        AlertDialog alert;
        /// <summary>
        /// Static, so the last MSDS result outlives the view and the fragment instance;
        /// OnViewCreated and MsdsButton_Click rebuild the adapter from it, and adapter positions
        /// are looked up in its DataSheets.
        /// </summary>
        public static SearchResult searchResultMSDS;
        SearchAdapter mSDSadapter;
        /// <summary>
        /// The TDS counterpart of searchResultMSDS, read the same way by OnViewCreated,
        /// TdsButton_Click and the TDS item handlers.
        /// </summary>
        public static SearchResult searchResultTDS;
        SearchAdapter tDSadapter;
        private TextView brandText;
        private TextView category;
        private SearchView sv;
        private RecyclerView recyclerView;
        /// <summary>
        /// Created once per fragment instance in OnViewCreated and kept when the view is recreated,
        /// so its download and searchText fields persist between views.
        /// </summary>
        private SearchViewModel searchViewModel;
        Android.Support.V4.App.Fragment fragment;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.Activity.Title = "Search";
        }
        public static SearchFragment NewInstance()
        {
            return new SearchFragment { Arguments = new Bundle() };
        }
        /// <summary>
        /// Creates the shared fragment on the first call only; later calls return the same object,
        /// including any static state it holds.
        /// </summary>
        public static SearchFragment GetInstance()
        {
            if (searchFragment == null)
            {
                searchFragment = new SearchFragment { Arguments = new Bundle() };

            }
            return searchFragment;
        }

        /// <summary>
        /// Runs the configuration check before inflating, so the welcome dialog can appear even
        /// when OnViewCreated will then return early.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            this.Activity.Title = "Search";
            CheckConfigured();

            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.SearchFragment, null);
        }

        /// <summary>
        /// Resets every MSDS, TDS and application-language setting to a Setting with empty name and
        /// value, saves and reloads them, and then runs CheckConfigured again. CheckConfigured
        /// calls it when its own check throws.
        /// </summary>
        public void CreateInstance() {
            AppSettings.Instance.MsdsCountrySetting = new Setting(string.Empty, string.Empty);
            AppSettings.Instance.MsdsLanguageSetting = new Setting(string.Empty, string.Empty);
            AppSettings.Instance.MsdsBrandSetting = new Setting(string.Empty, string.Empty);
            AppSettings.Instance.MsdsCategorySetting = new Setting(string.Empty, string.Empty);
            AppSettings.Instance.TdsCountrySetting = new Setting(string.Empty, string.Empty);
            AppSettings.Instance.TdsSearchConfigSetting = new Setting(string.Empty, string.Empty);
            AppSettings.Instance.MsdsSearchConfigSetting = new Setting(string.Empty, string.Empty);
            AppSettings.Instance.TdsCountrySetting = new Setting(string.Empty, string.Empty);
            AppSettings.Instance.TdsLanguageSetting = new Setting(string.Empty, string.Empty);
            AppSettings.Instance.TdsBrandSetting = new Setting(string.Empty, string.Empty);
            AppSettings.Instance.TdsCategorySetting = new Setting(string.Empty, string.Empty);
            AppSettings.Instance.ApplicationLanguageSetting = new Setting(string.Empty, string.Empty);
            AppSettings.Instance.SaveSettings();
            AppSettings.Instance.ReloadSettings();
            CheckConfigured();

            }

        /// <summary>
        /// When Helper.AllSettingsConfigured reports false, closes any open dialog and shows a
        /// welcome dialog whose OK button opens SettingsFragment in main_content on the back stack.
        /// Any exception thrown here resets all settings through CreateInstance.
        /// </summary>
        private void CheckConfigured()
        {
            try
            {
                if (!Helper.AllSettingsConfigured())
                {
                    if (alert != null && alert.IsShowing)
                    {
                        alert.Dismiss();
                    }
                    AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(this.Context);
                    alert = dialogBuilder.Create();
                    alert.SetTitle("MSDS/TDS Library");
                    // Outside touches do not close the dialog, which leaves OK as its intended
                    // exit.
                    alert.SetCanceledOnTouchOutside(false);
                    alert.SetMessage("Welcome to the JaltaVan VELDEZO MSDS/TDS Library. Before searching please choose your MSDS and TDS settings.");
                    alert.SetButton("OK", (c, ev) =>
                    {
                        Android.Support.V4.App.Fragment fragment1 = SettingsFragment.NewInstance();
                        FragmentManager.BeginTransaction().AddToBackStack("selectItem").Replace(Resource.Id.main_content, fragment1).Commit();
                        // Selects the settings item in the bottom navigation so the tab highlight
                        // matches the fragment just shown.
                        MainActivity.bottomNavigation.SelectedItemId = Resource.Id.ic_settings;
                    });
                    alert.Show();
                }
            }
            catch (Exception)
            {
                CreateInstance();
            }
        }

      

        /// <summary>
        /// Returns early while settings are incomplete, so the fields stay null and no search
        /// listener is set; the handlers below rely on the wiring done after that check.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            if (!Helper.AllSettingsConfigured())
            {
                return;
            }
            brandText = view.FindViewById<TextView>(Resource.Id.selected_brand_label);

            msdsButton = view.FindViewById<Button>(Resource.Id.msdsTab);
            tdsButton = view.FindViewById<Button>(Resource.Id.tdsTab);
            category = view.FindViewById<TextView>(Resource.Id.category);

            if (searchViewModel == null)
            {
                searchViewModel = new SearchViewModel();
            }
            // Removing each handler before adding it keeps exactly one subscription per event when
            // OnViewCreated runs again for the same fragment and view model, for example on coming
            // back from the back stack.
            searchViewModel.searchEvent -= SearchDataSuccess;
            searchViewModel.searchEvent += SearchDataSuccess;

            searchViewModel.dataSuccessUiUpdate -= GotoDocumentPage;
            searchViewModel.dataSuccessUiUpdate+= GotoDocumentPage;

            searchViewModel.recordAlert -= ShowRecordAlert;
            searchViewModel.recordAlert += ShowRecordAlert;

             searchViewModel.viewPDFEvent -= ViewPDF;
            searchViewModel.viewPDFEvent += ViewPDF;

            searchViewModel.searchErrorEvent -= SearchDataError;
            searchViewModel.searchErrorEvent += SearchDataError;

            Android.Widget.RelativeLayout rl = view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.rl_Category);
            // The category row and the brand row both open the category picker through Rl_Click.
            rl.Click += Rl_Click;
            Android.Widget.LinearLayout llBrand = view.FindViewById<Android.Widget.LinearLayout>(Resource.Id.ll_brand);
            llBrand.Click += Rl_Click;

            msdsButton.Click += MsdsButton_Click;
            tdsButton.Click += TdsButton_Click;

            // Restores the tab chosen last time from the static flag; the active tab gets the
            // filled colour with white text and the other tab the reverse.
            if (AppSettings.iS_MSDSMode)
            {
                brandText.Text = "Search MSDS for  " + AppSettings.Instance.MsdsBrandSetting.Name;
                if (!string.IsNullOrEmpty(AppSettings.Instance.MsdsCategorySetting.Name))
                    category.Text = AppSettings.Instance.MsdsCategorySetting.Name;
                else
                    category.Text = "Select product category";
                msdsButton.SetBackgroundColor(Color.ParseColor("#1976d2"));
                msdsButton.SetTextColor(Color.White);
                tdsButton.SetTextColor(Color.ParseColor("#1976d2"));
                tdsButton.SetBackgroundColor(Color.White);

            }
            else
            {
                brandText.Text = "Search TDS for  " + AppSettings.Instance.TdsBrandSetting.Name;
                if (!string.IsNullOrEmpty(AppSettings.Instance.TdsCategorySetting.Name))
                    category.Text = AppSettings.Instance.TdsCategorySetting.Name;
                else
                    category.Text = "Select product category";
                tdsButton.SetBackgroundColor(Color.ParseColor("#1976d2"));
                msdsButton.SetTextColor(Color.ParseColor("#1976d2"));
                msdsButton.SetBackgroundColor(Color.White);
                tdsButton.SetTextColor(Color.White);
            }
            sv = view.FindViewById<SearchView>(Resource.Id.sv);
            recyclerView = view.FindViewById<RecyclerView>(Resource.Id.msds_recyclerView);

            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            recyclerView.SetItemAnimator(new DefaultItemAnimator());

            // Four cases: MSDS with a stored result, MSDS without one (empty list), TDS with a
            // stored result, and TDS without one. Only the current mode's adapter is built here;
            // the other is built by its tab's click handler.
            if (searchResultMSDS != null && AppSettings.iS_MSDSMode)
            {
                mSDSadapter = new SearchAdapter(searchResultMSDS.DataSheets, false);
                mSDSadapter.ItemClick += MSDSViewDataSelected;
                mSDSadapter.ItemAddClick += MSDSSaveDataSelected;
                recyclerView.SetAdapter(mSDSadapter);
                mSDSadapter.NotifyDataSetChanged();
            }
            else if (AppSettings.iS_MSDSMode)
            {
                mSDSadapter = new SearchAdapter(new List<DataSheet>(), false);
                mSDSadapter.ItemClick += MSDSViewDataSelected;
                mSDSadapter.ItemAddClick += MSDSSaveDataSelected;
                recyclerView.SetAdapter(mSDSadapter);
            }
            else if (searchResultTDS != null)
            {
                tDSadapter = new SearchAdapter(searchResultTDS.DataSheets, false);
                tDSadapter.ItemClick += TDSViewDataSelected;
                tDSadapter.ItemAddClick += TDSSaveDataSelected;
                recyclerView.SetAdapter(tDSadapter);
            }
            else
            {
                tDSadapter = new SearchAdapter(new List<DataSheet>(), false);
                tDSadapter.ItemClick += TDSViewDataSelected;
                tDSadapter.ItemAddClick += TDSSaveDataSelected;
                recyclerView.SetAdapter(tDSadapter);
            }

            sv.SetOnQueryTextListener(this);
            base.OnViewCreated(view, savedInstanceState);
            }

        /// <summary>
        /// Handles recordAlert. Hides the spinner started by a save, closes any open dialog and
        /// shows the saved-document limit message with an OK button that dismisses it.
        /// </summary>
        private void ShowRecordAlert(object sender, EventArgs e)
        {
            if (alert != null && alert.IsShowing)
            {
                alert.Dismiss();
            }
            UserDialogs.Instance.HideLoading();
            AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(this.Context);
            alert = dialogBuilder.Create();
          
            alert.SetTitle("Alert!!!");
            alert.SetMessage("Saved Document exceeded maximum limit of 50 .Please delete some document to continue");
            alert.SetButton("OK", (c, ev) =>
            {
                alert.Dismiss();
            });
            
            alert.Show();
        }

        /// <summary>
        /// Handles dataSuccessUiUpdate. Hides the spinner, selects the documents tab and puts the
        /// shared MyDocumentsFragment in main_content on the back stack, so Back returns to this
        /// screen.
        /// </summary>
        private void GotoDocumentPage(object sender, EventArgs e)
        {
            UserDialogs.Instance.HideLoading();
            MainActivity.bottomNavigation.SelectedItemId = Resource.Id.ic_document;
            fragment = MyDocumentsFragment.GetInstance();
            FragmentManager.BeginTransaction().AddToBackStack("selectItem").Replace(Resource.Id.main_content, fragment).Commit();
        
        }

        /// <summary>
        /// e is the adapter position and indexes searchResultTDS.DataSheets, so the adapter must be
        /// showing that same list. The chosen sheet is stored in the view model's download field
        /// and searchText is cleared before GetDataSheetAndSave runs for the TDS kind. The spinner
        /// stays up until a view model event hides it.
        /// </summary>
        private void TDSSaveDataSelected(object sender,int e)
        {
            ShowSpinner("Saving");
            searchViewModel.download = searchResultTDS.DataSheets[e];
            searchViewModel.searchText = "";
            searchViewModel.GetDataSheetAndSave(searchViewModel.download.DownloadFile, "TDS", searchViewModel.download.FileName);
        }

        /// <summary>
        /// The MSDS counterpart of TDSSaveDataSelected; it indexes searchResultMSDS.DataSheets with
        /// the adapter position.
        /// </summary>
        private void MSDSSaveDataSelected(object sender,int e)
        {
            ShowSpinner("Saving");
            searchViewModel.download = searchResultMSDS.DataSheets[e];
            searchViewModel.searchText = "";
            searchViewModel.GetDataSheetAndSave(searchViewModel.download.DownloadFile, "MSDS", searchViewModel.download.FileName);
        }

        /// <summary>
        /// Turns a local file path into a content URI through the app's FileProvider and asks
        /// another app to display it as a PDF. The authority, the package name plus .provider, must
        /// match the provider declared for the app. If no app can open the PDF, a toast says so;
        /// any earlier failure shows its message in a toast.
        /// </summary>
        private void ViewPDF(object sender, string path)
        {
            try {
                Java.IO.File file = new Java.IO.File(path);
                // FileProvider.GetUriForFile throws when the file lies outside the provider's
                // configured paths, which sends control to the outer catch.
                Uri uri = FileProvider.GetUriForFile(Activity, Activity.ApplicationContext.PackageName + ".provider", file);
                Intent target = new Intent(Intent.ActionView);
                target.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                target.SetDataAndType(uri, "application/pdf");
                UserDialogs.Instance.HideLoading();
                // Without this grant the receiving viewer cannot read the content URI.
                target.AddFlags(ActivityFlags.GrantReadUriPermission);
                try
                {
                    StartActivity(target);
                }
                catch (Exception e)
                {

                    Toast.MakeText(this.Context, "No Application Available to View PDF", ToastLength.Short).Show();
                }
            }
            catch(Exception ex)
            {
                Toast.MakeText(this.Context, "Error " + ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Shows a loading overlay with a black mask. Callers rely on a later view model event
        /// handler to call HideLoading.
        /// </summary>
        private void ShowSpinner(string message)
        {
            UserDialogs.Instance.ShowLoading(message, Acr.UserDialogs.MaskType.Black); 
        }

        /// <summary>
        /// Handles searchErrorEvent. Hides the spinner and shows the view model's message in an
        /// alert with an OK button that dismisses it.
        /// </summary>
        private void SearchDataError(object sender, string errorMessage)
        {
            UserDialogs.Instance.HideLoading();
            AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(this.Context);
            alert = dialogBuilder.Create();

            alert.SetTitle("Alert!!!");
            alert.SetMessage(errorMessage);
            alert.SetButton("OK", (c, ev) =>
            {
                alert.Dismiss();
            });
            alert.Show();
        }

        /// <summary>
        /// Keeps the first sheet for each FileName in the original order and drops later ones. For
        /// example, the names A, B, A, C give A, B, C. Only DataSheets is copied from items into
        /// the new SearchResult. Several sheets with a null FileName collapse to one, because
        /// HashSet&lt;string&gt; accepts a single null.
        /// </summary>
        public SearchResult RemoveDuplicatesSet(SearchResult items)
        {
            SearchResult uniqueRecords = new SearchResult();
            uniqueRecords.DataSheets = new List<DataSheet>();
            // Use a HashSet to hold distinct values, using the string comparer
            HashSet<string> distinctValues = new HashSet<string>();
            for (int i = 0; i < items.DataSheets.Count; i++)
            {
                if (distinctValues.Contains(items.DataSheets[i].FileName) == false)
                {
                    uniqueRecords.DataSheets.Add(items.DataSheets[i]);
                    distinctValues.Add(items.DataSheets[i].FileName);
                }
            }
            return uniqueRecords;
        }

        /// <summary>
        /// result is raw response text, which Helper.ConvertToObject turns into a SearchResult
        /// before deduplication. The mode is read when the event arrives, and the result is stored
        /// in that mode's static field and shown through that mode's adapter.
        /// </summary>
        private void SearchDataSuccess(object sender, string result)
        {
            UserDialogs.Instance.HideLoading();
            if (AppSettings.iS_MSDSMode)
            {
                searchResultMSDS = RemoveDuplicatesSet(Helper.ConvertToObject<SearchResult>(result));
                // An empty result still replaces the stored one, so the stored list and the
                // cleared rows in ShowNoRecordsFoundError stay in step.
                if (searchResultMSDS.DataSheets.Count > 0)
                {
                    mSDSadapter.SetAdapterResults(searchResultMSDS.DataSheets);
                    mSDSadapter.NotifyDataSetChanged();
                    recyclerView.SetAdapter(mSDSadapter);
                    
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    ShowNoRecordsFoundError();
                }
            }
            else
            {
                searchResultTDS = RemoveDuplicatesSet(Helper.ConvertToObject<SearchResult>(result));
                if (searchResultTDS.DataSheets.Count > 0)
                {
                    tDSadapter.SetAdapterResults(searchResultTDS.DataSheets);
                    tDSadapter.NotifyDataSetChanged();
                    recyclerView.SetAdapter(tDSadapter);
                   
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    ShowNoRecordsFoundError();
                }

            }
        }

        /// <summary>
        /// Clears the current mode's adapter so rows from an earlier search disappear, then closes
        /// any open dialog and shows the no-records alert.
        /// </summary>
        private void ShowNoRecordsFoundError()
        {
            if (AppSettings.iS_MSDSMode)
            { 
            mSDSadapter.SetAdapterResults(new List<DataSheet>());
            mSDSadapter.NotifyDataSetChanged();
            recyclerView.SetAdapter(mSDSadapter);
            }
        else
            {
                tDSadapter.SetAdapterResults(new List<DataSheet>());
                tDSadapter.NotifyDataSetChanged();
                recyclerView.SetAdapter(tDSadapter);

            }
            if (alert != null && alert.IsShowing)
            {
                alert.Dismiss();
            }
            AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(this.Context);
            alert = dialogBuilder.Create();

            alert.SetTitle("Alert!!!");
            alert.SetMessage("No Records Found");
            alert.SetButton("OK", (c, ev) =>
            {
                alert.Dismiss();
            });

            alert.Show();
        }

        /// <summary>
        /// Opens a sheet instead of saving it: the position e indexes searchResultTDS.DataSheets,
        /// and its DownloadFile and FileName go to GetDataSheet with the TDS kind, without setting
        /// the view model's download field.
        /// </summary>
        private void TDSViewDataSelected(object sender, int e)
        {
            ShowSpinner("Opening");
            searchViewModel.GetDataSheet(searchResultTDS.DataSheets[e].DownloadFile, "TDS", searchResultTDS.DataSheets[e].FileName);

        }
        /// <summary>
        /// The MSDS counterpart of TDSViewDataSelected; it indexes searchResultMSDS.DataSheets.
        /// </summary>
        private void MSDSViewDataSelected(object sender, int e)
        {
            ShowSpinner("Opening");
            searchViewModel.GetDataSheet(searchResultMSDS.DataSheets[e].DownloadFile, "MSDS", searchResultMSDS.DataSheets[e].FileName);
        }

        /// <summary>
        /// Resets CategoryAdapter.checkedPosition to -1 and opens SelectItemFragment with the
        /// category key of the current mode. It starts from the TDS key and switches to the MSDS
        /// key in MSDS mode. Replace uses this fragment's own container id and adds to the back
        /// stack.
        /// </summary>
        private void Rl_Click(object sender, EventArgs e)
        {
            CategoryAdapter.checkedPosition = -1;
            SelectItemFragment fragment = SelectItemFragment.NewInstance(AppSettings.TDS_CATEGORY);
            this.Activity.Title = "Select product category";
            if (AppSettings.iS_MSDSMode)
            {
                fragment = SelectItemFragment.NewInstance(AppSettings.MSDS_CATEGORY);
            }
            FragmentManager.BeginTransaction().AddToBackStack("selectItem").Replace(this.Id, fragment).Commit();

        }

        /// <summary>
        /// Reuses the TDS adapter when both it and a stored result exist. Otherwise it builds a new
        /// adapter from the stored result, or from an empty list, and attaches the view and save
        /// handlers. Clearing the static flag then sends later searches and results to TDS.
        /// </summary>
        private void TdsButton_Click(object sender, EventArgs e)
        {
            brandText.Text = "Search TDS for  " + AppSettings.Instance.TdsBrandSetting.Name;
            if (searchResultTDS != null && tDSadapter != null)
            {
                tDSadapter.SetAdapterResults(searchResultTDS.DataSheets);
            }
            else
            {
                tDSadapter = new SearchAdapter(searchResultTDS != null ? searchResultTDS.DataSheets : new List<DataSheet>(), false);
                tDSadapter.ItemClick += TDSViewDataSelected;
                tDSadapter.ItemAddClick += TDSSaveDataSelected;
                recyclerView.SetAdapter(tDSadapter);
            }
            tDSadapter.NotifyDataSetChanged();
            recyclerView.SetAdapter(tDSadapter);
            if (!string.IsNullOrEmpty(AppSettings.Instance.TdsCategorySetting.Name))
                category.Text = AppSettings.Instance.TdsCategorySetting.Name;
            else
                category.Text = "Select product category";

            msdsButton.SetBackgroundColor(Color.White);
            tdsButton.SetTextColor(Color.White);
            AppSettings.iS_MSDSMode = false;
            tdsButton.SetBackgroundColor(Color.ParseColor("#1976d2"));
            msdsButton.SetTextColor(Color.ParseColor("#1976d2"));
            // Passing false clears the query without submitting it, so no search runs; setting
            // Iconified to false keeps the search field expanded.
            sv.SetQuery("", false);
            sv.Iconified = false;
            
        }

        /// <summary>
        /// Mirrors TdsButton_Click for MSDS: it reuses or builds the MSDS adapter, restores the
        /// category label, sets the static flag to true and clears the query.
        /// </summary>
        private void MsdsButton_Click(object sender, EventArgs e)
        {
            brandText.Text = "Search MSDS for  " + AppSettings.Instance.MsdsBrandSetting.Name;
            if (searchResultMSDS != null && mSDSadapter != null)
            {
                mSDSadapter.SetAdapterResults(searchResultMSDS.DataSheets);
            }
            else
            {
                mSDSadapter = new SearchAdapter(searchResultMSDS != null ? searchResultMSDS.DataSheets : new List<DataSheet>(), false);
                mSDSadapter.ItemClick += MSDSViewDataSelected;
                mSDSadapter.ItemAddClick +=MSDSSaveDataSelected; 
                recyclerView.SetAdapter(mSDSadapter);
            }
            mSDSadapter.NotifyDataSetChanged();
            recyclerView.SetAdapter(mSDSadapter);
            if (!string.IsNullOrEmpty(AppSettings.Instance.MsdsCategorySetting.Name))
                category.Text = AppSettings.Instance.MsdsCategorySetting.Name;
            else
                category.Text = "Select product category";

            AppSettings.iS_MSDSMode = true;

            msdsButton.SetBackgroundColor(Color.ParseColor("#1976d2"));
            tdsButton.SetTextColor(Color.ParseColor("#1976d2"));
            tdsButton.SetBackgroundColor(Color.White);
            msdsButton.SetTextColor(Color.White);
            sv.SetQuery("", false);
            sv.Iconified = false;
            mSDSadapter.NotifyDataSetChanged();
        }

        void sv_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
        {
        }


        /// <summary>
        /// Returns a new empty list on every call.
        /// </summary>
        public static List<MSDSResultItem> GetEmptyData()
        {
           return new List<MSDSResultItem>();
        }

        /// <summary>
        /// Builds five MSDSResultItem entries whose titles, subtitles and categories are numbered
        /// one to five.
        /// </summary>
        public static List<MSDSResultItem> GetData()
        {
           var data =  new List<MSDSResultItem>();
                data.Add(new MSDSResultItem { Title = "No 1", SubTitle = "1 SubTitle", Category = "1 Category" });
                data.Add(new MSDSResultItem { Title = "No 2", SubTitle = "2 SubTitle", Category = "2 Category" });
                data.Add(new MSDSResultItem { Title = "No 3", SubTitle = "3 SubTitle", Category = "3 Category" });
                data.Add(new MSDSResultItem { Title = "No 4", SubTitle = "4 SubTitle", Category = "4 Category" });
                data.Add(new MSDSResultItem { Title = "No 5", SubTitle = "5 SubTitle", Category = "5 Category" });
            return data;
        }
        /// <summary>
        /// Like GetData, but the titles and subtitles carry doubled digits (11 to 55), while the
        /// categories stay numbered one to five.
        /// </summary>
        public static List<MSDSResultItem> GetData2()
        {
            var data = new List<MSDSResultItem>();
            data.Add(new MSDSResultItem { Title = "No 11", SubTitle = "11 SubTitle", Category = "1 Category" });
            data.Add(new MSDSResultItem { Title = "No 22", SubTitle = "22 SubTitle", Category = "2 Category" });
            data.Add(new MSDSResultItem { Title = "No 33", SubTitle = "33 SubTitle", Category = "3 Category" });
            data.Add(new MSDSResultItem { Title = "No 44", SubTitle = "44 SubTitle", Category = "4 Category" });
            data.Add(new MSDSResultItem { Title = "No 55", SubTitle = "55 SubTitle", Category = "5 Category" });
            return data;
        }

        /// <summary>
        /// Returning false leaves the SearchView's default handling in place; typing alone never
        /// starts a search.
        /// </summary>
        public bool OnQueryTextChange(string newText)
        {
            return false;
        }

        /// <summary>
        /// Searches only when the current mode has a category name set; without one, the submit is
        /// ignored with no message. The spinner shown here is hidden by SearchDataSuccess or
        /// SearchDataError. Both paths return false, which leaves the default submit handling to
        /// the SearchView.
        /// </summary>
        public bool OnQueryTextSubmit(string query)
        {
            // This local variable hides the category TextView field inside this method.
            var category = "";
            if (AppSettings.iS_MSDSMode)
            {
                category = AppSettings.Instance.MsdsCategorySetting.Name;
            }
            else
            {
                category = AppSettings.Instance.TdsCategorySetting.Name;
            }
            if (!string.IsNullOrEmpty(category))
            {
                ShowSpinner("Loading");
                if (AppSettings.iS_MSDSMode)
                {
                    searchViewModel.GetDataSheet(SearchModeEnum.Msds, query);
                }
                else
                {
                    searchViewModel.GetDataSheet(SearchModeEnum.Tds, query);
                }
                return false;
            }
            return false;
        }
    }

  
}
