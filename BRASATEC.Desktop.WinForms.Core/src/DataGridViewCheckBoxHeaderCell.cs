/*
 * Draws a check box at the left of a grid column header and flips its own checked flag when a
 * click lands inside it, raising OnCheckBoxClicked with the new state and repainting. The box
 * position is worked out while painting and reused to hit-test clicks.
 */
namespace BRASATEC.Desktop.WinForms.Core
{
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;

    /// <summary>
    /// A column header with a check box before its text; clicking the box flips it and tells the
    /// new state, so the column's cells can all be checked or cleared.
    /// </summary>
    public class DataGridViewCheckBoxHeaderCell : DataGridViewColumnHeaderCell
    {
        /// <summary>
        /// Held in grid coordinates; it stays empty until the header has painted, so a click before
        /// then never hits it.
        /// </summary>
        private Rectangle _box;
        private bool _checked;

        public event DataGridViewCheckBoxHeaderCellClickedHandler OnCheckBoxClicked;

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates dataGridViewElementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            Size size = CheckBoxRenderer.GetGlyphSize(graphics, CheckBoxState.UncheckedNormal);
            // Vertically centred: a 22-pixel header with a 13-pixel glyph puts the top 4 pixels
            // down, the integer half of 9.
            _box = new Rectangle(cellBounds.X + 4, cellBounds.Y + (cellBounds.Height - size.Height) / 2, size.Width, size.Height);
            CheckBoxRenderer.DrawCheckBox(graphics, _box.Location, _checked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);
        }

        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            Rectangle cell = DataGridView.GetCellDisplayRectangle(ColumnIndex, -1, false);
            // Click coordinates are relative to the cell; adding the header's display rectangle
            // (row -1) puts them in the same grid coordinates as _box.
            var point = new Point(cell.X + e.X, cell.Y + e.Y);
            if (_box.Contains(point))
            {
                _checked = !_checked;
                OnCheckBoxClicked?.Invoke(_checked);
                DataGridView.InvalidateCell(this);
            }
            base.OnMouseClick(e);
        }
    }
}
