/*
 * Drives the browse screens on a fresh phone for each test. Each test starts the app against the
 * local directory server, switches tabs or types a search through the private fields PhoneTest
 * reaches, and taps list rows. It then compares the rows Phone.Show prints, or the lines written
 * to Out, with what the user should see. Dialog answers come from the console input that Answer
 * sets, so a test queues them before the tap that opens the dialog.
 */
using Xamarin.Forms;

namespace GardeRel.Tests
{
    // First load, the tabs and their searches, drill-down and call.
    public class BrowseTests : PhoneTest
    {
        public BrowseTests(Server server) : base(server) { }

        [Fact]
        public void First_start_downloads_the_directory_and_a_second_start_keeps_it()
        {
            // The first start on an empty HOME has to fetch the directory before any rows exist.
            Start();
            var shown = Phone.Show();
            // The number in parentheses counts the entries under each name; the first name has two
            // entries, as the tapped-group test shows.
            Assert.Equal(["Asha Verma - (2)", "Kiran Thakur - (1)", "Maria D’Souza - (1)", "Ravi Kumar - (1)", "Sunil Negi - (1)"], Rows);
            Assert.Matches(@"Last Updated On \d\d-\w+-\d{4}", shown);

            // HOME is unchanged, so this start still finds the data from the first start; an
            // identical page with no alert shows that nothing depended on the broken URL.
            Start(directoryURL: Server.Address + "/not-the-directory");
            Assert.Equal(shown, Phone.Show());
            Assert.DoesNotContain("Alert:", Out.ToString());
        }

        [Fact]
        public void Contacts_search_filters_the_names()
        {
            Start();
            // The search matches more than names: both names returned work in Revenue, as the last
            // test's rows show.
            Search(Tabs.CurrentPage, "Revenue");
            Assert.Equal(["Maria D’Souza - (1)", "Sunil Negi - (1)"], Rows);
        }

        [Fact]
        public void Designation_tab_groups_by_designation_with_its_search()
        {
            Start();
            // Children[1] is the Designation tab; the title check confirms the switch.
            Tabs.CurrentPage = Tabs.Children[1];
            Assert.Contains("Title: Designation", Phone.Show());
            Assert.Equal(["Clerk - (2)", "Director - (2)", "Peon - (1)", "Secretary - (1)"], Rows);
            // Searching a name on a grouped tab counts only the matching entries, so one Clerk is
            // left.
            Search(Tabs.CurrentPage, "Ravi");
            Assert.Equal(["Clerk - (1)"], Rows);
        }

        [Fact]
        public void Department_tab_groups_by_department_with_its_search()
        {
            Start();
            Tabs.CurrentPage = Tabs.Children[2];
            Assert.Equal(["Education - (1)", "Health - (3)", "Revenue - (2)"], Rows);
            Search(Tabs.CurrentPage, "Revenue");
            Assert.Equal(["Revenue - (2)"], Rows);
        }

        [Fact]
        public void A_tapped_group_lists_its_entries_filtered_by_the_carried_search()
        {
            Start();
            // The search set on the tabs carries into the tapped group. Of this name's two
            // entries, only the Health one is listed until the search is cleared.
            Search(Tabs.CurrentPage, "Health");
            Tap(Tabs.CurrentPage, t => t.Name == "Asha Verma");
            Assert.IsType<UngroupedPage>(Shown);
            Assert.Contains("Name: Asha Verma", Phone.Show());
            Assert.Equal(["Asha Verma | Health | Directorate"], Rows);

            Search(Shown, "");
            Assert.Equal(["Asha Verma | Education | Schools", "Asha Verma | Health | Directorate"], Rows);
        }

        [Fact]
        public void A_tapped_entry_offers_its_numbers_and_dials_the_chosen_one()
        {
            Start();
            Tabs.CurrentPage = Tabs.Children[2];
            Tap(Tabs.CurrentPage, t => t.Department == "Revenue");
            Assert.Equal(["Maria D’Souza | Revenue | Land Records", "Sunil Negi | Revenue | Treasury"], Rows);

            // Three dialogs read one line each. The first sheet gets the number line and dials it,
            // and the second gets an empty line and dials nothing. The third entry has no mobile
            // number, so it raises an alert and no sheet.
            Answer("📞 (O): 5550200004\n\n");
            Tap(Shown, t => t.Name == "Maria D’Souza");
            Tap(Shown, t => t.Name == "Maria D’Souza");
            Tap(Shown, t => t.Name == "Sunil Negi");
            var lines = Out.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal([
                "ActionSheet: Contact: Maria D’Souza | 📞 (O): 5550200004 | Cancel",
                "Launcher: tel://5550200004",
                "ActionSheet: Contact: Maria D’Souza | 📞 (O): 5550200004 | Cancel",
                "Alert: HP Phones | No Mobile Number is attached with this record! | OK"], lines);
        }
    }
}
