using System.Windows;
using System.Windows.Input;
using System.Windows.Shell;

namespace Shared.Helpers
{
    public static class WindowHelpers
    {
        /// <summary>
        /// Replaces the system chrome with the window's own: the top strip moves it, the border
        /// resizes it, and the system commands minimize and close it.
        /// </summary>
        public static void PrepareCustomWindowChrome(Window window)
        {
            WindowChrome.SetWindowChrome(window, new WindowChrome()
            {
                CaptionHeight         = 32,
                ResizeBorderThickness = new Thickness(6),
                GlassFrameThickness   = new Thickness(0),
                UseAeroCaptionButtons = false,
            });

            window.CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, (s, e) => SystemCommands.MinimizeWindow(window)));
            window.CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, (s, e) => SystemCommands.CloseWindow(window)));
        }
    }
}
