/*
 * Binds a list of Setting items to category rows in a RecyclerView and tracks one checked row
 * through the static checkedPosition, where -1 means no row is checked. OnCreateViewHolder
 * inflates each row and wires its clicks to the adapter, and Bind shows the check mark only on the
 * row whose adapter position matches checkedPosition. A click shows the check mark, rebinds the
 * previously checked row so it hides its mark, and stores the new position before raising
 * ItemClick with that position.
 */
using System;
using System.Collections.Generic;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace MSDS_TDS_Library.Adapters
{
    public class CategoryAdapter : RecyclerView.Adapter
    {
        public List<Setting> _itemWrapper;
        /// <summary>
        /// Static, so every CategoryAdapter instance shares one checked position and it outlives
        /// the adapter.
        /// </summary>
        public static int checkedPosition = -1;
        public event EventHandler<int> ItemClick;
        public CategoryAdapter(List<Setting> languages)
        {
            _itemWrapper = languages;
        }

        /// <summary>
        /// Replaces the list and redraws every row, and checkedPosition is left unchanged.
        /// </summary>
        public void SetItems(List<Setting> languages)
        {
            _itemWrapper = languages;
            NotifyDataSetChanged();
        }

        public override int ItemCount => _itemWrapper.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ItemViewHolder articleHolder = holder as ItemViewHolder;
            articleHolder.Bind(_itemWrapper[position]);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.category_item, parent, false);

            var ivh = new ItemViewHolder(itemView, OnClick, this);
            return ivh;
        }

        /// <summary>
        /// Shows the check mark on the clicked view and raises ItemClick, but leaves
        /// checkedPosition as it was.
        /// </summary>
        void OnClick(int arg1, View arg2)
        {          
            var checker = arg2.FindViewById<ImageView>(Resource.Id.imgCategoryChecked);
            checker.Visibility = ViewStates.Visible;

            // Event can be null if no subscribers
            if (ItemClick != null)
            {
                ItemClick(this, arg1);
            }
        }

        private void OnItemClick(int obj)
        {
            if (ItemClick != null) // Event can be null if no subscribers
            {
                ItemClick(this, obj);
            }
        }

        public class ItemViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
        {
            public ImageView Image { get; set; }
            public TextView Caption { get; set; }
            CategoryAdapter _refAdapter;
            private View view { get; set; }

            public ItemViewHolder(View itemview, Action<int, View> listener, CategoryAdapter adapter) : base(itemview)
            {
                _refAdapter = adapter;
                Caption = itemview.FindViewById<TextView>(Resource.Id.txt_name);
                Image = itemview.FindViewById<ImageView>(Resource.Id.imgCategoryChecked);
                view = itemview;
                // Passes the holder's position at click time and the clicked view to the adapter's
                // handler.
                itemview.Click += (sender, e) =>
                {
                    listener(base.Position, (sender as View));
                };
            }

            public void Bind(Setting item)
            {
                // With nothing checked, every row hides its mark.
                if (CategoryAdapter.checkedPosition == -1)
                    this.Image.Visibility = ViewStates.Gone;
                else
                {
                    if (CategoryAdapter.checkedPosition == base.AdapterPosition)
                        this.Image.Visibility = ViewStates.Visible;
                    else
                        this.Image.Visibility = ViewStates.Gone;
                }

                Caption.Text = item.Name;

                // Registers this holder's OnClick(View) as the row's click listener each time the
                // row is bound.
                view.SetOnClickListener(this);
            }

            public void OnClick(View v)
            {
                Image.Visibility = ViewStates.Visible;
                if (CategoryAdapter.checkedPosition != base.AdapterPosition)
                {
                    // Rebinds the previously checked row so Bind hides its mark. For example, with
                    // row 2 checked and row 5 clicked, row 2 is redrawn without the mark and
                    // checkedPosition becomes 5.
                    _refAdapter.NotifyItemChanged(CategoryAdapter.checkedPosition);
                    CategoryAdapter.checkedPosition = base.AdapterPosition;
                    // Mirrors the same position into SettingsAdapter's checkedPosition.
                    SettingsAdapter.checkedPosition = base.AdapterPosition;
                }

                if (_refAdapter.ItemClick != null) // Event can be null if no subscribers
                {
                    // The sender is this view holder rather than the adapter.
                    _refAdapter.ItemClick(this, base.AdapterPosition);
                }
            }
        }
    }
}
