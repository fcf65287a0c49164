/*
 * Hosts a web display layout. The first time its view is created, it opens the customer portal
 * address through the system launcher, swaps the content frame back to a new settings screen and
 * selects the settings tab of the bottom navigation. The fragment field doubles as a guard, so
 * this hand-off runs once per instance.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MSDS_TDS_Library.Adapters;
using Xamarin.Essentials;

namespace MSDS_TDS_Library.Fragments
{
    public class CustomerPortalFragment : Fragment
    {
        private Fragment fragment;


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public static CustomerPortalFragment NewInstance()
        {
            return new CustomerPortalFragment { Arguments = new Bundle() };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.webdisplay_fragment, null);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            if (fragment == null)
            {
            Launcher.OpenAsync("https://my.customer-portal.example");
            fragment = SettingsFragment.NewInstance();
            FragmentManager.BeginTransaction()
            .AddToBackStack("selectItem")
            .Replace(Resource.Id.content_frame, fragment)
            .Commit();
            // Keeps the bottom bar in step with the settings screen just shown.
            MainActivity.bottomNavigation.SelectedItemId = Resource.Id.action_settings;
            }
            base.OnViewCreated(view, savedInstanceState);


        }

    

    private void LoadFragment()
    {
        if (fragment != null)
        {
            FragmentManager.BeginTransaction()
            .AddToBackStack("selectItem")
            .Replace(Resource.Id.content_frame, fragment)
            .Commit();
        }
    }
}

/// <summary>
/// Keeps links inside the WebView: each requested URL is loaded in the same view, and returning
/// true stops the system from handling it.
/// </summary>
public class HelloWebViewClient : WebViewClient
{
    public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)

    {
        view.LoadUrl(request.Url.ToString());
        return true;
    }


}
}
