using Shared.Helpers;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using VM = MelbeVik.ViewModel.Main;

namespace MelbeVik.Cef
{
    public static class SiteVersionHelper
    {
        /// <summary>
        /// Downloads the site's version text in the background. A new version is stored as the
        /// cache buster and the page reloads past the browser's cache; a failure only logs.
        /// </summary>
        public static void BeginFetchVersion(String url)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (var client = new HttpClient())
                    {
                        String version = (await client.GetStringAsync(url)).Trim();

                        Application.Current?.Dispatcher.BeginInvoke(new Action(() => ApplyVersion(version)));
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Write(eLogLevel.WARN, "Failed to fetch the site version from \"{0}\": {1}", url, ex.Message);
                }
            });
        }

        private static void ApplyVersion(String version)
        {
            if (version == VM.Instance.Preferences.CacheBuster)
            {
                return;
            }

            LogHelper.Write(eLogLevel.INFO, "New site version \"{0}\", reloading past the cache", version);
            VM.Instance.Preferences.CacheBuster = version;
            VM.Instance.Browser?.Reload(true);
        }
    }
}
