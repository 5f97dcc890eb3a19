/*
 * Walks the cells of a clipboard range row by row and column by column. On the fast path it keeps
 * helper cursors over sparse sheet content (notes, tags, error texts, values, spans, sparklines)
 * and jumps straight to the nearest row or column that any of them reports; otherwise it steps by
 * one. MoveNextRow resets the column to the range's start column, so MoveNextColumn walks within
 * the row set by the last MoveNextRow. Both methods return -1 to mark the end.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.Collections.Generic;

/// @cond INTERNAL
internal class ClipboardCellCursor
{
    /// <summary>
    /// Active helper cursors. The list is built only on the fast path and stays null otherwise.
    /// </summary>
    private List<ICursorPosition> _helpers;
    internal bool UseFastPath;
    private int _currentRow;
    private int _currentColumn;
    private int _startRow;
    private int _startColumn;
    private int _rowCount;
    private int _columnCount;

    public ClipboardCellCursor(SheetView sheet, int startRow, int startColumn, int rowCount, int columnCount)
        : this(sheet, startRow, startColumn, rowCount, columnCount, ClipboardCopyOptions.All)
        { }

    public ClipboardCellCursor(SheetView sheet, int startRow, int startColumn, int rowCount, int columnCount, ClipboardCopyOptions options)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException("SheetView can not be null");
        }
        // The current position starts at the range's top-left cell, and the start values are kept
        // so each new row can rewind to the start column.
        this._currentRow = startRow;
        this._currentColumn = startColumn;
        this._startRow = startRow;
        this._startColumn = startColumn;
        this._rowCount = rowCount;
        this._columnCount = columnCount;
        this.Initialize(sheet, startRow, startColumn, rowCount, columnCount, options);
    }

    private void Initialize(SheetView sheet, int startRow, int startColumn, int rowCount, int columnCount, ClipboardCopyOptions options)
    {
        DefaultSheetDataModel model = sheet.DataModel as DefaultSheetDataModel;
        DefaultSheetSpanModel spanModel = sheet.SpanModel as DefaultSheetSpanModel;
        DefaultSheetStyleModel styleModel = sheet.StyleModel as DefaultSheetStyleModel;
        DefaultSparklineContainer sparklineContainer = sheet.SparklineContainer as DefaultSparklineContainer;
        // The fast path needs all default models, no old-style conditional formats and rows and
        // columns in model order (empty view index maps, as CellNote tests them); otherwise the
        // cursor just steps one row or column at a time.
        this.UseFastPath = model != null && spanModel != null && styleModel != null && !styleModel.HaveOldConditionalFormat() && sparklineContainer != null && sheet.RowIndexes.Count == 0 && sheet.ColumnIndexes.Count == 0;
        if (this.UseFastPath)
        {
            this._helpers = new List<ICursorPosition>();
            // A collection with no elements gives a null helper, which AddCursors skips and
            // RemoveCursor ignores.
            DefaultSheetDataModel.DefaultSheetDataModelEnumerator notes = (model.cellNotes.ElementCount == 0) ? null : model.EnumNotes;
            DefaultSheetDataModel.DefaultSheetDataModelEnumerator tags = (model.cellTags.ElementCount == 0) ? null : model.EnumTags;
            DefaultSheetDataModel.DefaultSheetDataModelEnumerator errorTexts = (model.cellErrorTexts.ElementCount == 0) ? null : model.EnumErrorText;
            DefaultSheetDataModel.DefaultSheetDataModelEnumerator values = model.EnumValues;
            DefaultSheetSpanModel.SpanCursor spans = spanModel.CreateCursor(startRow, startColumn, rowCount, columnCount);
            DefaultSparklineContainer.SparklineCellWalker sparklines = (sparklineContainer.IsEmpty) ? null : new DefaultSparklineContainer.SparklineCellWalker(sparklineContainer);
            this.AddCursors(new ICursorPosition[] { notes, tags, errorTexts, values, spans, sparklines });
            // Sparklines are kept only for All. Spans, tags, notes and error texts are kept only
            // for All or Formatting. The values helper stays for every option.
            if (options != ClipboardCopyOptions.All)
            {
                this.RemoveCursor(sparklines);
            }
            switch (options)
            {
                case ClipboardCopyOptions.All:
                case ClipboardCopyOptions.Formatting:
                    break;
                default:
                    this.RemoveCursor(spans);
                    this.RemoveCursor(tags);
                    this.RemoveCursor(notes);
                    this.RemoveCursor(errorTexts);
                    break;
            }
            // Every remaining helper starts at the range's top-left cell, so the first move
            // compares against that position.
            foreach (ICursorPosition cursor in this._helpers)
            {
                cursor.CurrentRow = startRow;
                cursor.CurrentColumn = startColumn;
            }
        }
    }

    private void AddCursors(ICursorPosition[] collections)
    {
        foreach (ICursorPosition cursor in collections)
        {
            if (cursor != null)
            {
                this._helpers.Add(cursor);
            }
        }
    }

    private void RemoveCursor(ICursorPosition cursor)
    {
        if (cursor != null)
        {
            this._helpers.Remove(cursor);
        }
    }

    /// <summary>
    /// Moves to the next row holding content. On the fast path this is the smallest candidate row
    /// over all helpers.
    /// </summary>
    internal int MoveNextRow()
    {
        bool atMinRow = false;
        int returnRow = int.MaxValue;
        if (this.UseFastPath)
        {
            foreach (ICursorPosition paste in this._helpers)
            {
                int rowToPaste = paste.CurrentRow;
                // Only a helper at or behind the current row advances. A helper already ahead
                // keeps its row as a candidate, and -1 marks an exhausted helper.
                if (this._currentRow >= paste.CurrentRow && paste.CurrentRow != -1)
                {
                    rowToPaste = paste.NextRow(paste.CurrentRow);
                }

                // For example, if the current row is 3, the values helper at 3 advances to 7 and
                // the notes helper is already at 5, the candidates 7 and 5 give row 5.
                if (rowToPaste != -1 && rowToPaste < returnRow)
                {
                    atMinRow = true;
                    returnRow = rowToPaste;
                }
            }
        }
        // The slow path only increments the row and does not compare it against the row count.
        if (!this.UseFastPath)
        {
            this._currentRow++;
        }
        else
        {
            if (atMinRow)
            {
                this._currentRow = returnRow;
                // Helpers rewind to the start column so that column scanning restarts in the new
                // row.
                foreach (ICursorPosition paste in this._helpers)
                {
                    paste.CurrentColumn = this._startColumn;
                }
            }
            else
            {
                // No helper has a further row, so -1 ends the walk.
                this._currentRow = -1;
            }
        }
        this._currentColumn = this._startColumn;
        return this._currentRow;
    }

    /// <summary>
    /// Uses the same minimum merge as MoveNextRow, but each helper looks for its next column within
    /// the current row.
    /// </summary>
    internal int MoveNextColumn()
    {
        int colToPaste = int.MaxValue;
        bool atMinCol = false;
        if (this.UseFastPath)
        {
            foreach (ICursorPosition paste in this._helpers)
            {
                int col = paste.CurrentColumn;
                // A helper is asked for a new column only when it is at or behind the current
                // column and not exhausted.
                if (this._currentColumn >= paste.CurrentColumn && paste.CurrentColumn != -1)
                {
                    col = paste.NextColumnInRow(this._currentRow, this._currentColumn);
                }
                if (col != -1 && col < colToPaste)
                {
                    atMinCol = true;
                    colToPaste = col;
                }
            }
        }
        if (!this.UseFastPath)
        {
            this._currentColumn++;
        }
        else
        {
            if (atMinCol)
            {
                this._currentColumn = colToPaste;
            }
            else
            {
                this._currentColumn = -1;
            }
        }
        // Any column past the range ends the row. With start column 2 and 3 columns, column 5
        // returns -1, and a fast-path -1 is returned as is.
        if (this._currentColumn >= this._startColumn + this._columnCount)
        {
            return -1;
        }
        return this._currentColumn;
    }
}
/// @endcond
