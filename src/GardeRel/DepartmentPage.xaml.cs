/*
 * Lists department telephone entries in a Xamarin.Forms page, filtered by the search box text
 * through TelephoneDatabase.FillTelephone with the "Department" key. The list reloads when the
 * page appears, on every search text change, and after a refresh whose App.GetData call returns
 * 200. Cells get alternating backgrounds from a flag shared across cell appearances, and tapping
 * an entry pushes a detail page that carries the current search text.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GardeRel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DepartmentPage : ContentPage
    {
        /// <summary>
        /// Flips on every Cell_OnAppearing call, so stripes follow the order in which cells appear
        /// rather than item position.
        /// </summary>
        bool isRowEven;
        TelephoneDatabase telephoneDatabase = new TelephoneDatabase();

        public DepartmentPage()
        {
            InitializeComponent();
        }

        async void Btn_Chart_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            await App.DownloadPDF("https://phonebook.example/SecttPhones.pdf");
            Loading_activity.IsVisible = false;
        }

        protected override void OnAppearing()
        {
            // Shows the stored LastUpdate text, or the bare label prefix when none has been saved.
            Lbl_LastUpdate.Text = Preferences.Get("LastUpdate", "Last Updated On : ");
            DetailedList.ItemsSource = telephoneDatabase.FillTelephone("Department", Srch_Contact.Text);
        }

        async void Btn_Refresh_Clicked(object sender, EventArgs e)
        {
            Loading_activity.IsVisible = true;
            // Any other status leaves the current list unchanged.
            if (await App.GetData() == 200)
            {
                telephoneDatabase.FillTelephone("Department", "");
                DetailedList.ItemsSource = telephoneDatabase.FillTelephone("Department", Srch_Contact.Text);
            }
            Loading_activity.IsVisible = false;
        }

        void Cell_OnAppearing(object sender, EventArgs e)
        {
            var viewcell = (ViewCell)sender;

            if (viewcell.View != null)
            {
                // Only views still at the default colour are painted, so a view that already has a
                // colour keeps it, though the flag still flips.
                if (viewcell.View.BackgroundColor == default(Color))
                {
                    if (isRowEven)
                    {
                        viewcell.View.BackgroundColor = Color.FromHex("#AEC6CF");
                    }
                    else
                    {
                        viewcell.View.BackgroundColor = Color.Transparent;
                    }
                }
            }

            isRowEven = !isRowEven;
        }

        private void DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Telephone selectedItem = e.Item as Telephone;
            Navigation.PushAsync(new UngroupedPage(
                selectedItem,
                "Department: " + selectedItem.Department,
                "Department",
                Srch_Contact.Text));
        }

        private void Srch_Contact_TextChanged(object sender, TextChangedEventArgs e)
        {
            DetailedList.ItemsSource = telephoneDatabase.FillTelephone("Department", Srch_Contact.Text);
        }
    }
}
