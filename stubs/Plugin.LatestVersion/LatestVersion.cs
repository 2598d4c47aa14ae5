// Stand-in for Plugin.LatestVersion: the store lists the version in LATEST_VERSION, else the installed one.
using Xamarin.Essentials;

namespace Plugin.LatestVersion
{
    public static class CrossLatestVersion
    {
        public static LatestVersion Current { get; } = new LatestVersion();
    }

    public class LatestVersion
    {
        public string InstalledVersionNumber => VersionTracking.CurrentVersion;

        /// <summary>
        /// Reads LATEST_VERSION instead of querying the store as Plugin.LatestVersion does; unset
        /// gives the installed version.
        /// </summary>
        public Task<string> GetLatestVersionNumber() =>
            Task.FromResult(Environment.GetEnvironmentVariable("LATEST_VERSION") ?? InstalledVersionNumber);
    }
}
