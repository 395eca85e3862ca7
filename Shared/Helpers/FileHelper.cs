using System;
using System.Diagnostics;
using System.IO;

namespace Shared.Helpers
{
    public static class FileHelper
    {
        /// <summary>
        /// Relative to the launcher's folder, the working directory.
        /// </summary>
        public static String PathToCrashReporter => Path.Combine("bin", "CrashReporter.exe");

        /// <summary>
        /// Null when the path is invalid.
        /// </summary>
        public static String SafeGetFullPath(String path)
        {
            try
            {
                return Path.GetFullPath(path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Null when there is no executable or it carries no file version.
        /// </summary>
        public static String GetExeVersionString(String path)
        {
            String fullPath = SafeGetFullPath(path);

            if (fullPath == null || !File.Exists(fullPath))
            {
                return null;
            }

            return FileVersionInfo.GetVersionInfo(fullPath).FileVersion;
        }
    }
}
