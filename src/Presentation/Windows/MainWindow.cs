/*
 * Draws a gamepad-style focus marker on whichever element inside a MainWindow holds keyboard
 * focus. Class handlers for gaining and losing focus both feed one handler, which removes the
 * current marker and adds a new adorner to the focused element's adorner layer. A single static
 * field tracks the marker, so at most one is shown across every MainWindow. No marker appears when
 * the element is not a FrameworkElement, has no adorner layer, or has no gamepad focus style.
 */
using Shared.Helpers;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using static Shared.Presentation.Input.GamepadNavigationStyle;

namespace MelbeVik.Presentation.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // The final true makes the handler run even when a child has already marked the focus
            // event handled.
            EventManager.RegisterClassHandler(typeof(MainWindow), UIElement.GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(OnKeyboardFocusChangedEvent), true);
            EventManager.RegisterClassHandler(typeof(MainWindow), UIElement.LostKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(OnKeyboardFocusChangedEvent), true);

            WindowHelpers.PrepareCustomWindowChrome(this);
        }

        private static void OnKeyboardFocusChangedEvent(object sender, KeyboardFocusChangedEventArgs e) 
        {
            if (e.OldFocus != null) 
            { 
                HideFocusVisual();
            }

            if (e.NewFocus is DependencyObject dependencyObject)
            { 
                ShowFocusVisual(dependencyObject); 
            }
        }

        /// <summary>
        /// The one live adorner shared by all windows; null when nothing is marked.
        /// </summary>
        private static FocusVisualAdorner m_FocusVisualAdornerCache = null;

        private static void ShowFocusVisual(DependencyObject element)
        { 
            // Clearing first means the got and lost events for the same change still leave only
            // one adorner.
            HideFocusVisual();

            if (!(element is FrameworkElement frameworkElement)) 
            {
                return;
            } 

            AdornerLayer  adornerLayer = AdornerLayer.GetAdornerLayer(frameworkElement); 

            if (adornerLayer == null) 
            { 
                return;
            } 

            Style style = GetGamepadFocusVisualStyle(frameworkElement); 

            if (style == null) 
            { 
                return;
            }

            m_FocusVisualAdornerCache = new FocusVisualAdorner(frameworkElement, style); 
            adornerLayer.Add(m_FocusVisualAdornerCache); 
        }

        private static void HideFocusVisual() 
        { 
            if (m_FocusVisualAdornerCache == null) 
            {
                return;
            }

            // Removes the adorner from the layer it was actually added to, found through its
            // visual parent.
            if (VisualTreeHelper.GetParent(m_FocusVisualAdornerCache) is AdornerLayer adornerLayer) 
            {
                adornerLayer.Remove(m_FocusVisualAdornerCache);
            }
            m_FocusVisualAdornerCache = null; 
        }
    }
}
