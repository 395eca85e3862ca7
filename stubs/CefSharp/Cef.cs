// Stand-in for the CefSharp browser engine (NuGet does not serve it here). It renders nothing and
// runs no script: work posted to the browser's UI thread runs in DoMessageLoopWork, pumped by the
// IBrowserProcessHandler handed to Initialize.
using System;
using System.Collections.Concurrent;

namespace CefSharp
{
    public interface IBrowserProcessHandler
    {
        void OnContextInitialized();

        /// <summary>
        /// Asks for DoMessageLoopWork after delay milliseconds; 0 or less means at once.
        /// </summary>
        void OnScheduleMessagePumpWork(long delay);
    }

    public static class CefSharpSettings
    {
        public static bool FocusedNodeChangedEnabled           { get; set; }
        public static bool SubprocessExitIfParentProcessClosed { get; set; }
    }

    public static class Cef
    {
        private static readonly ConcurrentQueue<Action> s_Work = new ConcurrentQueue<Action>();
        private static IBrowserProcessHandler           s_ProcessHandler;

        public static bool Initialize(Wpf.CefSettings settings, bool performDependencyCheck, IBrowserProcessHandler browserProcessHandler)
        {
            s_ProcessHandler = browserProcessHandler;
            s_ProcessHandler.OnContextInitialized();
            return true;
        }

        /// <summary>
        /// Drops the pending work and disposes the process handler.
        /// </summary>
        public static void Shutdown()
        {
            s_Work.Clear();
            (s_ProcessHandler as IDisposable)?.Dispose();
            s_ProcessHandler = null;
        }

        /// <summary>
        /// Nothing is rendered, so there is no scaling to set up.
        /// </summary>
        public static void EnableHighDPISupport()
        {
        }

        /// <summary>
        /// Runs the work queued for the browser's UI thread.
        /// </summary>
        public static void DoMessageLoopWork()
        {
            while (s_Work.TryDequeue(out var work))
            {
                work();
            }
        }

        internal static void PostUiWork(Action work)
        {
            s_Work.Enqueue(work);
            s_ProcessHandler?.OnScheduleMessagePumpWork(0);
        }
    }
}
