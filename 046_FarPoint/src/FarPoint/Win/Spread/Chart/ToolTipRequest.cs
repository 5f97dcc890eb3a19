using System;
using System.Drawing;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// A request to show the tip of a chart shape (handed on after a delay by the shape's tooltip
    /// invoker): where, which text, and the cell the pointer is over. An empty text asks to hide the tip.
    /// </summary>
    internal class ToolTipRequest : EventArgs
    {
        public ToolTipRequest(Point location, string text, int columnIndex, int rowIndex)
        {
            this.Location = location;
            this.Text = text;
            this.ColumnIndex = columnIndex;
            this.RowIndex = rowIndex;
        }

        public Point Location { get; }

        public string Text { get; }

        public int ColumnIndex { get; }

        public int RowIndex { get; }
    }
}
