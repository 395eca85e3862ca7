using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace MelbeVik.Tests
{
    /// <summary>
    /// Points the user's local application data, where settings and log live, at a new folder.
    /// </summary>
    static class TestData
    {
        public static readonly String Folder = Path.Combine(Path.GetTempPath(), "melbevik-tests-" + Guid.NewGuid().ToString("N"));

        [ModuleInitializer]
        internal static void Initialize()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder);
        }
    }
}
