/*
 * Page code-behind that shows the app name in its header label and handles home-button and
 * PDF-opening toolbar taps.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GardeRel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPageiOS : ContentPage
    {

        public WebViewPageiOS()
        {
            InitializeComponent();

            Lbl_Header.Text = App.AppName;
        }

        /// <summary>
        /// Replaces the main page instead of pushing, discarding the current navigation stack.
        /// </summary>
        private void Btn_Home_Clicked(object sender, EventArgs e) => Application.Current.MainPage = new NavigationPage(new TabbedViewPage());

        async void ToolbarItem_Clicked(object sender, EventArgs e) => await Xamarin.Essentials.Launcher.OpenAsync(new System.Uri("https://directory.example/SecttPhones.pdf"));
    }
}
