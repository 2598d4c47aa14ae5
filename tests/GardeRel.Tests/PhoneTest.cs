/*
 * Sets up each test class with one DirectoryServer on a port the OS picks. A base class gives each
 * test an empty HOME, cleared NETWORK_ACCESS and LATEST_VERSION, captured console output and
 * scripted console input. Helpers reach a page's private fields by reflection to type searches,
 * press toolbar items and tap list rows. Tests run one at a time because they share the process's
 * environment variables, console and Application.Current.
 */
using System.Reflection;
using GardeRel;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GardeRel.Tests
{
    // The DirectoryServer on a free local port, for all the tests of a class.
    public sealed class Server : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS choose a free port; Address reads the port actually bound.
        /// </summary>
        readonly WebApplication app = DirectoryServer.Build(["--urls", "http://127.0.0.1:0"]);

        /// <summary>
        /// Waiting here ensures Urls holds the bound address before any test runs.
        /// </summary>
        public Server() => app.StartAsync().Wait();

        public string Address => app.Urls.First();

        public void Dispose() => app.StopAsync().Wait();
    }

    // Each test is a fresh phone (HOME), started as the Phone starts the app, its output read from Out.
    public abstract class PhoneTest : IClassFixture<Server>
    {
        protected readonly Server Server;
        protected readonly StringWriter Out = new StringWriter();

        protected PhoneTest(Server server)
        {
            Server = server;
            // On Unix the Personal and MyDocuments folders resolve to HOME, so each test begins
            // with no stored preferences or saved files.
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);
            Environment.SetEnvironmentVariable("NETWORK_ACCESS", null);
            Environment.SetEnvironmentVariable("LATEST_VERSION", null);
            Console.SetOut(Out);
            // With no queued answer, a dialog reads end of input instead of a line left over from
            // an earlier test.
            Answer("");
        }

        protected string DirectoryURL => Server.Address + "/Telephone/Service1.svc/toJson2?key=hp-phones-local&id=1";

        /// <summary>
        /// A null URL means the directory path with the server's own key.
        /// </summary>
        protected void Start(string platform = Device.Android, string directoryURL = null) => Phone.Start(platform, directoryURL ?? DirectoryURL);

        // What the user answers to the dialogs, a line each.
        protected static void Answer(string lines) => Console.SetIn(new StringReader(lines));

        protected static TabbedPage Tabs => (TabbedPage)Shown;

        protected static Page Shown => ((NavigationPage)Application.Current.MainPage).CurrentPage;

        /// <summary>
        /// Phone.Show indents only list rows, by two spaces.
        /// </summary>
        protected static string[] Rows => Phone.Show().Split('\n').Where(line => line.StartsWith("  ")).Select(line => line.Trim()).ToArray();

        /// <summary>
        /// GetField returns null for an unknown name, so a misspelled field fails with a
        /// NullReferenceException.
        /// </summary>
        protected static T Named<T>(object page, string name) =>
            (T)page.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);

        protected static void Search(Page page, string text) => Named<SearchBar>(page, "Srch_Contact").Text = text;

        protected static void Click(Page page, string name)
        {
            Named<ToolbarItem>(page, name).Activate();
            // Running until idle lets async handlers such as alerts and navigation finish before
            // the test asserts.
            Forms.RunUntilIdle();
        }

        protected static void Tap(Page page, Func<Telephone, bool> which)
        {
            var list = Named<ListView>(page, "DetailedList");
            // Raises ItemTapped for the first bound item that matches, as a user tap would.
            list.NotifyItemTapped(list.ItemsSource.Cast<Telephone>().First(which));
            Forms.RunUntilIdle();
        }
    }
}
