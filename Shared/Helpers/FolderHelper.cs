using System;
using System.IO;

namespace Shared.Helpers
{
    public static class FolderHelper
    {
        /// <summary>
        /// The launcher's folder under the user's local application data.
        /// </summary>
        internal static String LauncherFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MelbeVik");

        public static String CefCacheFolder => Path.Combine(LauncherFolder, "Cache");
    }
}
