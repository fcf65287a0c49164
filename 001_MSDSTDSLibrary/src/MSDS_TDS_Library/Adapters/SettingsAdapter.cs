/*
 * Lists Setting entries by their Value and ticks one chosen row, in the same way as the language
 * list. The selection is kept in the static checkedPosition, which all SettingsAdapter instances
 * share and which callers may reset. Bind shows the tick only where the adapter position matches,
 * a tap moves the selection, redraws the previously chosen row and raises ItemClick, and SetItems
 * replaces the list and redraws everything.
 */
using System;
using System.Collections.Generic;

using Android.Widget;

using Android.Support.V7.Widget;
using Android.Views;
using Selrotec.Ecommerce.MsdsTdsSearch.MSDS_TDS_Library_Core.Model;

namespace MSDS_TDS_Library.Adapters
{
    public class SettingsAdapter : RecyclerView.Adapter
    {
        public event EventHandler<int> ItemClick;
        /// <summary>
        /// Static and public; the TDS settings screen sets it to -1 before opening a list so no row
        /// starts ticked. Its default is 0.
        /// </summary>
        public static int checkedPosition;

        public List<Setting> _itemWrapper;
        public SettingsAdapter(List<Setting> languages)
        {
            _itemWrapper = languages;
        }

        public void SetItems(List<Setting> languages)
        {
            this._itemWrapper = languages;
            NotifyDataSetChanged();
        }
        public override int ItemCount => _itemWrapper.Count;

       

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var view = holder as ItemViewHolder;
            view.Bind(_itemWrapper[position]);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.SettingItemView, parent,
                false);

            var vh = new ItemViewHolder(itemView, OnClick, this);

            return vh;
        }



        public class ItemViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
        {
            public ImageView Image { get; set; }
            public TextView Caption { get; set; }

            private View view { get; set; }

            private SettingsAdapter _refAdapter { get; set; }

            public ItemViewHolder(View itemview, Action<int, View> listener, SettingsAdapter adapter) : base(itemview)
            {
                _refAdapter = adapter;

                Caption = itemview.FindViewById<TextView>(Resource.Id.SetttingTitle);
                Image = itemview.FindViewById<ImageView>(Resource.Id.ivPhoto);
                view = itemview;

                itemview.Click += (sender, e) => listener(Position, sender as View);
            }

            /// <summary>
            /// Example: checkedPosition 1 ticks only the second row; -1 hides the tick on every
            /// row.
            /// </summary>
            public void Bind(Setting item)
            {

                if (SettingsAdapter.checkedPosition == -1)
                {
                    Image.Visibility = ViewStates.Gone;
                }
                else
                {
                    if (SettingsAdapter.checkedPosition == this.AdapterPosition)
                    {
                        Image.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        Image.Visibility = ViewStates.Gone;
                    }
                }

                Caption.Text = item.Value;

                view.SetOnClickListener(this);
            }

            public void OnClick(View v)
            {
                // The tick appears at once on the tapped row, before any redraw.
                Image.Visibility = ViewStates.Visible;
                // Tapping the row that is already chosen skips the redraw and only raises
                // ItemClick again.
                if (SettingsAdapter.checkedPosition != this.AdapterPosition)
                {
                    // The old row is redrawn on a later layout pass, after checkedPosition is
                    // updated below, so that row binds with its tick hidden.
                    _refAdapter.NotifyItemChanged(SettingsAdapter.checkedPosition);
                    SettingsAdapter.checkedPosition = this.AdapterPosition;
                }
                _refAdapter.ItemClick?.Invoke(this, AdapterPosition);
            }
        }

        void OnClick(int arg1, View arg2)
        {
            var tic = arg2.FindViewById<ImageView>(Resource.Id.ivPhoto);
            tic.Visibility = ViewStates.Visible;
            ItemClick?.Invoke(this, arg1);
        }
        void OnItemClick(int obj)
        {
            ItemClick?.Invoke(this, obj);
        }
    }
}
