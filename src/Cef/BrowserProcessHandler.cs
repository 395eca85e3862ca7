/*
 * Drives CEF's external message pump from a WPF dispatcher. A threading timer ticks at the target
 * frame interval, and CEF can also ask for immediate work; either way UIThreadDoMessageLoop is
 * posted to the dispatcher, so pump work runs on its thread. When the dispatcher starts shutting
 * down, the handler unhooks itself and stops the timer, and the null-conditional calls make later
 * ticks no-ops.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using CefSharp;

namespace MelbeVik.Cef
{
    public partial class BrowserProcessHandler : IBrowserProcessHandler, IDisposable
    {
        /// <summary>
        /// Timer period in milliseconds; a target of 60 frames per second would give 1000 / 60,
        /// about 16.7 ms.
        /// </summary>
        private const double FRAME_RATE_MS = 1000.0 / App.TARGET_FRAME_RATE;

        private Timer m_WorkTimer;
        private Dispatcher m_Dispatcher;

        private const int SKIP_COUNT = 30;
        private static int m_Skip;

        public BrowserProcessHandler(Dispatcher dispatcher)
        {
            var delay = TimeSpan.FromMilliseconds(FRAME_RATE_MS);
            m_WorkTimer = new Timer(DoMessageLoop, null, delay, delay);
            m_Dispatcher = dispatcher;
            m_Dispatcher.ShutdownStarted += DispatcherShutdownStarted;            
        }

        void IBrowserProcessHandler.OnContextInitialized()
        {
        }

        void IBrowserProcessHandler.OnScheduleMessagePumpWork(long delay)
        {
            // Only requests for immediate work (delay of zero or less) are posted here; positive
            // delays are left to the periodic timer.
            if (delay <= 0)
            {
                m_Dispatcher?.BeginInvoke(UIThreadDoMessageLoop, DispatcherPriority.Normal);
            }
        }

        private static bool m_ErrorLogged;

        private void DoMessageLoop(object sender)
        {
            m_Dispatcher?.BeginInvoke(UIThreadDoMessageLoop, DispatcherPriority.Normal);
        }

        public void Dispose()
        {
            if (m_Dispatcher != null)
            {
                m_Dispatcher.ShutdownStarted -= DispatcherShutdownStarted;
                m_Dispatcher = null;
            }
            m_WorkTimer?.Dispose();
            m_WorkTimer = null;
        }

        private void DispatcherShutdownStarted(object sender, EventArgs e)
        {
            Dispose();
        }

    }
}
