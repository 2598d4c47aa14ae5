/*
 * Exercises the toolbar and the More tab on a fresh phone for each test. Refresh is run against a
 * working directory, while offline, against bad URLs and against database triggers that abort
 * writes. The chart and web view pages are checked on Android and iOS, along with the More tab's
 * links and the update prompt on start. Results are read from the page through Phone.Show and from
 * the output lines that dialogs, Launcher, Browser and Share write to Out.
 */
using Xamarin.Forms;

namespace GardeRel.Tests
{
    // Refresh, charts, the web view pages, the More tab and the update check.
    public class ToolbarTests : PhoneTest
    {
        public ToolbarTests(Server server) : base(server) { }

        /// <summary>
        /// Matches on a prefix across the whole test's output, so lines from every earlier step
        /// count.
        /// </summary>
        string[] Lines(string start) => Out.ToString().Split('\n').Where(line => line.StartsWith(start)).ToArray();

        [Fact]
        public void Refresh_replaces_the_table_with_the_service_data()
        {
            Start();
            // A row added behind the app's back must disappear after refresh, which shows that
            // refresh replaces the table and does not merge into it.
            new TelephoneDatabase().Custom("Insert INTO Telephone (Name) VALUES ('Gone Away')");
            Tabs.CurrentPage = Tabs.Children[0];
            Assert.Contains("Gone Away - (1)", Rows);

            Click(Tabs.CurrentPage, "Btn_Refresh");
            Assert.Equal(["Asha Verma - (2)", "Kiran Thakur - (1)", "Maria D’Souza - (1)", "Ravi Kumar - (1)", "Sunil Negi - (1)"], Rows);
        }

        [Fact]
        public void A_failed_refresh_alerts_and_keeps_the_table()
        {
            Start();
            var rows = Rows;
            // Setting this to "None" makes Connectivity report no access, so refresh should alert
            // without a request; clearing it restores access for the next attempts.
            Environment.SetEnvironmentVariable("NETWORK_ACCESS", "None");
            Click(Tabs.CurrentPage, "Btn_Refresh");
            Environment.SetEnvironmentVariable("NETWORK_ACCESS", null);
            // The three URLs give, in order: a path the server does not map (NotFound), the wrong
            // key (the server's "Invalid key" message), and a static PDF that is not JSON (a parse
            // error).
            foreach (var url in new[] { "/no-such-service", "/Telephone/Service1.svc/toJson2?key=wrong&id=1", "/SecttPhones.pdf" })
            {
                App.AppBaseURL = Server.Address + url;
                Click(Tabs.CurrentPage, "Btn_Refresh");
            }
            App.AppBaseURL = DirectoryURL;
            var db = new TelephoneDatabase();
            // The trigger aborts every delete, so refresh fails while clearing the old rows; the
            // check below shows the rows survive all five failures.
            db.Custom("CREATE TRIGGER Locked BEFORE DELETE ON Telephone BEGIN SELECT RAISE(ABORT, 'database is locked'); END");
            Click(Tabs.CurrentPage, "Btn_Refresh");

            var alerts = Lines("Alert:");
            Assert.Equal("Alert: HP Phones | It seems that you are offline. Please check your internet connection | OK", alerts[0]);
            Assert.StartsWith("Alert: HP Phones | NotFound Something went wrong while connecting the data server", alerts[1]);
            Assert.Equal("Alert: HP Phones | Invalid key | OK", alerts[2]);
            Assert.StartsWith("Alert: HP Phones | Unexpected character", alerts[3]);
            Assert.Equal("Alert: HP Phones | database is locked | OK", alerts[4]);
            Assert.Equal(5, alerts.Length);
            Assert.Equal(rows, Rows);

            db.Custom("DROP TRIGGER Locked");
            // Deletes now succeed but inserts abort, so this failure comes after the table has
            // been cleared; only the alert text is checked here.
            db.Custom("CREATE TRIGGER Full BEFORE INSERT ON Telephone BEGIN SELECT RAISE(ABORT, 'database or disk is full'); END");
            Click(Tabs.CurrentPage, "Btn_Refresh");
            Assert.Equal("Alert: HP Phones | database or disk is full | OK", Lines("Alert:")[5]);
        }

