using System.ComponentModel;
using System.Drawing;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Provides the data for opening the context menu of a chart: where it opens, and whether the
    /// opening is cancelled.
    /// </summary>
    public class ContextMenuStripEventArgs : CancelEventArgs
    {
        public ContextMenuStripEventArgs(Point location)
        {
            this.Location = location;
        }

        /// <summary>Gets the point the menu opens at, in the coordinates of the spread.</summary>
        public Point Location { get; private set; }
    }
}
