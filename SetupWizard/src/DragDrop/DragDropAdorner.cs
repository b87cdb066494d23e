using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace SetupWizard.DragDrop
{
    /// <summary>
    /// Draws a picture of the given element under the mouse while a drag runs. The layer's
    /// Update() redraws it, so the picture follows the pointer.
    /// </summary>
    public class DragDropAdorner : Adorner
    {
        private UIElement m_DraggedElement;

        public DragDropAdorner(UIElement element) : base(element)
        {
            m_DraggedElement = element;
            this.IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Mouse.GetPosition is not updated during DoDragDrop, so the cursor is read from Win32.
            POINT pt;
            GetCursorPos(out pt);
            Point pos = this.PointFromScreen(new Point(pt.X, pt.Y));
            Size size = m_DraggedElement.RenderSize;
            drawingContext.PushOpacity(0.7);
            drawingContext.DrawRectangle(new VisualBrush(m_DraggedElement), null, new Rect(pos, size));
            drawingContext.Pop();
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT pt);
    }
}
