/*
 * Overlays the adorned element with a single unfocusable Control that takes its look from the
 * given style, sized to the element's rendered size. The style's template draws the focus visual
 * over the element while input goes to the element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace MelbeVik.Presentation.Windows
{
    /// <summary>
    /// Draws a control with the gamepad focus style over the focused element.
    /// </summary>
    public class FocusVisualAdorner : Adorner
    {
        private readonly Control m_Visual;

        public FocusVisualAdorner(FrameworkElement adornedElement, Style style) : base(adornedElement)
        {
            m_Visual = new Control() { Style = style, Focusable = false };
            // Clicks and hit tests pass through to the element underneath.
            IsHitTestVisible = false;
            AddVisualChild(m_Visual);
        }

        protected override Int32 VisualChildrenCount => 1;

        protected override Visual GetVisualChild(Int32 index)
        {
            return m_Visual;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // The constraint is ignored; both the child and the adorner take the element's
            // rendered size.
            m_Visual.Measure(AdornedElement.RenderSize);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            m_Visual.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
