/*
 * Shows a searchable list of telephone records, filtered by a record and a value passed in, and
 * lets the user dial one of a tapped record's numbers. The constructor and the search box handler
 * both query the database with the same stored record and value plus the current search text,
 * replacing the list's items source each time. Rows get alternating backgrounds from a flag
 * flipped whenever a cell appears. Other buttons download a chart PDF or replace the main page
 * with a new tabbed page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GardeRel
{
    public partial class UngroupedPage : ContentPage
    {
        private Telephone Telephone_;
        private string byValue_;
        private TelephoneDatabase telephoneDatabase = new TelephoneDatabase();
        /// <summary>
        /// Shared across all cells, so striping follows the order in which cells appear, not item
        /// position; nothing resets it when the list is refilled.
        /// </summary>
        bool isRowEven;

        public UngroupedPage(Telephone telephone, string CommingFrom, string byValue, string texthere)
        {
            InitializeComponent();
            this.Telephone_ = telephone;
            this.byValue_ = byValue;
            this.Srch_Contact.Text = texthere;
            this.Lbl_Header.Text = App.AppName;
            Lbl_CommingAddress.Text = CommingFrom;
            // Same query as the search handler, using the incoming text as the initial filter.
            this.DetailedList.ItemsSource = telephoneDatabase.FillTelephoneByValue(telephone, byValue, texthere);
        }

        private async void Btn_Chart_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            await App.DownloadPDF("https://directory.example/OrganisationChart.pdf");
            Loading_activity.IsVisible = false;
        }

        void Cell_OnAppearing(object sender, System.EventArgs e)
        {
            var cell = (ViewCell)sender;
            if (cell.View != null)
            {
                // Only views still at the default color are painted, so a view that already has a
                // background keeps it.
                if (cell.View.BackgroundColor == default(Color))
                {
                    if (isRowEven)
                    {
                        cell.View.BackgroundColor = Color.FromHex("#AEC6CF");
                    }
                    else
                    {
                        cell.View.BackgroundColor = Color.Transparent;
                    }
                }
            }
            // Flips even when no color was applied, keeping the alternation in step with
            // appearances.
            isRowEven = !isRowEven;
        }

        private void Btn_Home_Clicked(object sender, EventArgs e)
        {
            // Replaces the whole navigation stack rather than returning through it.
            Application.Current.MainPage = new NavigationPage(new TabbedViewPage());
        }

        private void Srch_Contact_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.DetailedList.ItemsSource = telephoneDatabase.FillTelephoneByValue(Telephone_, byValue_, Srch_Contact.Text);
        }

        private async void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Telephone currentRecord = e.Item as Telephone;
            string action = "";
            List<string> PhoneNumbers = new List<string>();
            if(!String.IsNullOrEmpty(currentRecord.Mobile))
            {
                PhoneNumbers.Add("📞 (M): " + currentRecord.Mobile);
            }
            if (!String.IsNullOrEmpty(currentRecord.PhoneOffice))
            {
                PhoneNumbers.Add("📞 (O): " + currentRecord.PhoneOffice);
            }
            if (!String.IsNullOrEmpty(currentRecord.PhoneResi))
            {
                PhoneNumbers.Add("📞 (R): " + currentRecord.PhoneResi);
            }
            if (PhoneNumbers.Any())
            {
                // The chosen button's text comes back as the result, and the checks below rebuild
                // each label to find the match: with Mobile "555", choosing "📞 (M): 555" dials
                // 555.
                action = await DisplayActionSheet("Contact: " + currentRecord.Name, "Cancel", null, PhoneNumbers.ToArray());
            }
            else
            {
                // Reached when all three numbers are null or empty; nothing is dialed.
                await DisplayAlert(App.AppName, "No Mobile Number is attached with this record!", "OK");
                return;
            }
            if (action == "📞 (M): " + currentRecord.Mobile)
            {
                // A tel URI hands the number to the platform's phone dialer.
                await Launcher.OpenAsync("tel://" + currentRecord.Mobile);
            }
            else if (action == "📞 (O): " + currentRecord.PhoneOffice)
            {
                await Launcher.OpenAsync("tel://" + currentRecord.PhoneOffice);
            }
            else if (action == "📞 (R): " + currentRecord.PhoneResi)
            {
                await Launcher.OpenAsync("tel://" + currentRecord.PhoneResi);
            }
        }
    }
}
