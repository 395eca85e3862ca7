/*
 * Launches the game executable named in preferences, allowing only one tracked launch at a time,
 * and reacts to its exit. RunGame merges startup and extra arguments, saves settings, checks the
 * path and adds fixed flags before calling StartProcess. StartProcess records game processes and
 * hooks Exited. A nonzero exit code starts the crash reporter, and when no tracked process
 * remains, IsGameRunning is cleared and the launcher closes.
 */
using MelbeVik.ViewModel;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Shared.Helpers;
using static System.Environment;

namespace MelbeVik.Helpers
{
    public static class GameHelper
    {

        /// <summary>
        /// Holds processes started with gameProcess true; while it is nonempty, RunGame returns
        /// early.
        /// </summary>
        private static readonly IList<Process> m_Processes = new List<Process>(2);

        public static bool IsGameRunning { get; private set; }

        public static void Shutdown()
        {
            try
            {
                foreach(var process in m_Processes)
                {
                    process.Dispose();
                }
            }
            catch(Exception e)
            {
                LogHelper.Write(eLogLevel.ERROR, "Failed game helper shutdown for reason: {0}",e.Message);
            }
            // Cleared even if a Dispose threw, so a later RunGame is not blocked.
            m_Processes.Clear();
        }

        public static void RunGame(string[] additionalArgs)
        {
            if(m_Processes.Count > 0) 
            {
                LogHelper.Write(eLogLevel.INFO, "Ignore RunGame because already running");
                return;
            }
            var backend = eGameRenderingBackend.Vulkan;
            // Vulkan is the default; the DX11 preference overrides it.
            if (Main.Instance.Preferences.UseDX11) { backend = eGameRenderingBackend.DX11; }
            RunGame(backend, additionalArgs);
        }

        public static void RunGame(eGameRenderingBackend backend, string[] additionalArgs = null)
        {
            // This is a reference comparison, so passing App.StartUpArgs itself leaves it as is.
            // Otherwise startup arguments come first, then the caller's: startup {"-a"} with
            // {"-b"} gives {"-a","-b"}. A null App.StartUpArgs yields an empty array.
            if(App.StartUpArgs != additionalArgs)
            {
                additionalArgs = App.StartUpArgs?.Concat(additionalArgs ?? Array.Empty<string>())?.ToArray() ?? Array.Empty<string>();
            }

            // Repeated here because this overload can be called directly, not only through
            // RunGame(string[]).
            if (m_Processes.Count > 0)
            {
                LogHelper.Write(eLogLevel.INFO, "Ignore RunGame because already running");
                return;
            }



            Main.Instance.SaveSettings();
            LogHelper.Write(eLogLevel.USER, "Run Game \"{0}\"", Main.Instance.Preferences.PathToBG3);
            var pathToGameExe = FileHelper.SafeGetFullPath(Main.Instance.Preferences.PathToBG3);
            if(pathToGameExe == null)
            {
                LogHelper.Write(eLogLevel.ERROR, "Failed to launch executable due to path errors \"{0}\"", Main.Instance.Preferences.PathToBG3);
                return;
            }

            try
            {
                if (!File.Exists(pathToGameExe))
                {
                    LogHelper.Write(eLogLevel.ERROR, "No executable at \"{0}\"", pathToGameExe);
                    return;
                }
            }
            catch (Exception e)
            {
                // A failure of the existence check is only logged, and the launch still goes
                // ahead.
                LogHelper.Write(eLogLevel.ERROR, "Failed to verify executable path \"{0}\" for reason: {1}",pathToGameExe,e.Message);
            }

            LogHelper.Write(eLogLevel.INFO, "Launch executable \"{0}\" with {1}", pathToGameExe, backend);
            var statsArg = Main.Instance.Preferences.SendStats ? "1" : "0";
            var args = new List<string>();
            args.AddRange(additionalArgs);
            args.Add("-externalcrashhandler");
            args.Add("-stats"); args.Add(statsArg);
            // True only when the process started and had not already exited.
            IsGameRunning = StartProcess(pathToGameExe,true, args) != null;
        }

        private static void GameOnExited(object sender, EventArgs e)
        {

            if(!(sender is Process process)) { return; }
            m_Processes.Remove(process);
            // Read before Dispose, which releases the process handle.
            var exitCode = process.ExitCode;
            process.Dispose();
            if(exitCode != 0)
            {
                // The crash reporter is not tracked; its Process object is disposed at once, which
                // leaves the reporter running.
                StartProcess(FileHelper.PathToCrashReporter)?.Dispose();
            }

            if(m_Processes.Count == 0)
            {
                IsGameRunning = false;
                Main.Instance.CloseLauncher();
            }
        }

        private static Process StartProcess(string exePath, bool gameProcess = false, IEnumerable<string> arguments = null)
        {
            try
            {
                var startInfo = new ProcessStartInfo(exePath);
                if(arguments != null) { foreach(var arg in arguments) { startInfo.ArgumentList.Add(arg); } }
                var process = Process.Start(startInfo);
                if(process == null)
                {
                    LogHelper.Write(eLogLevel.ERROR, "Failed to launch executable for unknown reason \"{0}\"", exePath);
                    return null;
                }
                // A process that exited immediately counts as a failed launch and yields null.
                if (process.HasExited)
                {
                    LogHelper.Write(eLogLevel.ERROR, "Launched executable but it already exited \"{0}\"", exePath);
                    process.Dispose();
                    return null;
                }
                LogHelper.Write(eLogLevel.USER, "Launched executable \"{0}\"", exePath);
                if (gameProcess) 
                {
                    m_Processes.Add(process);
                    // Exited is raised only when this is true; the handler is attached first so an
                    // early exit is not missed.
                    process.Exited += GameOnExited;
                    process.EnableRaisingEvents = true;
                }
                return process;
            }
            catch(Exception e)
            {
                LogHelper.Write(eLogLevel.ERROR, "Failed to launch executable \"{0}\" for reason: {1}", exePath, e.Message);
            }
            return null;
        }

    }
}
