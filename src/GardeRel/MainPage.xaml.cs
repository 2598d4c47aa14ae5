/*
 * Shows a telephone list from a local database, filtered by the search box text. When an
 * unfiltered query returns nothing, the constructor fetches data with App.GetData, reloads the
 * list on status 200, shows the stored last-update text and then awaits App.update. Appearing,
 * searching and refreshing all rebind the list with the current search text. Tapping a row opens
 * UngroupedPage, and the chart button downloads a PDF.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace GardeRel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {

            InitializeComponent();
            // Queued on the main thread so the async fetch can update the page's controls.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // An empty result for an empty filter means nothing is stored yet, so data is
                // fetched only in that case.
                if (telephoneDatabase.FillTelephone("name", "").ToList().Any() == false)
                {
                    Loading_activity.IsVisible = true;
                    if (await App.GetData() == 200)
                    {
                        DetailedList.ItemsSource = telephoneDatabase.FillTelephone("name", Srch_Contact.Text);
                    }
                    Loading_activity.IsVisible = false;
                }
                Lbl_LastUpdate.Text = Preferences.Get("LastUpdate", "Last Updated On : ");
                await App.update();


            });

        }

        protected override void OnAppearing()
        {
            Lbl_LastUpdate.Text = Preferences.Get("LastUpdate", "Last Updated On : ");
            DetailedList.ItemsSource = telephoneDatabase.FillTelephone("name", Srch_Contact.Text);
        }

        bool isRowEven = true;
        void Cell_OnAppearing(object sender, EventArgs e)
        {
            var viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
                // Only views with no background set get tinted. The shared flag flips for every
                // cell that appears, so the stripes follow the order in which cells appear, not
                // their row index.
                if (viewCell.View.BackgroundColor == default(Color)) viewCell.View.BackgroundColor = isRowEven ? Color.FromHex("#AEC6CF") : Color.Transparent;
            }
            isRowEven = !isRowEven;
        }

        async void Btn_Refresh_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            // The list is rebound only on status 200, but the spinner is hidden either way.
            if (await App.GetData() == 200)
            {
                DetailedList.ItemsSource = telephoneDatabase.FillTelephone("name", Srch_Contact.Text);
            }
            Loading_activity.IsVisible = false;
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this instance already exists when
        /// the constructor's queued work queries it.
        /// </summary>
        TelephoneDatabase telephoneDatabase = new TelephoneDatabase();
        void Srch_Contact_TextChanged(object sender, TextChangedEventArgs e)
        {
            DetailedList.ItemsSource = telephoneDatabase.FillTelephone("name", Srch_Contact.Text);
        }

        void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Telephone;
            Navigation.PushAsync(new UngroupedPage(item, "Name: " + item.Name, "name", Srch_Contact.Text));
        }

        async void Btn_Chart_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            await App.DownloadPDF("https://directory.example/SecttPhones.pdf");
            Loading_activity.IsVisible = false;
        }
    }
}
