using System.IO;
using System.Windows.Forms;
using FarPoint.Win.Spread;

/// <summary>The cursors that the grid embeds (under FarPoint.Win.Spread.SpreadResources.*).</summary>
internal static partial class SpreadResources
{
    /// <summary>Reads an embedded cursor; null when the assembly holds no such resource.</summary>
    private static Cursor LoadCursor(string name)
    {
        using (Stream stream = typeof(SpreadResources).Assembly.GetManifestResourceStream(BaseName + name))
        {
            return stream == null ? null : new Cursor(stream);
        }
    }

    /// <summary>The cursors of the grid that no CursorType names.</summary>
    internal static class CursorLoader
    {
        private static Cursor dragCursor;
        private static Cursor rotateCursor;
        private static Cursor columnResizeZeroCursor;
        private static Cursor rowResizeZeroCursor;

        /// <summary>Over an item that can be dragged: the drag-and-drop cursor of the spread, else the grid's own.</summary>
        public static Cursor GetDragCursor(RalraNo spread)
        {
            Cursor cursor = spread != null ? spread.GetCursor(CursorType.DragDropArea) : null;
            return cursor ?? (dragCursor ?? (dragCursor = LoadCursor("DRAGMOVE.cur") ?? Cursors.Hand));
        }

        /// <summary>Over the rotate handle of a shape.</summary>
        public static Cursor GetRotateCursor()
        {
            return rotateCursor ?? (rotateCursor = LoadCursor("Cursors.Rotate.cur") ?? Cursors.Cross);
        }

        /// <summary>Over the resize handle of a hidden (zero-width) column.</summary>
        public static Cursor ColumnResizeZeroCursor
        {
            get { return columnResizeZeroCursor ?? (columnResizeZeroCursor = LoadCursor("Cursors.ColumnResizeZero.cur") ?? Cursors.VSplit); }
        }

        /// <summary>Over the resize handle of a hidden (zero-height) row.</summary>
        public static Cursor RowResizeZeroCursor
        {
            get { return rowResizeZeroCursor ?? (rowResizeZeroCursor = LoadCursor("Cursors.RowResizeZero.cur") ?? Cursors.HSplit); }
        }
    }

    /// <summary>The cursors shown while sheet tabs are dragged: moved or copied, one sheet or several.</summary>
    internal static class TabCursors
    {
        private static Cursor moveSheet, moveSheets, copySheet, copySheets;

        public static Cursor MoveSheetCursor
        {
            get { return moveSheet ?? (moveSheet = LoadCursor("Cursors.MoveSheet.cur") ?? Cursors.Default); }
        }

        public static Cursor MoveSheetsCursor
        {
            get { return moveSheets ?? (moveSheets = LoadCursor("Cursors.MoveSheets.cur") ?? Cursors.Default); }
        }

        public static Cursor CopySheetCursor
        {
            get { return copySheet ?? (copySheet = LoadCursor("Cursors.CopySheet.cur") ?? Cursors.Default); }
        }

        public static Cursor CopySheetsCursor
        {
            get { return copySheets ?? (copySheets = LoadCursor("Cursors.CopySheets.cur") ?? Cursors.Default); }
        }
    }
}
