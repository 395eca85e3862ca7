using CefSharp;
using Shared.Helpers;
using System;

namespace MelbeVik.Cef
{
    /// <summary>
    /// Tells the view when the page's main frame fails to load, so it shows its offline content.
    /// </summary>
    public class LifeSpanHandler : ILifeSpanHandler
    {
        public event Action OnLoadErrorWithoutCache;

        void ILifeSpanHandler.OnLoadError(IFrame frame, String failedUrl, String errorText)
        {
            if (!frame.IsMain)
            {
                return;
            }

            LogHelper.Write(eLogLevel.WARN, "Failed to load \"{0}\": {1}", failedUrl, errorText);
            OnLoadErrorWithoutCache?.Invoke();
        }
    }
}
