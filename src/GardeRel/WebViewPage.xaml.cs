/*
 * Code-behind for a page that shows the app name in its header, resets the app to a tabbed root on
 * Home, and opens a fixed document externally.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GardeRel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage
    {
        public WebViewPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates Lbl_Header.
            Lbl_Header.Text = App.AppName;
        }

        void Btn_Home_Clicked(object sender, EventArgs e)
        {
            // Replaces the app's root page instead of pushing, so the current navigation stack is
            // discarded.
            Application.Current.MainPage = new NavigationPage(new TabbedViewPage());
        }

        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // The platform launcher opens the URI in another app.
            await Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://directory.example/OfficePhones.pdf"));
        }
    }
}
