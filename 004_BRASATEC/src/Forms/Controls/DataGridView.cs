/*
 * Draws 1-based row numbers, right-aligned, in each row header after the base paint. Drawing is
 * skipped when ShowRowNumbers is off or row headers are hidden.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A data grid that can number its rows in the row headers.
    /// </summary>
    public class DataGridView : System.Windows.Forms.DataGridView
    {
        private bool bShowRowNumbers = true;

        public bool ShowRowNumbers
        {
            get { return bShowRowNumbers; }
            set { bShowRowNumbers = value; Invalidate(); }
        }

        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);
            if (!bShowRowNumbers || !RowHeadersVisible) return;

            // The rectangle spans RowHeadersWidth from the row's left edge, so row index 0 shows 1
            // at the header's right side.
            Rectangle header = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, RowHeadersWidth, e.RowBounds.Height);
            TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(CultureInfo.CurrentCulture), Font, header,
                SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }
    }
}
