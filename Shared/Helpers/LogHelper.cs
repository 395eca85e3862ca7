using System;
using System.IO;

namespace Shared.Helpers
{
    /// <summary>
    /// Appends timestamped lines to the launcher's log file; safe to call from any thread.
    /// </summary>
    public static class LogHelper
    {
        private static readonly Object   s_Lock       = new Object();
        private static readonly String[] s_LevelNames = { "INFO", "USER", "WARN", "ERROR" };

        private static String LogFilePath => Path.Combine(FolderHelper.LauncherFolder, "launcher.log");

        /// <summary>
        /// The text is formatted only when args are given, so text holding braces can be passed
        /// as it is.
        /// </summary>
        public static void Write(eLogLevel level, String format, params Object[] args)
        {
            String text = args != null && args.Length > 0 ? String.Format(format, args) : format;
            String line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{s_LevelNames[(int)level]}] {text}{Environment.NewLine}";

            lock (s_Lock)
            {
                try
                {
                    Directory.CreateDirectory(FolderHelper.LauncherFolder);
                    File.AppendAllText(LogFilePath, line);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine("Unable to write the log: {0}", ex.Message);
                }
            }
        }
    }
}
