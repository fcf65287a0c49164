// Stand-in for Mono.Android's Android.Widget and Android.Webkit: the members the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        /// <summary>
        /// Only the last visible child counts as shown here, whereas a real FrameLayout draws every
        /// visible child stacked.
        /// </summary>
        internal override IEnumerable<View> ShownChildren => Children.Where(c => c.Visibility == ViewStates.Visible).TakeLast(1);
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }

        /// <summary>
        /// The body is empty, so the color is ignored, unlike Android, which recolors the text.
        /// </summary>
        public void SetTextColor(Android.Graphics.Color color)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        internal int Resource;

        public ImageView(Context context) : base(context)
        {
        }

        public void SetImageResource(int resId)
        {
            Resource = resId;
        }
    }

    public class SearchView : View
    {
        private IOnQueryTextListener listener;

        public SearchView(Context context) : base(context)
        {
        }

        public interface IOnQueryTextListener
        {
            bool OnQueryTextChange(string newText);
            bool OnQueryTextSubmit(string query);
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
        }

        internal string Query { get; private set; } = "";

        public bool Iconified { get; set; } = true;

        public void SetOnQueryTextListener(IOnQueryTextListener listener)
        {
            this.listener = listener;
        }

        public void SetQuery(string query, bool submit)
        {
            if (query != Query)
            {
                Query = query;
                listener?.OnQueryTextChange(query);
            }
            if (submit)
                listener?.OnQueryTextSubmit(query);
        }
    }

    public enum ToastLength
    {
        Short = 0
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string text;

        private Toast(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Context and duration are ignored, and Show only records the text in Host.Happened
        /// instead of displaying it.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show()
        {
            Host.Happened.Add("toast: " + text);
        }
    }
}

namespace Android.Webkit
{
    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    public class WebView
    {
        public void LoadUrl(string url)
        {
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
    }
}
