/*
 * Stores the Style as an attached property, read and written through the static Get and Set pair
 * that XAML uses for attached properties.
 */
using System.Windows;

namespace Shared.Presentation.Input
{
    /// <summary>
    /// The style drawn over an element while it holds the keyboard (gamepad) focus.
    /// </summary>
    public static class GamepadNavigationStyle
    {
        /// <summary>
        /// Registered without metadata, so the default is null and a change runs no callback here.
        /// </summary>
        public static readonly DependencyProperty GamepadFocusVisualStyleProperty = DependencyProperty.RegisterAttached(
            "GamepadFocusVisualStyle",
            typeof(Style),
            typeof(GamepadNavigationStyle)
        );

        public static Style GetGamepadFocusVisualStyle(DependencyObject element)
        {
            // The cast holds because the property is typed Style; an element that never set it
            // returns null.
            return (Style)element.GetValue(GamepadFocusVisualStyleProperty);
        }

        public static void SetGamepadFocusVisualStyle(DependencyObject element, Style value)
        {
            element.SetValue(GamepadFocusVisualStyleProperty, value);
        }
    }
}
