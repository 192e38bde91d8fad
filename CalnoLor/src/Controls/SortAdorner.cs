using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.ComponentModel;

namespace CalnoLor.Controls
{
    /// <summary>
    /// Provides an up/down sorting indication for a GridViewColumnHeader
    /// </summary>
    public class SortAdorner : Adorner
    {
        /// <summary>
        /// Both triangles are 10 wide and 5 high, pointing up for ascending and down for
        /// descending.
        /// </summary>
        private static readonly Geometry _ascGeometry = Geometry.Parse("M 0,5 L 10,5 L 5,0 Z");
        private static readonly Geometry _dscGeometry = Geometry.Parse("M 0,0 L 10,0 L 5,5 Z");
        private ListSortDirection _direction;

        /// <summary>
        /// Initializes a new instance of the SortAdorner class
        /// </summary>
        public SortAdorner(UIElement element, ListSortDirection direction) : base(element)
        {
            this._direction = direction;
        }

        /// <summary>
        /// Render the sort direction arrow
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Headers narrower than 20 get no arrow, so it can't overlap the header text.
            Size size = this.AdornedElement.RenderSize;

            // Don't draw if the column is very narrow
            if (size.Width < 20)
            {
                return;
            }

            // The 10-wide arrow sits 15 from the right edge, leaving a 5 px margin. It is centred
            // vertically: (Height - 5) / 2.
            drawingContext.PushTransform(new TranslateTransform(this.AdornedElement.RenderSize.Width - 15, (this.AdornedElement.RenderSize.Height - 5) / 2));
            drawingContext.DrawGeometry(Brushes.DarkGray, null, this._direction == ListSortDirection.Ascending ? _ascGeometry : _dscGeometry);
            drawingContext.Pop();
        }
    }
}
