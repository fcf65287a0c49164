// Stand-in for the Android support libraries (Android.Support.V4, V7 and Design): fragments, the app
// compat activity, RecyclerView, Toolbar, BottomNavigationView and FileProvider.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        public Bundle Arguments { get; set; }
        public bool HasOptionsMenu { get; set; }
        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public FragmentManager FragmentManager => Activity?.SupportFragmentManager;

        // the id of the container the fragment was added to
        public int Id { get; internal set; }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnOptionsMenuClosed(IMenu menu)
        {
        }

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
    }

    public class FragmentActivity : Android.App.Activity
    {
        public FragmentActivity()
        {
            SupportFragmentManager = new FragmentManager(this);
        }

        public FragmentManager SupportFragmentManager { get; }
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity activity;
        private readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
        private readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();
        private readonly Dictionary<Fragment, View> views = new Dictionary<Fragment, View>();
        internal readonly List<(Fragment Fragment, ViewGroup Container)> Added = new List<(Fragment, ViewGroup)>();

        internal FragmentManager(FragmentActivity activity)
        {
            this.activity = activity;
        }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        internal void Enqueue(FragmentTransaction transaction)
        {
            pending.Add(transaction);
            Host.Post(ExecutePending);
        }

        private void ExecutePending()
        {
            while (pending.Count > 0)
            {
                var transaction = pending[0];
                pending.RemoveAt(0);
                transaction.Execute();
                if (transaction.OnBackStack)
                    backStack.Add(transaction);
            }
        }

        // runs the queued transactions, then reverses the last one on the back stack
        public bool PopBackStackImmediate()
        {
            ExecutePending();
            if (backStack.Count == 0)
                return false;
            var transaction = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            transaction.Reverse();
            return true;
        }

        internal ViewGroup Container(int containerId)
        {
            if (activity.Content?.FindViewById<View>(containerId) is ViewGroup container)
                return container;
            throw new ArgumentException($"No view found for id 0x{containerId:x} ({Host.Name("Id", containerId)}) for fragment");
        }

        internal void Add(Fragment fragment, ViewGroup container, bool isNew)
        {
            fragment.Activity = activity;
            fragment.Id = container.Id;
            Added.Add((fragment, container));
            if (isNew)
                fragment.OnCreate(null);
            var view = fragment.OnCreateView(LayoutInflater.From(activity), container, null);
            if (view != null)
                container.AddView(view);
            views[fragment] = view;
            // This stub calls OnViewCreated even when OnCreateView returned null, whereas the
            // support library calls it only for a non-null view.
            fragment.OnViewCreated(view, null);
        }

        internal void Remove(Fragment fragment)
        {
            Added.RemoveAll(a => a.Fragment == fragment);
            fragment.OnDestroyView();
            if (views.TryGetValue(fragment, out var view) && view != null)
                view.Parent?.RemoveView(view);
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager manager;
        private readonly List<(int ContainerId, Fragment Fragment)> replaces = new List<(int, Fragment)>();
        private readonly List<(ViewGroup Container, Fragment Added, List<Fragment> Removed)> done = new List<(ViewGroup, Fragment, List<Fragment>)>();
        internal bool OnBackStack;

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            OnBackStack = true;
            return this;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            replaces.Add((containerViewId, fragment));
            return this;
        }

        public int Commit()
        {
            manager.Enqueue(this);
            // This stub always returns 0, unlike the support library, which returns the back stack
            // entry's identifier, or a negative number when AddToBackStack was not called.
            return 0;
        }

        internal void Execute()
        {
            foreach (var (containerId, fragment) in replaces)
            {
                var container = manager.Container(containerId);
                var there = manager.Added.Where(a => a.Container == container).Select(a => a.Fragment).ToList();
                var removed = there.Where(f => f != fragment).ToList();
                foreach (var old in removed)
                    manager.Remove(old);
                if (!there.Contains(fragment))
                    manager.Add(fragment, container, true);
                done.Add((container, there.Contains(fragment) ? null : fragment, removed));
            }
        }

        internal void Reverse()
        {
            foreach (var (container, added, removed) in Enumerable.Reverse(done))
            {
                if (added != null)
                    manager.Remove(added);
                foreach (var fragment in removed)
                    manager.Add(fragment, container, false);
            }
        }
    }
}

