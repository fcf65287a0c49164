// Plays the Android device's part: it lays out the app's storage as the OS would, starts the activity
// marked MainLauncher on a main loop, reads typed commands from standard input and prints the screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Device
{
    // the main loop: posted work runs on the device's one thread; WebClient's requests count as pending work
    internal sealed class MainLoop : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private int operations;

        /// <summary>
        /// Unlike the base SynchronizationContext, which hands posted work to the thread pool, this
        /// only queues it; it runs later, when Drain runs on the calling thread.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));
        /// <summary>
        /// The base class does nothing on these calls; here they count pending operations, so Drain
        /// keeps waiting while any is open.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);
        /// <summary>
        /// The base class returns a new context; returning this keeps every copy posting to the
        /// same queue.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        // runs queued work until nothing is pending, at most for the given time
        public void Drain(TimeSpan limit)
        {
            var end = DateTime.UtcNow + limit;
            while (DateTime.UtcNow < end)
            {
                if (queue.TryTake(out var work, Volatile.Read(ref operations) > 0 ? 20 : 0))
                    work.Callback(work.State);
                else if (Volatile.Read(ref operations) == 0 && queue.Count == 0)
                    return;
            }
        }
    }

    internal sealed class DeviceError : Exception
    {
        public DeviceError(string message) : base(message)
        {
        }
    }

    internal static class Program
    {
        private static readonly MainLoop Loop = new MainLoop();

        private static FragmentActivity Activity => Host.Current as FragmentActivity ?? throw new DeviceError("no activity is running");

        public static int Main(string[] args)
        {
            string data = args.Length > 1 && args[0] == "--data" ? args[1] : Path.Combine(Path.GetTempPath(), "msds-tds-device-" + Guid.NewGuid().ToString("N"));
            data = Path.GetFullPath(data);
            Directory.CreateDirectory(Path.Combine(data, "Documents"));
            Directory.CreateDirectory(Path.Combine(data, "cache"));
            Environment.SetEnvironmentVariable("HOME", data);
            Environment.SetEnvironmentVariable("TMPDIR", Path.Combine(data, "cache"));
            SynchronizationContext.SetSynchronizationContext(Loop);
            try
            {
                var app = Assembly.Load("MSDS_TDS_Library");
                Host.StartActivity(app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
                Settle();
                string line;
                while (!Host.Closed && (line = Console.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                        continue;
                    Console.WriteLine("> " + line);
                    if (line == "quit")
                        return 0;
                    Layout();
                    try
                    {
                        Run(line.Split(' ', 2)[0], line.Contains(' ') ? line.Split(' ', 2)[1] : "");
                    }
                    catch (DeviceError e)
                    {
                        Console.WriteLine("error: " + e.Message);
                    }
                    Settle();
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("crash: " + (e is TargetInvocationException ? e.InnerException : e));
                return 1;
            }
        }

        private static void Run(string command, string argument)
        {
            // an open dialog is modal: back cancels it, the screen behind takes no touch
            if (Host.Dialogs.Count > 0 && command == "back")
            {
                Host.Dialogs.Last().Dismiss();
                return;
            }
            if (Host.Dialogs.Count > 0 && "tap item type submit menu up nav".Split(' ').Contains(command))
                throw new DeviceError("a dialog is open");
            switch (command)
            {
                case "screen":
                    break;
                case "tap":
                    string[] words = argument.Split(' ');
                    int n = words.Length > 1 ? int.Parse(words[1]) : 0;
                    var views = Shown(Activity.Content).Where(v => v.Id != 0 && v.Id == IdOf(words[0])).ToList();
                    if (n >= views.Count)
                        throw new DeviceError($"no shown view {argument}");
                    views[n].PerformClick();
                    break;
                case "item":
                    var list = Shown(Activity.Content).OfType<RecyclerView>().LastOrDefault();
                    int index = int.Parse(argument);
                    if (list == null || index >= list.Children.Count)
                        throw new DeviceError($"the shown list has no item {argument}");
                    list.Children[index].PerformClick();
                    break;
                case "type":
                    SearchBox().SetQuery(argument, false);
                    break;
                case "submit":
                    SearchBox().SetQuery(SearchBox().Query, true);
                    break;
                case "menu":
                    Choose(IdOf(argument));
                    break;
                case "up":
                    Choose(Host.HomeId);
                    break;
                case "back":
                    Activity.OnBackPressed();
                    break;
                case "nav":
                    var navigation = Shown(Activity.Content).OfType<BottomNavigationView>().FirstOrDefault() ?? throw new DeviceError("no bottom navigation is shown");
                    navigation.SelectedItemId = IdOf(argument);
                    break;
                case "press":
                    var dialog = Host.Dialogs.LastOrDefault() ?? throw new DeviceError("no dialog is open");
                    if (!dialog.Buttons.Any(b => b.Text == argument))
                        throw new DeviceError($"the dialog has no button {argument}");
                    dialog.Press(argument);
                    break;
                case "network":
                    Host.NetworkOn = argument == "on";
                    break;
                default:
                    throw new DeviceError("unknown command " + command);
            }
        }

        private static int IdOf(string name)
        {
            try
            {
                return Host.Id("Id", name);
            }
            catch (InvalidOperationException e)
            {
                throw new DeviceError(e.Message);
            }
        }

        private static SearchView SearchBox() => Shown(Activity.Content).OfType<SearchView>().LastOrDefault() ?? throw new DeviceError("no search box is shown");

        // the options menu: the up arrow, then the items of the added fragments that have one
        private static List<Android.Views.MenuItem> Menu()
        {
            var menu = new Android.Views.Menu();
            if ((Activity as AppCompatActivity)?.SupportActionBar?.HomeAsUp == true)
                menu.Add(Host.HomeId, Activity.Title);
            foreach (var (fragment, _) in Activity.SupportFragmentManager.Added.ToList())
            {
                if (fragment.HasOptionsMenu)
                    fragment.OnCreateOptionsMenu(menu, Activity.MenuInflater);
            }
            return menu.Items;
        }

        // a chosen item goes to the activity first, then to the fragments still added
        private static void Choose(int id)
        {
            var item = Menu().FirstOrDefault(i => i.ItemId == id) ?? throw new DeviceError("the menu has no such item");
            var activity = Activity;
            if (activity.OnOptionsItemSelected(item))
                return;
            foreach (var (fragment, _) in activity.SupportFragmentManager.Added.ToList())
            {
                if (fragment.HasOptionsMenu && activity.SupportFragmentManager.Added.Any(a => a.Fragment == fragment) && fragment.OnOptionsItemSelected(item))
                    return;
            }
        }

        private static IEnumerable<View> Shown(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                yield break;
            yield return view;
            if (view is ViewGroup group)
            {
                foreach (var child in group.ShownChildren.ToList())
                {
                    foreach (var shown in Shown(child))
                        yield return shown;
                }
            }
        }

        private static void Layout()
        {
            if (Host.Current is FragmentActivity activity)
            {
                foreach (var list in Shown(activity.Content).OfType<RecyclerView>().ToList())
                    list.Layout();
            }
        }

        private static void Settle()
        {
            Loop.Drain(TimeSpan.FromSeconds(30));
            Layout();
            Print();
        }

        private static void Print()
        {
            if (Host.Current is FragmentActivity activity)
            {
                var menu = Menu();
                Console.WriteLine("title: " + activity.Title + (menu.Any(i => i.ItemId == Host.HomeId) ? "   [<- up]" : ""));
                foreach (var item in menu.Where(i => i.ItemId != Host.HomeId))
                    Console.WriteLine($"menu: {Host.Name("Id", item.ItemId)} ({item.Title})");
                Print(activity.Content, "");
            }
            foreach (var dialog in Host.Dialogs)
                Console.WriteLine($"dialog: {dialog.Title} | {dialog.Message} | " + string.Join(" ", dialog.Buttons.Where(b => b.Text != null).Select(b => $"[{b.Text}]")));
            if (Host.Loading != null)
                Console.WriteLine("loading: " + Host.Loading);
            foreach (var happened in Host.Happened)
                Console.WriteLine(happened);
            Host.Happened.Clear();
            if (Host.Closed)
                Console.WriteLine("app closed");
            Console.WriteLine("--");
        }

        private static void Print(View view, string indent)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                return;
            string name = view.Id != 0 ? Host.Name("Id", view.Id) : view.GetType().Name;
            switch (view)
            {
                case TextView text:
                    Console.WriteLine($"{indent}{name}: {text.Text}");
                    return;
                case ImageView image:
                    Console.WriteLine($"{indent}{name}: " + (image.Resource != 0 ? "@drawable/" + Host.Name("Drawable", image.Resource) : "shown"));
                    return;
                case SearchView search:
                    Console.WriteLine($"{indent}{name}: [{search.Query}]");
                    return;
                case BottomNavigationView navigation:
                    Console.WriteLine($"{indent}{name}: " + string.Join(" | ", navigation.Menu.Items.Select(i => i.Title + (i.ItemId == navigation.SelectedItemId ? "*" : ""))));
                    return;
                case RecyclerView list:
                    Console.WriteLine($"{indent}{name}: {list.Children.Count} items");
                    for (int i = 0; i < list.Children.Count; i++)
                    {
                        var texts = new List<string>();
                        foreach (var shown in Shown(list.Children[i]))
                        {
                            if (shown is TextView t)
                                texts.Add(t.Text);
                            else if (shown is ImageView image)
                                texts.Add(image.Resource != 0 ? "@drawable/" + Host.Name("Drawable", image.Resource) : Host.Name("Id", image.Id));
                        }
                        Console.WriteLine($"{indent}  {i}: " + string.Join(" | ", texts));
                    }
                    return;
                case ViewGroup group:
                    foreach (var child in group.ShownChildren.ToList())
                        Print(child, indent);
                    return;
            }
        }
    }
}
