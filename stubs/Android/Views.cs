// Stand-in for Mono.Android's Android.Views: views, the layout and menu inflaters, menus and keys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Gone = 8
    }

    public enum Keycode
    {
    }

    public class KeyEvent : Java.Lang.Object
    {
    }

    public class View : Java.Lang.Object
    {
        private ClickHandlers clickHandlers;
        internal IOnClickListener ClickListener;
        internal ViewGroup Parent;

        public View(Context context)
        {
            Context = context;
        }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        // Xamarin's rule: the event's handlers live in one listener, which += installs
        private class ClickHandlers : IOnClickListener
        {
            public EventHandler Handler;

            public void OnClick(View v) => Handler?.Invoke(v, EventArgs.Empty);
        }

        public Context Context { get; }
        internal int Id { get; set; }
        public ViewStates Visibility { get; set; } = ViewStates.Visible;

        public event EventHandler Click
        {
            add
            {
                if (clickHandlers == null)
                {
                    clickHandlers = new ClickHandlers();
                    SetOnClickListener(clickHandlers);
                }
                clickHandlers.Handler += value;
            }
            remove
            {
                if (clickHandlers != null)
                    clickHandlers.Handler -= value;
            }
        }

        public void SetOnClickListener(IOnClickListener listener)
        {
            ClickListener = listener;
        }

        /// <summary>
        /// This stub ignores the color, whereas Android sets it as the view's background.
        /// </summary>
        public void SetBackgroundColor(Android.Graphics.Color color)
        {
        }

        public View FindViewById(int id) => FindViewById<View>(id);

        public T FindViewById<T>(int id) where T : View => (T)Find(id);

        internal virtual View Find(int id) => Id == id ? this : null;

        internal void PerformClick() => ClickListener?.OnClick(this);
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        /// <summary>
        /// This stub silently moves a child that already has a parent, unlike Android, where adding
        /// such a child throws IllegalStateException.
        /// </summary>
        internal void AddView(View child)
        {
            child.Parent?.RemoveView(child);
            Children.Add(child);
            child.Parent = this;
        }

        internal void RemoveView(View child)
        {
            Children.Remove(child);
            child.Parent = null;
        }

        // what a person sees of the children: a FrameLayout shows only its topmost one
        internal virtual IEnumerable<View> ShownChildren => Children;

        internal override View Find(int id) => base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context context;

        private LayoutInflater(Context context)
        {
            this.context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Create(Host.Xml("layout", resource));
            if (attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private View Create(XElement element)
        {
            if (element.Name.LocalName == "include")
            {
                var included = Inflate(Host.Reference((string)element.Attribute("layout")), null, false);
                if (element.Attribute(Host.AndroidNs + "id") != null)
                    included.Id = Host.Reference((string)element.Attribute(Host.AndroidNs + "id"));
                return included;
            }
            View view = element.Name.LocalName switch
            {
                "LinearLayout" => new Android.Widget.LinearLayout(context),
                "RelativeLayout" => new Android.Widget.RelativeLayout(context),
                "FrameLayout" => new Android.Widget.FrameLayout(context),
                "TextView" => new Android.Widget.TextView(context),
                "Button" => new Android.Widget.Button(context),
                "ImageView" => new Android.Widget.ImageView(context),
                "SearchView" => new Android.Widget.SearchView(context),
                "android.support.v7.widget.Toolbar" => new Android.Support.V7.Widget.Toolbar(context),
                "android.support.v7.widget.RecyclerView" => new Android.Support.V7.Widget.RecyclerView(context),
                "android.support.design.widget.BottomNavigationView" => new Android.Support.Design.Widget.BottomNavigationView(context),
                _ => throw new InvalidOperationException("Binary XML file: Error inflating class " + element.Name.LocalName)
            };
            // This stub reads only id, text, src and app:menu; it ignores other attributes such as
            // android:visibility, so every inflated view starts Visible, unlike Android's
            // inflater, which applies them.
            if (element.Attribute(Host.AndroidNs + "id") != null)
                view.Id = Host.Reference((string)element.Attribute(Host.AndroidNs + "id"));
            if (view is Android.Widget.TextView text)
                text.Text = (string)element.Attribute(Host.AndroidNs + "text") ?? "";
            if (view is Android.Widget.ImageView image && element.Attribute(Host.AndroidNs + "src") != null)
                image.SetImageResource(Host.Reference((string)element.Attribute(Host.AndroidNs + "src")));
            if (view is Android.Support.Design.Widget.BottomNavigationView navigation)
                new MenuInflater().Inflate(Host.Reference((string)element.Attribute(Host.AppNs + "menu")), navigation.Menu);
            if (view is ViewGroup group)
            {
                foreach (var child in element.Elements())
                    group.AddView(Create(child));
            }
            return view;
        }
    }

    public interface IMenu
    {
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string TitleCondensedFormatted { get; }
    }

    internal class Menu : IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        internal void Add(int itemId, string title) => Items.Add(new MenuItem(itemId, title));
    }

    internal class MenuItem : IMenuItem
    {
        internal readonly string Title;

        internal MenuItem(int itemId, string title)
        {
            ItemId = itemId;
            Title = title;
        }

        public int ItemId { get; }

        // Android gives the title when no condensed title is set
        public string TitleCondensedFormatted => Title;
    }

    public class MenuInflater : Java.Lang.Object
    {
        public void Inflate(int menuRes, IMenu menu)
        {
            foreach (var item in Host.Xml("menu", menuRes).Elements("item"))
                ((Menu)menu).Add(Host.Reference((string)item.Attribute(Host.AndroidNs + "id")), (string)item.Attribute(Host.AndroidNs + "title"));
        }
    }
}
