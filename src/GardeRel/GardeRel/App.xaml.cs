/*
 * Starts the phone directory app and holds static helpers it uses. The constructor prepares a
 * search index on the local Telephone table, sets the service URL and shows a tabbed page. GetData
 * downloads the directory as JSON, replaces the local rows through batched inserts and reports 200
 * for success or 300 for failure. DownloadPDF fetches a chart for viewing, and update offers a
 * store link when a newer version is published. AppBaseURL and AppName are set in the constructor,
 * so GetData needs an App instance created first.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Plugin.LatestVersion;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GardeRel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// Service endpoint that GetData requests; it is null until the constructor assigns it.
        /// </summary>
        public static string AppBaseURL;
        /// <summary>
        /// Title used for the alerts shown by DownloadPDF and GetData.
        /// </summary>
        public static string AppName;
        public static List<Telephone> List_Telephone;
        public App()
        {
            InitializeComponent();
            TelephoneDatabase db = new TelephoneDatabase();
            // Any exception from creating the index is ignored, so startup continues either way.
            try { db.Custom("CREATE INDEX 'Search_machnism' on Telephone(Department, name, Extra2)"); } catch { }
            AppName = "HP Phones";
            AppBaseURL = "https://directory.example/Telephone/Service1.svc/toJson2?key=YOUR_API_KEY&id=YOUR_APP_ID";
            MainPage = new NavigationPage(new TabbedViewPage());
        }
        protected override void OnStart() { }
        protected override void OnSleep(){ }
        protected override void OnResume() { }
        /// <summary>
        /// Only runs when online. On Android the file is downloaded, saved as Chart.pdf and
        /// WebViewPage is pushed. Other platforms push WebViewPageiOS without downloading. Offline,
        /// only an alert is shown.
        /// </summary>
        public static async Task DownloadPDF(string url = "https://directory.example/PhoneChart.pdf")
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    // Any failure in downloading, saving or navigating falls back to opening the
                    // URL outside the app.
                    try
                    {
                        HttpClient httpClient = new HttpClient();
                        var data = await httpClient.GetByteArrayAsync(url);
                        await WriteFileFromByteArray($"Chart.pdf", data);
                        await Application.Current.MainPage.Navigation.PushAsync(new WebViewPage());
                    }
                    catch { await Launcher.OpenAsync(url); }

                }
                else { await Application.Current.MainPage.Navigation.PushAsync(new WebViewPageiOS()); }
            }
            else { await Application.Current.MainPage.DisplayAlert(AppName, "It seems that you are  offline. Please check your internet connection.", "OK"); }
        }
        /// <summary>
        /// Writes to the personal documents folder, replacing any file with the same name. It runs
        /// synchronously and returns the full path.
        /// </summary>
        public static async Task<string> WriteFileFromByteArray(string fileName, byte[] bytes)
        {

            string targetFile = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), fileName);
            System.IO.File.WriteAllBytes(targetFile, bytes);
            return targetFile;
        }
        /// <summary>
        /// Prompts only when the store lists a higher version. Choosing Yes opens the store page
        /// for the current platform.
        /// </summary>
        public static async Task update()
        {
            try
            {
                var versionTracking = CrossLatestVersion.Current;
                // Both version strings must parse as a double, such as "2.1". A parse or lookup
                // failure is swallowed by the catch, so no prompt appears.
                double currentVersion = Double.Parse(versionTracking.InstalledVersionNumber);
                double LatestVersion = Double.Parse(await versionTracking.GetLatestVersionNumber());
                if (currentVersion < LatestVersion)
                {
                    if (await Application.Current.MainPage.DisplayAlert("New Version", $"There is a new version (v{ LatestVersion}) of this app available. Would you like to update now?", "Yes", "No"))
                    {
                        if (Device.RuntimePlatform == Device.Android) { await Xamarin.Essentials.Launcher.OpenAsync("https://play.google.com/store/apps/details?id=com.example.directory"); }
                        else { await Xamarin.Essentials.Launcher.OpenAsync("https://apps.apple.com/us/app/directory/id0000000000"); }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Returns 200 after a completed response and 300 after any failure, offline state or
        /// negative status. Every 300 path first shows an alert.
        /// </summary>
        public static async Task<int> GetData()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                TelephoneDatabase db = new TelephoneDatabase();
                try
                {
                    var httpClient = new HttpClient();
                    var response = await httpClient.GetAsync(AppBaseURL);
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        try
                        {
                            JObject businessObject = JObject.Parse(content);
                            if (businessObject.HasValues)
                            {
                                // The service reports success through status[0].status equal to
                                // "true". Otherwise the text in message[0].status is shown.
                                if (businessObject["status"][0]["status"].ToString() == "true")
                                {
                                    int count = 0;
                                    // The local table is cleared before any row is read, so only
                                    // rows inserted before an exception remain.
                                    db.Delete();
                                    // Holds the comma-separated tuples of the pending batch; null
                                    // means no rows are pending.
                                    string s = null;
                                    foreach (var property in businessObject)
                                    {
                                        if (property.Key == "telephone")
                                        {
                                            foreach (var item in property.Value)
                                            {
                                                count++;
                                                Telephone telephone = new Telephone();
                                                // Apostrophes become ’ so that each value can sit
                                                // inside the single-quoted literals of the tuple.
                                                telephone.Department = item["Department"].ToString().Replace("'", "’");
                                                telephone.Mobile = item["Mobile"].ToString().Replace("'", "’");
                                                telephone.Name = item["Name"].ToString().Replace("'", "’");
                                                telephone.PhoneOffice = item["PhoneOffice"].ToString().Replace("'", "’");
                                                telephone.PhoneResi = item["PhoneResi"].ToString().Replace("'", "’");
                                                telephone.SubDepartment = item["SubDepartment"].ToString().Replace("'", "’");
                                                telephone.Extra1 = item["Extra1"].ToString().Replace("'", "’");
                                                telephone.Extra2 = item["Extra2"].ToString().Replace("'", "’");
                                                telephone.Extra3 = item["Extra3"].ToString().Replace("'", "’");
                                                if (String.IsNullOrEmpty(s)) { s = $@"( '{telephone.Department}','{telephone.Mobile}','{telephone.Name}','{telephone.PhoneOffice}','{telephone.PhoneResi}','{telephone.SubDepartment}','{telephone.Extra1}','{telephone.Extra2}','{telephone.Extra3}' )"; }
                                                else { s += $@", ( '{telephone.Department}','{telephone.Mobile}','{telephone.Name}','{telephone.PhoneOffice}','{telephone.PhoneResi}','{telephone.SubDepartment}','{telephone.Extra1}','{telephone.Extra2}','{telephone.Extra3}' )"; }
                                                // Flushes every 500 rows and stamps LastUpdate each
                                                // time. For example, 1234 items are inserted as
                                                // batches of 500 and 500 here, and the remaining 234
                                                // are inserted after the loop.
                                                if (count % 500 == 0) {db.InsertQuery(s);
                                                Preferences.Set("LastUpdate", "Last Updated On " + DateTime.Now.ToString("dd-MMMM-yyyy hh:mm:ss tt"));
                                                    s = null;
                                                }
                                                
                                            }
                                        }
                                    }
                                    // Inserts the leftover partial batch. With zero items, or an
                                    // exact multiple of 500, nothing is pending and 200 is
                                    // returned below instead.
                                    if (!String.IsNullOrEmpty(s))
                                    {
                                        db.InsertQuery(s);
                                        Preferences.Set("LastUpdate", "Last Updated On " + DateTime.Now.ToString("dd-MMMM-yyyy hh:mm:ss tt"));
                                        return 200;
                                    }
                                }
                                else { await Application.Current.MainPage.DisplayAlert(AppName, businessObject["message"][0]["status"].ToString(), "OK"); return 300; }
                            }
                        }
                        catch (Exception ex) { await Application.Current.MainPage.DisplayAlert(AppName, ex.Message, "OK"); return 300; }
                        // Also reached when the parsed object has no values, leaving the table
                        // untouched.
                        return 200;
                    }
                    // Reached only for a non-success HTTP status; the status code is prefixed to
                    // the message.
                    await Application.Current.MainPage.DisplayAlert(AppName, response.StatusCode.ToString()+" Something went wrong while connecting the data server\nPlease try again later!", "OK");
                    return 300;
                }
                catch (Exception ex) { await Application.Current.MainPage.DisplayAlert(AppName, ex.Message+"\nSomething went wrong\nPlease try again later!", "OK"); return 300; }
            }
            else { await Application.Current.MainPage.DisplayAlert(AppName, "It seems that you are offline. Please check your internet connection", "OK"); return 300; }
        }
    }
}
