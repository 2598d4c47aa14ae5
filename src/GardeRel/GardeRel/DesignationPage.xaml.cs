/*
 * Shows telephone entries through TelephoneDatabase.FillTelephone keyed on "Extra2" and filtered
 * by the search box text, rebuilding the list whenever the page appears, the text changes or a
 * refresh succeeds. Refresh reloads only when App.GetData returns 200. Tapping an entry opens
 * UngroupedPage with that entry, its Extra2 title and the current search text. Rows get
 * alternating shading from a toggle shared across all cells.
 */
using Newtonsoft.Json;
using System;

using Xamarin.Forms;
using Xamarin.Essentials;
using System.Net.Http;
using Plugin.LatestVersion;

namespace GardeRel
{
    public partial class DesignationPage : ContentPage
    {
        /// <summary>
        /// Flips on every cell appearance, so shading follows the order cells appear in, not their
        /// item index.
        /// </summary>
        bool isRowEven;
        TelephoneDatabase telephoneDatabase=new TelephoneDatabase();

        public DesignationPage()
        {
            InitializeComponent();
        }
        async void Btn_Chart_Clicked(object sender, EventArgs e)
        {
            // The indicator stays visible until the download await completes.
            Loading_activity.IsVisible = true;
            await App.DownloadPDF("https://directory.example/SecttPhones.pdf");
            Loading_activity.IsVisible = false;
        }  
        protected override void OnAppearing()
        {
            Lbl_LastUpdate.Text = Preferences.Get("LastUpdate", "Last Updated On : ");
            DetailedList.ItemsSource = telephoneDatabase.FillTelephone("Extra2", Srch_Contact.Text);
        }        
        async void Btn_Refresh_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
           if (await App.GetData()==200)
            {
                telephoneDatabase.FillTelephone("Extra2", "");
                DetailedList.ItemsSource = telephoneDatabase.FillTelephone("Extra2", Srch_Contact.Text);  
            }
            Loading_activity.IsVisible = false;
           
        }
        void Srch_Contact_TextChanged(object sender, TextChangedEventArgs e)
        {
            DetailedList.ItemsSource = telephoneDatabase.FillTelephone("Extra2", Srch_Contact.Text);
        }
        void Cell_OnAppearing(object sender, EventArgs e)
        {
            var view = (ViewCell)sender;
            if (view.View != null)
            {
                // Only cells still at the default colour are shaded, so a cell keeps the first
                // colour it was given.
                if (view.View.BackgroundColor == default(Color))
                {
                    if (isRowEven)
                        view.View.BackgroundColor = Color.FromHex("#AEC6CF");
                    else
                        view.View.BackgroundColor = Color.Transparent;
                }
            }
            // Flips even when the cell has no view, keeping the alternation moving.
            isRowEven = !isRowEven;
        }
        void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Telephone selectedItem = e.Item as Telephone;

            Navigation.PushAsync(new UngroupedPage(selectedItem, "Designation: " + selectedItem.Extra2, "Extra2", Srch_Contact.Text));

        }
    }
}
