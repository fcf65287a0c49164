// Stand-in for Acr.UserDialogs, Plugin.Permissions and Xamarin.Essentials: the members the app calls.
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Runtime;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black = 2
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        public static void Init(Activity activity)
        {
        }

        // the loading indicator keeps its text until it is hidden
        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            Host.Loading = title ?? "";
            Host.Happened.Add("loading shown: " + title);
        }

        public void HideLoading()
        {
            Host.Loading = null;
        }
    }
}

namespace Plugin.Permissions
{
    // nothing is pending: no permission is asked for
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None = 1,
        Internet = 4
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => Host.NetworkOn ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public static class Launcher
    {
        /// <summary>
        /// This stub only records the uri, whereas Xamarin.Essentials hands it to the system to
        /// open.
        /// </summary>
        public static Task OpenAsync(string uri)
        {
            Host.Happened.Add("browser: " + uri);
            return Task.CompletedTask;
        }
    }
}
