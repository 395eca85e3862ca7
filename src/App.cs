/*
 * Starts the launcher process and cleans up at exit. OnStartup logs session details, pins the
 * working directory to the executable's folder and keeps the command-line arguments. If another
 * instance already holds the named mutex, it shuts down early and sets m_NoInit so OnExit skips
 * all cleanup. Otherwise it clears the web cache on first run, initializes the community layer
 * before the web component, and may launch the game straight away. OnExit saves settings and
 * releases the community, web component, game helper and mutex, in that order.
 */
using Shared.Helpers;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Interop;

namespace MelbeVik
{
    public partial class App : Application
    {
        /// <summary>
        /// Target frame rate in frames per second, exposed as a public constant for other code to
        /// read.
        /// </summary>
        public const int TARGET_FRAME_RATE = 60;

        public static String[] StartUpArgs
            { get; private set; }

        /// <summary>
        /// Set only when a second instance shuts down, so OnExit leaves settings, native components
        /// and the mutex alone.
        /// </summary>
        private static bool        m_NoInit;
        private static Mutex       m_SingleAppMutex;

        /// <summary>
        /// Asks for initial ownership of a named system-wide mutex; ownership is granted only to
        /// the process that creates it, so only the first running instance gets true.
        /// </summary>
        private static Boolean SingleAppInstance()
        {
            m_SingleAppMutex = new Mutex(true, "{605161e3-c22e-498d-86ef-66c9a3804504}", out bool createdNew);
            return createdNew;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            LogHelper.Write(eLogLevel.INFO, "---- New session ----");
            LogHelper.Write(eLogLevel.INFO, "Version {0}", typeof(App).Assembly.GetName().Version);
            LogHelper.Write(eLogLevel.INFO, "System locale is \"{0}\"", System.Globalization.CultureInfo.CurrentCulture);
            // Reading Main.Instance here constructs the view-model singleton, which loads
            // preferences and applies the saved culture before any later startup step.
            LogHelper.Write(eLogLevel.INFO, "App locale is \"{0}\"", ViewModel.Main.Instance.Preferences.SelectedCulture);

            // Points relative paths at the executable's folder rather than wherever the process
            // was launched from.
            Environment.CurrentDirectory = System.IO.Path.GetDirectoryName(typeof(App).Assembly.Location);
            LogHelper.Write(eLogLevel.INFO, "Working directory is \"{0}\"", Environment.CurrentDirectory);

            StartUpArgs = e.Args;

            if (!SingleAppInstance())
            {
                LogHelper.Write(eLogLevel.WARN, "Launcher is already running, shutting down");
                m_NoInit = true;
                Application.Current.Shutdown();
                return;
            }

            // Started only after the single-instance check, so a duplicate launch never issues
            // this request.
            Cef.SiteVersionHelper.BeginFetchVersion("https://cms.launcher.example/cache/launcher.version");

            // Deletes the browser cache before the web component is initialized below, so a first
            // run starts with an empty cache; a failed delete is logged and startup continues.
            if (!ViewModel.Main.Instance.Preferences.WasOnboarded)
            {
                LogHelper.Write(eLogLevel.WARN, "User not onboarded, clearing cache");

                try
                {
                    if (System.IO.Directory.Exists(FolderHelper.CefCacheFolder))
                    {
                        System.IO.Directory.Delete(FolderHelper.CefCacheFolder, true);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Write(eLogLevel.ERROR, "Unable to delete the cache folders. The launcher might not behave correctly. Reason: {0}", ex.Message);
                }
            }

            if(API.CommunityFactory.Community != null)
            {
                LogHelper.Write(eLogLevel.WARN, "Initializing community");

                // Community implementation must be initialized before graphics are initialized
                if(!API.CommunityFactory.Community.PreGraphicsInit())
                {
                    // Falls back to standalone mode so the rest of startup and shutdown proceed as
                    // if no community were present.
                    LogHelper.Write(eLogLevel.WARN, "Failed community, running as standalone");
                    API.CommunityFactory.RunWithoutCommunity();
                }
            }
            else
            {
                LogHelper.Write(eLogLevel.WARN, "Standalone version");
            }

            LogHelper.Write(eLogLevel.WARN, "Initializing web component");

            // A failure here is only logged; the window still opens.
            if(!Cef.CefHelper.Initialize())
            {
                LogHelper.Write(eLogLevel.ERROR, "Web component initialization failed");
            }

            base.OnStartup(e);

            // Runs the game directly when any argument is a plain number, e.g. args {"123456"}
            // launches while {"-debug"} does not.
            if (StartUpArgs.Length > 0 && IsJoinInvitation(StartUpArgs))
            {
                Helpers.GameHelper.RunGame(StartUpArgs);
            }
        }

        /// <summary>
        /// True when at least one argument parses as an unsigned 64-bit integer; an empty array
        /// gives false.
        /// </summary>
        private static Boolean IsJoinInvitation(String[] args)
        {
            return args.Any(arg => UInt64.TryParse(arg, out _));
        }


        /// <summary>
        /// When the mutex release fails, the exception is swallowed so the base exit handling and
        /// the final log line still run.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            LogHelper.Write(eLogLevel.WARN, "Exiting application");

            if (!m_NoInit)
            {
                ViewModel.Main.Instance.SaveSettings();

                LogHelper.Write(eLogLevel.WARN, "Releasing community");
                API.CommunityFactory.Community?.Free();

                LogHelper.Write(eLogLevel.WARN, "Releasing web component");
                Cef.CefHelper.Free();

                LogHelper.Write(eLogLevel.WARN, "Releasing internals");
                Helpers.GameHelper.Shutdown();

                try
                {
                    m_SingleAppMutex.ReleaseMutex();
                }

                catch
                {
                }
            }

            base.OnExit(e);

            LogHelper.Write(eLogLevel.WARN, "Exit done");
        }
    }
}
