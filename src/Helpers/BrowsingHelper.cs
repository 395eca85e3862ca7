/*
 * Opens a fixed web page in the system's default browser and logs, instead of throwing, when that
 * fails.
 */
using Shared.Helpers;
using System;
using System.Diagnostics;

namespace MelbeVik.Helpers
{
    public static class BrowsingHelper
    {
        private const String SELNOTRA_URL = "https://selnotra.example/";

        /// <summary>
        /// Opens the publisher's page in the system's browser.
        /// </summary>
        public static void OpenSelnotraWebpage()
        {
            try
            {
                // UseShellExecute lets the shell pick the handler for a URL; the returned process,
                // which may be null, is only disposed.
                Process.Start(new ProcessStartInfo(SELNOTRA_URL) { UseShellExecute = true })?.Dispose();
            }
            catch (Exception ex)
            {
                LogHelper.Write(eLogLevel.ERROR, "Failed to open \"{0}\" for reason: {1}", SELNOTRA_URL, ex.Message);
            }
        }
    }
}
