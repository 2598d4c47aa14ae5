/*
 * Code-behind for a page of extra actions, where each tap handler opens a dialer, browser, share
 * sheet or store page through Xamarin.Essentials, or runs a download or data sync through App. The
 * two long-running handlers show Loading_activity before awaiting App and hide it afterwards. The
 * share and rate handlers pick a store link by comparing Device.RuntimePlatform with Android, so
 * every other platform gets the Apple store link.
 */
using System;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.LatestVersion;

namespace GardeRel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MorePage : Xamarin.Forms.ContentPage
    {
        public MorePage()
        {
            InitializeComponent();
            // The label joins a fixed app name with VersionTracking.CurrentVersion, the version
            // string of the installed build.
            Lbl_AppNameWithVersion.Text = "HP Phones - v" + VersionTracking.CurrentVersion;
        }

        async void Btn_Chart_Clicked(object sender, EventArgs e)
        {
            // The indicator stays visible for as long as the download is awaited.
            Loading_activity.IsVisible = true;
            await App.DownloadPDF("https://directory.example/phonelist.pdf");
            Loading_activity.IsVisible = false;
        }

        void TORTERIO_Call(object sender, EventArgs e)
        {
            Launcher.OpenAsync("tel:+15550100200");
        }

        void TORTERIO_Website(object sender, EventArgs e)
        {
            Browser.OpenAsync("https://directory.example/about.html");
        }

        async void Share_Tapped(object sender, EventArgs e)
        {
            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
            {
                // Both share requests use the same title, built from App.AppName, and differ only
                // in the store link.
                await Share.RequestAsync(new ShareTextRequest
                {
                    Uri = "https://play.google.com/store/apps/details?id=example.directory.phones",
                    Title = "Share " + App.AppName
                });
            }
            else
            {
                await Share.RequestAsync(new ShareTextRequest
                {
                    Uri = "https://apps.apple.com/us/app/directory-phones/id1000000000",
                    Title = "Share " + App.AppName
                });
            }
        }

        async void RateUs_Tapped(object sender, EventArgs e)
        {
            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
            {
                await Launcher.OpenAsync("https://play.google.com/store/apps/details?id=example.directory.phones");
            }
            else
            {
                await Launcher.OpenAsync("https://apps.apple.com/us/app/directory-phones/id1000000000");
            }
        }

        void Other_Tapped(object sender, EventArgs e)
        {
            Launcher.OpenAsync("https://directory.example/app-store.html");
        }

        // Sync data
        async void Btn_Refresh_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;

            // Only a result of 200 from App.GetData refills the telephone table; any other value
            // goes straight to hiding the indicator.
            if (await App.GetData() == 200)
            {
                new TelephoneDatabase().FillTelephone("name", "");
            }

            Loading_activity.IsVisible = false;
        }
    }
}
