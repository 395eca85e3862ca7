using System;
using Shared.Helpers;

namespace MelbeVik.Cef
{
    public partial class BrowserProcessHandler
    {
        /// <summary>
        /// Runs Cef's pending work on the UI thread. After an error, the next SKIP_COUNT pumps are
        /// skipped; only the first error is logged.
        /// </summary>
        private void UIThreadDoMessageLoop()
        {
            if (m_Skip > 0)
            {
                m_Skip--;
                return;
            }

            try
            {
                CefSharp.Cef.DoMessageLoopWork();
            }
            catch (Exception ex)
            {
                m_Skip = SKIP_COUNT;

                if (!m_ErrorLogged)
                {
                    m_ErrorLogged = true;
                    LogHelper.Write(eLogLevel.ERROR, "Web component message loop failed: {0}", ex.Message);
                }
            }
        }
    }
}
