using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The pointer feedback of the control over the tables of its sheets: over the top edge of a
    /// table's header row the pointer selects the table column below it, so the column header
    /// cursor is shown there. The views ask it first on a mouse move (when no other interaction is
    /// pending) and keep their own drag-fill, drag-drop and reference hits off while it is active.
    /// </summary>
    internal sealed class TableInteraction
    {
        // The height, in pixels, of the band along the top of a header cell that selects the column.
        private const int SelectEdgeHeight = 3;

        private readonly RalraNo owner;

        internal TableInteraction(RalraNo owner)
        {
            this.owner = owner;
        }

        /// <summary>Whether the pointer is on the column select edge of a table header.</summary>
        internal bool IsActive { get; private set; }

        /// <summary>
        /// Tests the pointer against the header rows of the tables of the sheet shown in the pane;
        /// on a column select edge it shows the column header cursor and returns true (the move is
        /// handled), otherwise it returns false and leaves the cursor to the view.
        /// </summary>
        internal bool ProcessMouseMove(SpreadView view, int rowPane, int columnPane, GrapeCity.Spreadsheet.Worksheet worksheet, MouseEventArgs e)
        {
            IsActive = false;
            SheetView sheetView = view.GetSheetView();
            if (sheetView == null || worksheet == null)
                return false;
            int row;
            int column;
            Rectangle cell = view.GetCellRectangle3(rowPane, columnPane, e.X, e.Y, out row, out column);
            if (cell.IsEmpty || row < 0 || column < 0)
                return false;
            TableView table = sheetView.GetTable(row, column);
            if (table == null || table.HeaderRowIndex != row)
                return false;
            if (e.Y - cell.Top >= SelectEdgeHeight)
                return false;
            IsActive = true;
            owner.Cursor = view.GetCursor(CursorType.ColumnHeader) ?? Cursors.Default;
            return true;
        }
    }
}
