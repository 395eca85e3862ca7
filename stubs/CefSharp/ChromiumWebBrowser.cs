// Stand-in for CefSharp's WPF browser control (NuGet does not serve it here). It renders nothing
// and runs no script: Load fetches the address over HTTP and reports, on the browser's UI thread,
// the main frame loaded to FrameLoadEnd or its failure to the LifeSpanHandler.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class CefSettings
    {
        public string CachePath                { get; set; }
        public bool   MultiThreadedMessageLoop { get; set; }
        public bool   ExternalMessagePump      { get; set; }

        /// <summary>
        /// Nothing is rendered, so there is nothing to tune.
        /// </summary>
        public void SetOffScreenRenderingBestPerformanceArgs()
        {
        }
    }

    public class ChromiumWebBrowser : Control
    {
        private static readonly HttpClient s_Http = new HttpClient();

        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            nameof(Address),
            typeof(string),
            typeof(ChromiumWebBrowser),
            new FrameworkPropertyMetadata((d, e) => ((ChromiumWebBrowser)d).Load((string)e.NewValue))
        );

        private Browser m_Browser;
        private string  m_Url;

        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        public bool EnableResizeHackForIssue2779 { get; set; }
        /// <summary>
        /// True once OnInitialized has run; in CefSharp it turns true only after the underlying
        /// browser has been created, later and asynchronously.
        /// </summary>
        public bool IsBrowserInitialized => m_Browser != null;
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public JavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();
        /// <summary>
        /// This stub only stores it, unlike CefSharp, where it chooses the browser's cache and
        /// storage.
        /// </summary>
        public RequestContext RequestContext { get; set; }
        public BrowserSettings BrowserSettings { get; } = new BrowserSettings();

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        protected override void OnInitialized(EventArgs e)
        {
            m_Browser = new Browser();
            base.OnInitialized(e);
        }

        public IBrowser GetBrowser()
        {
            return m_Browser;
        }

        public void CefUiThreadRunAsync(Action action)
        {
            Cef.PostUiWork(action);
        }

        public void Load(string url)
        {
            Load(url, false);
        }

        public void Reload(bool ignoreCache = false)
        {
            Load(m_Url, ignoreCache);
        }

        private void Load(string url, bool ignoreCache)
        {
            m_Url = url;

            if (String.IsNullOrEmpty(url))
            {
                return;
            }

            var browser = m_Browser ?? new Browser();
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue() { NoCache = ignoreCache };

            Task.Run(async () =>
            {
                try
                {
                    using (var response = await s_Http.SendAsync(request))
                    {
                        // An HTTP error status counts as a load error in this stub; CefSharp still
                        // loads such a page and raises FrameLoadEnd for it.
                        response.EnsureSuccessStatusCode();
                    }

                    Cef.PostUiWork(() => FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(browser, browser)));
                }
                catch (Exception ex)
                {
                    Cef.PostUiWork(() => LifeSpanHandler?.OnLoadError(browser, url, ex.Message));
                }
            });
        }

        /// <summary>
        /// The browser, its host and its main frame in one: nothing is drawn and no script runs.
        /// </summary>
        private class Browser : IBrowser, IBrowserHost, IFrame
        {
            public bool   IsDisposed => false;
            public bool   IsMain     => true;
            public IFrame MainFrame  => this;

            public IBrowserHost GetHost() => this;
            public void NotifyMoveOrResizeStarted() { }
            public void WasHidden(bool hidden) { }
            public void Invalidate(PaintElementType type) { }
            public void ExecuteJavaScriptAsync(string code, string scriptUrl) { }
        }
    }
}
