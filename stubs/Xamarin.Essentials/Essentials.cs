// Stand-in for Xamarin.Essentials: the phone's services. Preferences are kept in a file in the phone's
// data folder; what would leave the app (a call, a browser, the share sheet) writes one line to standard output.
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Preferences.json");

        static Dictionary<string, string> Read() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        public static string Get(string key, string defaultValue) => Read().TryGetValue(key, out var value) ? value : defaultValue;

        public static void Set(string key, string value)
        {
            var all = Read();
            all[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
        }
    }

    public enum NetworkAccess { None, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess =>
            Environment.GetEnvironmentVariable("NETWORK_ACCESS") == "None" ? NetworkAccess.None : NetworkAccess.Internet;
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri) => Write("Launcher: " + uri);
        public static Task OpenAsync(Uri uri) => OpenAsync(uri.ToString());

        internal static Task Write(string line)
        {
            Console.WriteLine(line);
            return Task.CompletedTask;
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => Launcher.Write("Browser: " + uri);
    }

    public class ShareTextRequest
    {
        public string Uri { get; set; }
        public string Title { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request) => Launcher.Write("Share: " + request.Title + " " + request.Uri);
    }

    public static class VersionTracking
    {
        // The version that the app's project declares.
        public static string CurrentVersion => Xamarin.Forms.Application.Current.GetType().Assembly.GetName().Version.ToString(2);
    }
}