        [Fact]
        public void Chart_on_Android_saves_the_PDF_and_opens_WebViewPage()
        {
            Start();
            // DownloadPDF is queued onto the main thread and run by RunUntilIdle, as a UI call
            // would be.
            Device.BeginInvokeOnMainThread(async () => await App.DownloadPDF(Server.Address + "/SecttPhones.pdf"));
            Forms.RunUntilIdle();
            var saved = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Chart.pdf");
            Assert.StartsWith("%PDF", File.ReadAllText(saved));
            Assert.IsType<WebViewPage>(Shown);
            Assert.Contains("HP Phones", Phone.Show());
            // The Launcher check below gathers lines from this save item and the Chart button
            // alike.
            Shown.ToolbarItems.Single(item => item.Text == "💾").Activate();
            Click(Shown, "Btn_Home");
            Assert.IsType<TabbedViewPage>(Shown);

            Click(Tabs.CurrentPage, "Btn_Chart");
            Assert.Equal(["Launcher: https://directory.example/OfficePhones.pdf", "Launcher: https://directory.example/SecttPhones.pdf"], Lines("Launcher:"));
            Assert.IsType<TabbedViewPage>(Shown);
        }

        [Fact]
        public void Chart_on_iOS_opens_WebViewPageiOS_and_offline_alerts()
        {
            Start(platform: "iOS");
            Click(Tabs.CurrentPage, "Btn_Chart");
            Assert.IsType<WebViewPageiOS>(Shown);
            Assert.Contains("HP Phones", Phone.Show());
            Shown.ToolbarItems.Single(item => item.Text == "💾").Activate();
            Assert.Equal(["Launcher: https://directory.example/SecttPhones.pdf"], Lines("Launcher:"));
            Click(Shown, "Btn_Home");
            Assert.IsType<TabbedViewPage>(Shown);

            Environment.SetEnvironmentVariable("NETWORK_ACCESS", "None");
            Click(Tabs.CurrentPage, "Btn_Chart");
            // The expected text must match exactly, and it differs from the refresh offline alert
            // in spacing and punctuation.
            Assert.Equal(["Alert: HP Phones | It seems that you are  offline. Please check your internet connection. | OK"], Lines("Alert:"));
            Assert.IsType<TabbedViewPage>(Shown);
        }

        [Fact]
        public void Home_on_UngroupedPage_shows_the_tabs_again()
        {
            Start();
            Tap(Tabs.CurrentPage, t => t.Name == "Ravi Kumar");
            Click(Shown, "Btn_Home");
            Assert.IsType<TabbedViewPage>(Shown);
            Assert.Contains("Title: Contacts", Phone.Show());
        }

        [Fact]
        public void More_tab_shows_the_version_and_its_taps_open_their_pages()
        {
            Start();
            // Children[3] is the More tab; VersionTracking formats the assembly version to two
            // parts, giving v1.0.
            Tabs.CurrentPage = Tabs.Children[3];
            Assert.Contains("HP Phones - v1.0", Phone.Show());

            // Every visible view with a gesture recognizer is tapped in Walk's depth-first order,
            // which fixes the order of the expected lines.
            var views = Phone.Walk(Tabs.CurrentPage).OfType<View>().Where(view => view.GestureRecognizers.Any());
            foreach (var view in views) view.GestureRecognizers.Single().SendTapped(view);
            Forms.RunUntilIdle();
            Assert.Equal([
                "Launcher: https://play.google.com/store/apps/details?id=example.directory.phones",
                "Launcher: https://directory.example/app-store.html",
                "Share: Share HP Phones https://play.google.com/store/apps/details?id=example.directory.phones",
                "Launcher: tel:+15550100200",
                "Browser: https://directory.example/about.html"], Out.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void Update_check_asks_when_the_store_lists_a_newer_version()
        {
            // A store version equal to the installed one must not prompt.
            Environment.SetEnvironmentVariable("LATEST_VERSION", "1.0");
            Start();
            Assert.Empty(Lines("Alert:"));

            Environment.SetEnvironmentVariable("LATEST_VERSION", "2.0");
            // Each start reads one answer. The two Yes answers open the Android and then the iOS
            // store link, and No opens nothing, which gives three prompts but two Launcher lines.
            Answer("Yes\n");
            Start();
            Answer("Yes\n");
            Start(platform: "iOS");
            Answer("No\n");
            Start();
            Assert.Equal(3, Lines("Alert: New Version | There is a new version (v2) of this app available.").Length);
            Assert.Equal([
                "Launcher: https://play.google.com/store/apps/details?id=com.example.directory",
                "Launcher: https://apps.apple.com/us/app/directory/id0000000000"], Lines("Launcher:"));
        }
    }
}
