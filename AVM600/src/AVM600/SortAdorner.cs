/*
 * Draws a small filled triangle at the right edge of the element it adorns, pointing up for
 * ascending and down for descending. Direction can only be set by the constructor, so showing the
 * other direction needs a new adorner. The two shapes are parsed once and shared by every
 * instance.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AVM600
{
    /// <summary>
    /// The arrow drawn at the right of a sorted ListView column header.
    /// </summary>
    public class SortAdorner : Adorner
    {
        private static readonly Geometry m_Up = Geometry.Parse("M 0,5 L 10,5 L 5,0 Z");
        private static readonly Geometry m_Down = Geometry.Parse("M 0,0 L 10,0 L 5,5 Z");

        public SortAdorner(UIElement element, ListSortDirection dir)
            : base(element)
        {
            Direction = dir;
        }

        public ListSortDirection Direction { get; private set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            Size size = AdornedElement.RenderSize;
            // The triangle is 10 wide and 5 high, drawn 15 px in from the right edge and centred
            // vertically. For example, a 100×25 header puts its origin at (85, 10).
            drawingContext.PushTransform(new TranslateTransform(size.Width - 15, (size.Height - 5) / 2));
            drawingContext.DrawGeometry(Brushes.Black, null, Direction == ListSortDirection.Ascending ? m_Up : m_Down);
            // Pops the translation pushed above so that later drawing in this context is not
            // shifted.
            drawingContext.Pop();
        }
    }
}
