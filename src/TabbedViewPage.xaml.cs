/*
 * Builds the app's tabbed root page, with the header label set to the app name and four tab pages.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GardeRel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedViewPage : TabbedPage
    {
        public TabbedViewPage()
        {
            InitializeComponent();
            Lbl_Header.Text = App.AppName;
            // Tabs appear in the order they are added, so reordering these calls reorders the
            // tabs.
            Children.Add(new MainPage());
            Children.Add(new DesignationPage());
            Children.Add(new DepartmentPage());
            Children.Add(new MorePage());
        }
    }
}
