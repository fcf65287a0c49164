/*
 * Binds a list of DataSheet search results to RecyclerView rows that show product name, brand with
 * document type, category, a brand icon and a star button. OnCreateViewHolder inflates a row and
 * routes a row tap to OnClick, which raises ItemClick with the position. OnBindViewHolder fills
 * the row and rewires the star so that a tap raises ItemAddClick with the row's current adapter
 * position. The iSDocument flag, fixed at construction, picks the star image, and
 * SetAdapterResults can swap the results list.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Utilities;
using Java.Lang;
using ImageView = Android.Widget.ImageView;

namespace MSDS_TDS_Library.Adapters
{
    public class SearchAdapter : RecyclerView.Adapter
    {
        public event EventHandler<int> ItemClick;
        public event EventHandler<int> ItemAddClick;
        private IList<DataSheet> searchResults;
        private EventHandler buttonOnClick;
        /// <summary>
        /// Set once by the constructor; true shows the details star on every row, false shows the
        /// add star.
        /// </summary>
        private bool iSDocument;
        private MyViewHolder holder;


        internal class MyViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
        {
            public TextView TitleText;
            public TextView SubTitleText;
            public TextView Category;
            public ImageView ImageView;
            public ImageView AddOrDeleteButton;
            public EventHandler AddOrDeleteClick;
            private SearchAdapter _refAdapter { get; set; }
            public MyViewHolder(View itemView, Action<int, View> listener, SearchAdapter adapter) : base(itemView)
            {

                _refAdapter = adapter;

                AddOrDeleteButton = itemView.FindViewById<ImageView>(Resource.Id.imAddOrDelete);
                ImageView = itemView.FindViewById<ImageView>(Resource.Id.imageView);
                TitleText = itemView.FindViewById<TextView>(Resource.Id.text_title);
                SubTitleText = itemView.FindViewById<TextView>(Resource.Id.brandName);
                Category = itemView.FindViewById<TextView>(Resource.Id.category);
                itemView.Click += (sender, e) => listener(Position, sender as View);

            }

            public void OnClick(View v)
            {
                _refAdapter.ItemClick?.Invoke(this, AdapterPosition);
            }
        }

        /// <summary>
        /// Keeps a reference to the caller's list, so ItemCount and binding follow later changes
        /// made to that same list.
        /// </summary>
        public SearchAdapter(IList<DataSheet> sR, bool isDoc = false)
        {
            searchResults = sR;
            iSDocument = isDoc;
        }

        public override void OnViewRecycled(Java.Lang.Object holder)
        {
            base.OnViewRecycled(holder);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is MyViewHolder viewHolder)
            {
                var icon = Helper.GetBrandIcon(searchResults[position].SheetInformation.Brand);

                // The handler reads AdapterPosition at tap time rather than capturing position, so
                // it reports the row's current place after inserts or moves.
                buttonOnClick = (sender, args) =>
                {
                    ItemAddClick.Invoke(this, viewHolder.AdapterPosition);
                };
                // A recycled holder still carries the handler from its last bind; removing it
                // first keeps one handler per button, so a tap raises ItemAddClick once.
                viewHolder.AddOrDeleteButton.Click -= viewHolder.AddOrDeleteClick;
                viewHolder.AddOrDeleteClick = buttonOnClick;
                viewHolder.AddOrDeleteButton.Click += buttonOnClick;
                // GetBrandIcon yields the name of a static field on Resource.Drawable; reflection
                // reads that field (null target because it is static) as the image id, so the name
                // must match a drawable field exactly.
                var resourceId = (int)typeof(Resource.Drawable).GetField(icon).GetValue(null);

                viewHolder.TitleText.Text = searchResults[position].SheetInformation.ProductName;
                // Shows the brand followed by the document type in parentheses, e.g. brand B and
                // type T give "B (T)".
                viewHolder.SubTitleText.Text = $"{searchResults[position].SheetInformation.Brand} ({searchResults[position].SheetInformation.DocumentType})";
                viewHolder.Category.Text = searchResults[position].SheetInformation.Category;
                viewHolder.ImageView.SetImageResource(resourceId);
                if (iSDocument)
                {
                    viewHolder.AddOrDeleteButton.SetImageResource(Resource.Drawable.star_details);
                }
                else
                {
                    viewHolder.AddOrDeleteButton.SetImageResource(Resource.Drawable.ic_star_add);
                }
            }


        }
        void AddOrDeleteButton_Click(object sender, EventArgs e)
        {
            ItemAddClick.Invoke(this, 0);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.SearchResultItem, parent,
                false);
            holder = new MyViewHolder(itemView, OnClick, this);
            return holder;
        }

        public override int ItemCount
        {
            get
            {
                return searchResults.Count;
            }
        }

        void OnClick(int arg1, View arg2)
        {
            ItemClick?.Invoke(this, arg1);
        }

        /// <summary>
        /// Only replaces the list reference; rows already on screen are redrawn once the adapter is
        /// notified of the change.
        /// </summary>
        public void SetAdapterResults(IList<DataSheet> sR)
        {
            searchResults = sR;
        }
    }

}
