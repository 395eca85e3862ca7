/*
 * Hosts the launcher's embedded Chromium browser and ties it to the view model. The view hands the
 * browser to Main.Instance, reloads it on culture change and loads the launcher Url whenever it
 * changes. A load error without cache swaps in offline content, any finished load hides the
 * loader, and pages' JavaScript object requests are answered by the bound resolver.
 */
using CefSharp;
using CefSharp.Wpf;
using MelbeVik.Cef;
using MelbeVik.Interfaces;
using Shared.Helpers;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using VM = MelbeVik.ViewModel.Main;

namespace MelbeVik.Presentation.Views
{
    /// <summary>
    /// Interaction logic for LauncherView.xaml
    /// </summary>
    public partial class LauncherView : UserControl
    {

        public IJavascriptObjectResolver JavascriptObjectResolver
        {
            get => (IJavascriptObjectResolver)GetValue(JavascriptObjectResolverProperty);
            set => SetValue(JavascriptObjectResolverProperty, value); }

        public static readonly DependencyProperty JavascriptObjectResolverProperty = DependencyProperty.Register(
            nameof(JavascriptObjectResolver), 
            typeof(IJavascriptObjectResolver), 
            typeof(LauncherView),
            new FrameworkPropertyMetadata(OnJavascriptObjectResolverPropertyChanged)
        );

        /// <summary>
        /// Mirror of the dependency property, set by the change callback; while null, no objects
        /// are registered.
        /// </summary>
        private IJavascriptObjectResolver m_JavascriptObjectResolver;

        private static void OnJavascriptObjectResolverPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((LauncherView)sender).m_JavascriptObjectResolver = (IJavascriptObjectResolver)e.NewValue;
        }

        public LauncherView()
        {
            InitializeComponent();
            var lifespanHandler = new LifeSpanHandler();
            // Runs through the view's dispatcher to show offline content and hide both the browser
            // and the loader.
            lifespanHandler.OnLoadErrorWithoutCache += ()=>Dispatcher.Invoke(
                    delegate
                    {
                        PART_OfflineContent.Visibility = Visibility.Visible;
                        PART_Browser.Visibility = Visibility.Hidden;
                        PART_Loader.Visibility = Visibility.Hidden;
                    }
                );
            PART_Browser.LifeSpanHandler = lifespanHandler;
            // Skipped in the designer, so object resolution is only wired at run time.
            if (!DesignerProperties.GetIsInDesignMode(this)) { PART_Browser.JavascriptObjectRepository.ResolveObject += OnBrowserResolveJavascriptObject; }
            VM.Instance.Browser = PART_Browser;
            VM.Instance.Launcher.PropertyChanged += OnViewModelPropertyChanged;
            VM.Instance.OnCultureChanged += () => PART_Browser.Reload();
        }

        /// <summary>
        /// Gives the browser a request context on the same cache folder as the global CEF settings,
        /// with persisted preferences. It also matches the windowless frame rate to the message
        /// pump's target rate.
        /// </summary>
        private void OnBrowserInitialized(object sender, EventArgs e)
        {
            var browser = (ChromiumWebBrowser)sender;
            var requestContext = new RequestContext(
                new RequestContextSettings()
                {
                    CachePath = FolderHelper.CefCacheFolder,
                    PersistUserPreferences = true
                }
            );
            browser.RequestContext = requestContext;
            browser.BrowserSettings.ApplicationCache = CefState.Enabled;
            browser.BrowserSettings.ImageLoading = CefState.Enabled;
            browser.BrowserSettings.LocalStorage = CefState.Enabled;
            browser.BrowserSettings.WindowlessFrameRate = App.TARGET_FRAME_RATE;
        }

        private void OnBrowserFrameLoaded(object sender, FrameLoadEndEventArgs e)
        {
            if (e.Frame.IsMain)
            {
                // Scrollbars are hidden only for the main frame, but the loader is hidden after
                // any frame finishes.
                e.Browser.MainFrame.ExecuteJavaScriptAsync("document.body.style.overflow = 'hidden'", "about:blank");
            }
            Dispatcher.Invoke(() => PART_Loader.Visibility = Visibility.Hidden);
        }

        private void OnBrowserResolveJavascriptObject(object sender, CefSharp.Event.JavascriptBindingEventArgs e)
        {
            if(m_JavascriptObjectResolver == null) { return; }
            // Registered under the requested name only when the resolver knows it; true binds the
            // object asynchronously.
            if(m_JavascriptObjectResolver.TryResolve(e.ObjectName, out var @object))
            {
                e.ObjectRepository.Register(e.ObjectName, @object, true);
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Url is read from DataContext cast to Launcher, while the event itself is subscribed
            // on Main.Instance.Launcher.
            var vm = (ViewModel.Views.Launcher)DataContext;
            if(e.PropertyName == nameof(vm.Url))
            {
                PART_Browser.Load(vm.Url);
            }
        }
    }
}
