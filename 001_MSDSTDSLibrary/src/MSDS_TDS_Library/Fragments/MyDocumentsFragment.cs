/*
 * Shows the user's saved data sheets in a searchable list, and lets them open one as a PDF or
 * delete it. OnViewCreated builds a view model, subscribes to its events and asks it to load
 * history. Each loadHistoryData event adds at most one sheet, built from the view model's current
 * fields. The list is then re-sorted by product name and handed to the adapter. Typing filters the
 * full list into filteredDataSheets, and the click and delete handlers index that list by
 * position. A confirmed delete goes through the view model, and its success event clears the list
 * and reloads history.
 */
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using MSDS_TDS_Library.Adapters;
using MSDS_TDS_Library_Core.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MSDS_TDS_Library.Fragments
{
    public class MyDocumentsFragment : Android.Support.V4.App.Fragment, SearchView.IOnQueryTextListener
    {
        /// <summary>
        /// Shared instance handed out by GetInstance; NewInstance never sets it.
        /// </summary>
        public static MyDocumentsFragment myDocumentsFragment;
        List<DataSheet> dataSheets;
        /// <summary>
        /// Holds the rows the adapter currently shows, so the positions from item events index into
        /// it. After LoadHistoryData it is the same list object as dataSheets.
        /// </summary>
        public List<DataSheet> filteredDataSheets;
        private Android.Support.V7.Widget.RecyclerView recyclerView;
        private Android.App.AlertDialog alert;
        private SearchView sv;
        private SearchAdapter docadapter;
        private MyDocumentsViewModel myDocumentsViewModel;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Activity.Title = "My Documents";
            // sv is only assigned in OnViewCreated, so it is null on a fresh instance. On a reused
            // instance from GetInstance, this clears the old query.
            sv?.SetQuery("", false);
        }

        public static MyDocumentsFragment NewInstance()
        {
            return new MyDocumentsFragment { Arguments = new Bundle() };
        }

        /// <summary>
        /// Lazily creates one instance, and every later call returns that same object.
        /// </summary>
        public static MyDocumentsFragment GetInstance()
        {
            if (myDocumentsFragment == null)
            {
                myDocumentsFragment = new MyDocumentsFragment {Arguments = new Bundle() };
            }
            return myDocumentsFragment;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            Activity.Title = "My Documents";
            dataSheets = new List<DataSheet>();
            myDocumentsViewModel = new MyDocumentsViewModel();
            // Subscribed before LoadHistory so events raised during loading reach the handler.
            myDocumentsViewModel.loadHistoryData += LoadHistoryData;
            recyclerView = view.FindViewById<Android.Support.V7.Widget.RecyclerView>(Resource.Id.recycler_view);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            recyclerView.SetItemAnimator(new DefaultItemAnimator());
            // Runs before docadapter is assigned below, so if the view model raises its event at
            // once, LoadHistoryData meets a null adapter and builds one itself.
            myDocumentsViewModel.LoadHistory();
            docadapter = new SearchAdapter(dataSheets,true);
            docadapter.ItemClick += DOCDataSelected;
            docadapter.ItemAddClick += DeleteDataSelected;
            myDocumentsViewModel.deleteHistorySuccess += DeleteHistoryUiUpdate;
            recyclerView.SetAdapter(docadapter);
            sv = view.FindViewById<SearchView>(Resource.Id.searchBoxDoc);
            sv.SetOnQueryTextListener(this);
            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnDestroyView()
        {
            // Detaches the delete and item-click handlers attached in OnViewCreated.
            myDocumentsViewModel.deleteHistorySuccess -= DeleteHistoryUiUpdate;
            docadapter.ItemClick -= DOCDataSelected;
            docadapter.ItemAddClick -= DeleteDataSelected;
            base.OnDestroyView();
        }

        /// <summary>
        /// Keeps sheets whose product name, search config, brand, file name, category or document
        /// type contains the text, ignoring case. For example, "acme" matches Brand "ACME
        /// Coatings". Empty text matches every sheet, because Contains("") is true.
        /// </summary>
        public bool OnQueryTextChange(string newText)
        {
            filteredDataSheets = new List<DataSheet>();

            foreach (DataSheet h in dataSheets)
            {
                if (h.SheetInformation.ProductName.ToLower().Contains(newText.ToLower()) || h.SheetInformation.SearchConfigData.ToLower().Contains(newText.ToLower()) || h.SheetInformation.Brand.ToLower().Contains(newText.ToLower()) || h.FileName.ToLower().Contains(newText.ToLower()) || h.SheetInformation.Category.ToLower().Contains(newText.ToLower()) || h.SheetInformation.DocumentType.ToLower().Contains(newText.ToLower()))
                {
                    filteredDataSheets.Add(h);
                }
                docadapter.SetAdapterResults(filteredDataSheets);
                docadapter.NotifyDataSetChanged();
            }

            // Warns only when a non-empty query matched nothing; the OK button clears the query
            // text.
            if (filteredDataSheets.Count == 0 && !string.IsNullOrEmpty(newText))
            {

                // The alert field is shared with the delete dialog, so any open one is closed
                // before a new one replaces it.
                if (alert != null && alert.IsShowing)
                {
                    alert.Dismiss();
                }
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                var builder = new Android.App.AlertDialog.Builder(Context);
                alert = builder.Create();
                alert.SetTitle("MSDS/TDS Library");
                alert.SetMessage("No document found");
                alert.SetButton("OK", (c, ev) =>
                {
                    sv.SetQuery("", false);
                    alert.Dismiss();
                });
                alert.Show();
            }

            return true;
        }

        /// <summary>
        /// Runs after a successful delete. It starts a fresh list so the reload refills it without
        /// duplicates.
        /// </summary>
        private void DeleteHistoryUiUpdate(object sender, EventArgs e)
        {
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            dataSheets = new List<DataSheet>();
            myDocumentsViewModel.LoadHistory();
        }

        /// <summary>
        /// e is the adapter position, so it indexes filteredDataSheets and stays correct while a
        /// filter is active.
        /// </summary>
        private void DeleteDataSelected(object sender, int e)
        {
            if (alert != null && alert.IsShowing)
            {
                alert.Dismiss();
            }
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            var builder = new Android.App.AlertDialog.Builder(Context);
            alert = builder.Create();
            alert.SetTitle("Alert!!!");
            alert.SetMessage("Are You sure you want to delete");
            alert.SetButton("OK", (c, ev) =>
            {
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Loading", Acr.UserDialogs.MaskType.Black);
                // The view model deletes by file name; the list is refreshed when
                // deleteHistorySuccess fires.
                myDocumentsViewModel.DeleteHistory(filteredDataSheets[e].FileName);

            });
            alert.SetButton2("Cancel", (c, ev) =>
            {
                alert.Dismiss();
            });
            alert.Show();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Activity.Title = "My Documents";
            base.OnCreateView(inflater, container, savedInstanceState);
            // The view is inflated without a parent.
            return inflater.Inflate(Resource.Layout.fragment_document_lay, null);
        }

        /// <summary>
        /// Builds the file's path in the download folder and turns it into a content URI via
        /// FileProvider, using the authority "&lt;package name&gt;.provider". The read-permission
        /// flag lets the external viewer open that URI. The inner catch covers a device with no PDF
        /// viewer, and the outer catch reports any other error, such as from GetUriForFile.
        /// </summary>
        private void DOCDataSelected(object sender, int e)
        {
            try
            {
                var downloadPath= Helper.GetDownloadPath();
                var path = System.IO.Path.Combine(downloadPath, filteredDataSheets[e].FileName);
                Java.IO.File file = new Java.IO.File(path);
                var uri = FileProvider.GetUriForFile(Activity, Activity.ApplicationContext.PackageName + ".provider", file);
                var pdfIntent = new Android.Content.Intent(Android.Content.Intent.ActionView);
                pdfIntent.SetFlags(Android.Content.ActivityFlags.NewTask | Android.Content.ActivityFlags.ClearTop);
                pdfIntent.SetDataAndType(uri, "application/pdf");
                pdfIntent.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission);
                try
                {
                    StartActivity(pdfIntent);
                }
                catch (Exception)
                {
                    Toast.MakeText(Context, "No Application Available to View PDF", ToastLength.Short).Show();
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(Context, "Error " + ex.Message, ToastLength.Short).Show();
            }
        }

        private void LoadHistoryData(object sender, EventArgs e)
        {
            // A zero count means the view model has no record, so nothing is appended.
            if (myDocumentsViewModel.historyDataCount != 0)
            {
                var sheet = new DataSheet();
                sheet.FileName = myDocumentsViewModel.fileName;
                sheet.DownloadFile = myDocumentsViewModel.downloadFile;
                sheet.SheetInformation = new SheetInformation();
                sheet.SheetInformation.ProductName = myDocumentsViewModel.productName;
                sheet.SheetInformation.SearchConfigData = myDocumentsViewModel.searchConfigData;
                sheet.SheetInformation.Category = myDocumentsViewModel.category;
                sheet.SheetInformation.DocumentType = myDocumentsViewModel.documentType;
                sheet.SheetInformation.Brand = myDocumentsViewModel.brand;
                dataSheets.Add(sheet);
            }
            // Only reached when the event fires before OnViewCreated assigns the adapter.
            if (docadapter == null)
            {
                dataSheets = dataSheets.OrderBy(sheet => sheet.SheetInformation.ProductName).ToList();
                docadapter = new SearchAdapter(dataSheets,true);
                recyclerView.SetAdapter(docadapter);
            }
            // OrderBy returns a new list, so dataSheets is replaced by the sorted copy. For
            // example, products "Zinc" and "Acrylic" end up as Acrylic, Zinc.
            dataSheets = dataSheets.OrderBy(sheet => sheet.SheetInformation.ProductName).ToList();
            docadapter.SetAdapterResults(dataSheets);
            // From here on the filter list and the full list are the same object until the next
            // search.
            filteredDataSheets = dataSheets;
            docadapter.NotifyDataSetChanged();
            // With no history the adapter is given an empty list, whatever dataSheets still holds.
            if(myDocumentsViewModel.historyDataCount == 0)
            {
                docadapter.SetAdapterResults(new List<DataSheet>());
                docadapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Filtering happens on every text change, so submit adds nothing; returning false leaves
        /// it to the SearchView's default handling.
        /// </summary>
        public bool OnQueryTextSubmit(string query)
        {
            return false;
        }
    }
    /// <summary>
    /// Plain holder of three strings for a result row's title, subtitle and category.
    /// </summary>
    public class MSDSResultItem
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Category { get; set; }
    }
}
