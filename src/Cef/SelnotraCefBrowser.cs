using System.Windows;
using CefSharp;
using CefSharp.Wpf;

namespace MelbeVik.Cef
{
    /// <summary>
    /// Browser that forces a relayout after each resize.
    /// </summary>
    public class SelnotraCefBrowser : ChromiumWebBrowser
    {

        public SelnotraCefBrowser() : base()
        {
            // The built-in resize hack is turned off; OnRenderSizeChanged does its own hide and
            // show instead.
            EnableResizeHackForIssue2779 = false;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            // Before initialization there is no host to notify.
            if (!IsBrowserInitialized)
            {
                return;
            }

            //It's possible for the UI to lock up when the Browser is resized on left click and drag
            //In this instance we need to use someone else's hack and hide/show the host frame so it's forced
            //to layout the page correctly. https://github.com/cefsharp/CefSharp/issues/2985
            CefUiThreadRunAsync(() =>
            {
                // Runs later on Cef's UI thread, so the browser or host may be disposed by then;
                // both are checked.
                var browser = GetBrowser();

                if (browser == null || browser.IsDisposed)
                {
                    return;
                }

                var browserHost = browser.GetHost();

                if (browserHost == null || browserHost.IsDisposed)
                {
                    return;
                }

                try
                {
                    // Telling the host a resize started, then hiding and showing it, makes it lay
                    // out the page again.
                    browserHost.NotifyMoveOrResizeStarted();
                    browserHost.WasHidden(true);
                    browserHost.WasHidden(false);
                    //Browser really should handle this itself...
                    browserHost.Invalidate(PaintElementType.View);
                }
                catch 
                {
                    //Ignore as it's likely to have been disposed
                }
            });
        }
    }
}
