/*
 * Starts CEF with an external message pump driven by a BrowserProcessHandler, and shuts it down
 * again. Initialized records whether startup succeeded, so Free only calls Shutdown after a
 * successful Initialize.
 */
using CefSharp;
using CefSharp.Wpf;
using Microsoft.Win32;
using Shared.Helpers;
using System.Security.Principal;
using System.Windows.Threading;

namespace MelbeVik.Cef
{
    public static class CefHelper
    {

        public static bool Initialized { get; private set; }

        public static bool Initialize()
        {
            CefSharpSettings.FocusedNodeChangedEnabled = true;
            CefSharpSettings.SubprocessExitIfParentProcessClosed = true;
            var settings = new CefSettings()
            {
                CachePath = FolderHelper.CefCacheFolder,
                MultiThreadedMessageLoop = false,
                ExternalMessagePump = true,
            };
            settings.SetOffScreenRenderingBestPerformanceArgs();
            CefSharp.Cef.EnableHighDPISupport();
            // Dispatcher.CurrentDispatcher belongs to the calling thread, so Initialize must run
            // on the thread whose dispatcher should pump CEF.
            Initialized = CefSharp.Cef.Initialize(settings,true,new BrowserProcessHandler(Dispatcher.CurrentDispatcher));
            return Initialized;
        }

        public static void Free()
        {
            if(Initialized) { CefSharp.Cef.Shutdown(); Initialized = false; }
        }

    }
}