namespace Android.Support.V4.Content
{
    public class FileProvider : Java.Lang.Object
    {
        // content://AUTHORITY/NAME/PATH for a file under one of the roots of the provider's file_paths
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var provider = Host.Provider;
            if (authority != provider.Authority)
                throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            string path = Path.GetFullPath(file.Path);
            // This stub takes the first matching root in Roots order, whereas FileProvider picks
            // the most specific, longest, matching root.
            foreach (var (name, folder) in provider.Roots)
            {
                string root = Path.GetFullPath(folder).TrimEnd('/') + "/";
                if (path.StartsWith(root, StringComparison.Ordinal))
                    return new Android.Net.Uri($"content://{authority}/{name}/{string.Join("/", path.Substring(root.Length).Split('/').Select(Uri.EscapeDataString))}", path);
            }
            throw new ArgumentException("Failed to find configured root that contains " + path);
        }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        internal bool HomeAsUp;

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;

        public void SetHomeButtonEnabled(bool enabled)
        {
        }
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        /// <summary>
        /// This stub ignores the toolbar and makes a new ActionBar on each call, whereas AppCompat
        /// makes the given Toolbar act as the action bar.
        /// </summary>
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            SupportActionBar = new ActionBar();
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context)
        {
        }
    }

    public class DefaultItemAnimator : RecyclerView.ItemAnimator
    {
    }

    public class RecyclerView : ViewGroup
    {
        internal Adapter ListAdapter;

        public RecyclerView(Context context) : base(context)
        {
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }

        public abstract class ItemAnimator : Java.Lang.Object
        {
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
            }

            internal View ItemView { get; }
            public int Position { get; internal set; } = -1;
            public int AdapterPosition { get; internal set; } = -1;
        }

        public abstract class Adapter : Java.Lang.Object
        {
            public abstract int ItemCount { get; }
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public virtual void OnViewRecycled(Java.Lang.Object holder)
            {
            }

            // the device lays the list out again before each command and screen
            public void NotifyDataSetChanged()
            {
            }

            public void NotifyItemChanged(int position)
            {
            }
        }

        public void SetAdapter(Adapter adapter) => ListAdapter = adapter;

        /// <summary>
        /// This stub ignores the layout manager and Layout runs without one, unlike RecyclerView,
        /// which skips layout entirely when no layout manager is attached.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout)
        {
        }

        public void SetItemAnimator(ItemAnimator animator)
        {
        }

        // a layout pass: a holder created and bound for every item
        internal void Layout()
        {
            foreach (var child in Children.ToList())
                RemoveView(child);
            for (int i = 0; ListAdapter != null && i < ListAdapter.ItemCount; i++)
            {
                // In this stub viewType is always 0 and every item gets a new holder, whereas
                // RecyclerView asks for the item view type, binds only what fits on screen and
                // reuses holders.
                var holder = ListAdapter.OnCreateViewHolder(this, 0);
                holder.Position = holder.AdapterPosition = i;
                ListAdapter.OnBindViewHolder(holder, i);
                AddView(holder.ItemView);
            }
        }
    }
}

namespace Android.Support.Design.Widget
{
    public class BottomNavigationView : FrameLayout
    {
        internal readonly Menu Menu = new Menu();
        private int selectedItemId;

        public BottomNavigationView(Context context) : base(context)
        {
        }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            internal NavigationItemSelectedEventArgs(IMenuItem item)
            {
                Item = item;
            }

            public IMenuItem Item { get; }
        }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        // an item's id selects it and raises the event, also when it is selected already; another id does nothing
        public int SelectedItemId
        {
            get => selectedItemId;
            set
            {
                var item = Menu.Items.FirstOrDefault(i => i.ItemId == value);
                if (item == null)
                    return;
                NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(item));
                selectedItemId = value;
            }
        }
    }
}
