/*
 * Singleton view model for the main window. It owns the Launcher and Preferences views and
 * switches ActiveView between them through commands. Settings edits are applied to a working copy
 * and kept by SaveAndCloseCommand, or dropped by CloseSettingsCommand and at exit while the
 * settings page is still open. The focus and close helpers can be called from any thread; off the
 * UI thread, each re-posts itself to the dispatcher and returns at once, without waiting.
 */
using MelbeVik.Cef;
using MelbeVik.API;
using MelbeVik.ViewModel.Cef;
using MelbeVik.ViewModel.Views;
using Shared.Commands;
using Shared.Helpers;
using Shared.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;

namespace MelbeVik.ViewModel
{
    public class Main : ViewModelBase
    {
        public delegate void CultureChangedHandler();
        public event CultureChangedHandler OnCultureChanged;

        /// <summary>
        /// Built the first time Instance is read, which App.OnStartup triggers early while logging
        /// the culture.
        /// </summary>
        public static  Main Instance 
            { get; } = new Main();

        public      SelnotraCefBrowser Browser
            { get; set; }

        public      Launcher         Launcher
            { get; }

        public      Preferences      Preferences
            { get; }

        /// <summary>
        /// All four version parts, e.g. 1.2.3.4.
        /// </summary>
        public      static String    ExeVersion
        {
            get
            {
                Version exeVersion = typeof(Main).Assembly.GetName().Version;

                return $"{exeVersion.Major}.{exeVersion.Minor}.{exeVersion.Build}.{exeVersion.Revision}";
            }
        }

        private ViewModelBase   m_ActiveView;
        public ViewModelBase    ActiveView
        {
            get { return m_ActiveView; }
            set { SetValue(ref m_ActiveView, value); }
        }

        public System.Windows.Input.ICommand NavigateCommand
        { get; }

        public System.Windows.Input.ICommand SaveAndCloseCommand
        { get; }

        public System.Windows.Input.ICommand CloseSettingsCommand
        { get; }

        public System.Windows.Input.ICommand RunGameCommand
        { get; }

        public System.Windows.Input.ICommand ChangeUrlCommand
        { get; }

        /// <summary>
        /// Does nothing until a browser has been assigned.
        /// </summary>
        public void GiveWpfFocus()
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(GiveWpfFocus));
                return;
            }

            if (Browser == null)
            {
                return;
            }

            Browser.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// Restores a minimized window first, because activating alone does not restore it.
        /// </summary>
        public void BringLauncherIntoFocus()
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(BringLauncherIntoFocus));
                return;
            }

            var mainWindow = Application.Current.MainWindow;

            if (mainWindow == null)
            {
                return;
            }

            if (mainWindow.WindowState == WindowState.Minimized)
            {
                mainWindow.WindowState = WindowState.Normal;
            }

            mainWindow.Activate();
        }

        /// <summary>
        /// Shutdown leads to App.OnExit, which saves settings and frees native components.
        /// </summary>
        public void CloseLauncher()
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(CloseLauncher));
                return;
            }

            Application.Current.Shutdown();
        }

        private Main()
        {
            Launcher    = new Launcher();
            Preferences = new Preferences();

            // The launcher page is shown first.
            ActiveView          = Launcher;

            NavigateCommand     = new DelegateCommand(Navigate);
            // Persists the working copy, then raises OnCultureChanged whether or not the culture
            // changed, then switches view.
            SaveAndCloseCommand = new DelegateCommand(target =>
            {
                Preferences.Save();
                OnCultureChanged?.Invoke();
                Navigate(target);
            });

            // Converts the stored settings backend into the game helper's enum; an unexpected
            // value is logged and Vulkan is used.
            RunGameCommand = new DelegateCommand(target =>
            {
                MelbeVik.Helpers.eGameRenderingBackend backend = MelbeVik.Helpers.eGameRenderingBackend.Vulkan;

                switch (Preferences.CurrentBackend)
                {
                    case Shared.DataModel.Settings.eRenderingBackend.Vulkan: backend = MelbeVik.Helpers.eGameRenderingBackend.Vulkan; break;
                    case Shared.DataModel.Settings.eRenderingBackend.DX11:   backend = MelbeVik.Helpers.eGameRenderingBackend.DX11; break;

                    default: LogHelper.Write(eLogLevel.ERROR, "Unknown rendering api \"{0}\", using Vulkan", Preferences.CurrentBackend); break;
                }

                MelbeVik.Helpers.GameHelper.RunGame(backend);
            });

            // Unsaved edits must be dropped before navigating, because DiscardUnsavedChanges only
            // reloads while the settings page is still active.
            CloseSettingsCommand = new DelegateCommand(target =>
            {
                DiscardUnsavedChanges();
                Navigate(target);
            });

            // The parameter is cast to String, so a non-string value throws.
            ChangeUrlCommand = new DelegateCommand(value =>
            {
                Launcher.Url = (String)value;
            });
        }

        /// <summary>
        /// Expects a Type: typeof(Launcher) or typeof(Preferences) selects that view; any other
        /// value leaves ActiveView unchanged.
        /// </summary>
        private void Navigate(Object target)
        {
            if (Equals(target, typeof(Launcher)))
            {
                ActiveView = Launcher;
                return;
            }

            if (Equals(target, typeof(Preferences)))
            {
                ActiveView = Preferences;
                return;
            }
        }

        /// <summary>
        /// Called from App.OnExit. Discarding first means edits still open on the settings page at
        /// exit are lost, not written.
        /// </summary>
        public void SaveSettings()
        {
            DiscardUnsavedChanges();
            Preferences.Save();
        }

        /// <summary>
        /// Restores the working copy from the saved one, but only while the settings page is the
        /// active view.
        /// </summary>
        private void DiscardUnsavedChanges()
        {
            if (ActiveView == Preferences)
            {
                Preferences.Reload();
            }
        }
    }
}
