// Stand-in for the CefSharp browser engine (NuGet does not serve it here): the browser, host,
// frame, settings and handler types that the launcher calls.
using System;
using System.Collections.Generic;

namespace CefSharp
{
    public enum CefState
    {
        Default,
        Enabled,
        Disabled,
    }

    public enum PaintElementType
    {
        View,
        Popup,
    }

    public class BrowserSettings
    {
        public CefState ApplicationCache    { get; set; }
        public CefState ImageLoading        { get; set; }
        public CefState LocalStorage        { get; set; }
        public int      WindowlessFrameRate { get; set; }
    }

    public class RequestContextSettings
    {
        public string CachePath              { get; set; }
        public bool   PersistUserPreferences { get; set; }
    }

    /// <summary>
    /// The stand-in keeps no cache, so the settings are not used.
    /// </summary>
    public class RequestContext
    {
        public RequestContext(RequestContextSettings settings)
        {
        }
    }

    /// <summary>
    /// Hears of the browser's load errors.
    /// </summary>
    public interface ILifeSpanHandler
    {
        void OnLoadError(IFrame frame, string failedUrl, string errorText);
    }

    public interface IBrowserHost
    {
        bool IsDisposed { get; }
        void NotifyMoveOrResizeStarted();
        void WasHidden(bool hidden);
        void Invalidate(PaintElementType type);
    }

    public interface IFrame
    {
        bool IsMain { get; }
        void ExecuteJavaScriptAsync(string code, string scriptUrl);
    }

    public interface IBrowser
    {
        bool    IsDisposed { get; }
        IFrame  MainFrame  { get; }
        IBrowserHost GetHost();
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public IBrowser Browser { get; }
        public IFrame   Frame   { get; }

        public FrameLoadEndEventArgs(IBrowser browser, IFrame frame)
        {
            Browser = browser;
            Frame   = frame;
        }
    }

    /// <summary>
    /// Objects that the page may call; the launcher registers them when the page asks for a name.
    /// </summary>
    public class JavascriptObjectRepository
    {
        private readonly Dictionary<string, object> m_Objects = new Dictionary<string, object>();

        // Raised when a page script asks for a name not bound yet; this stand-in runs no script.
#pragma warning disable CS0067
        public event EventHandler<Event.JavascriptBindingEventArgs> ResolveObject;
#pragma warning restore CS0067

        public void Register(string name, object objectToBind, bool isAsync)
        {
            m_Objects[name] = objectToBind;
        }
    }
}

namespace CefSharp.Event
{
    public class JavascriptBindingEventArgs : EventArgs
    {
        public string                     ObjectName       { get; }
        public JavascriptObjectRepository ObjectRepository { get; }

        public JavascriptBindingEventArgs(JavascriptObjectRepository objectRepository, string objectName)
        {
            ObjectRepository = objectRepository;
            ObjectName       = objectName;
        }
    }
}
