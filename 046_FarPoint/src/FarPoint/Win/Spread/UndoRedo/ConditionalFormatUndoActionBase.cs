/*
 * Records, removes and puts back the conditional formats of a sheet view's style model for a set
 * of ranges, as a base for undo actions. Each range is classified by its -1 row or column markers
 * as the whole sheet, whole columns, whole rows or a cell block. SaveConditionalFormat copies the
 * current formats into one list per kind, ClearConditionalFormat removes them and repaints the
 * area, and RestoreConditionalFormat writes the saved lists back. Saving must come before
 * clearing, since clearing drops exactly what was saved, and restoring only writes what a save
 * stored.
 */
using System;
using System.Collections.Generic;
using DM = FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Undo and PerformUndoAction report false here, so an undo that does real work has to come
    /// from a subclass override that uses the protected helpers.
    /// </summary>
    public abstract class ConditionalFormatUndoActionBase : UndoAction
    {
        protected SheetView sheetView;
        /// <summary>
        /// Row or Column of -1 means all rows or all columns; both -1 is the whole sheet.
        /// </summary>
        protected DM.CellRange[] cellRanges;

        /// <summary>
        /// One list per range kind, null until that kind is first saved; RestoreFormats skips a
        /// null list.
        /// </summary>
        private List<ConditionalFormatInfo> columnFormats;
        private List<ConditionalFormatInfo> rowFormats;
        private List<ConditionalFormatInfo> cellFormats;
        private List<ConditionalFormatInfo> sheetFormats;

        public ConditionalFormatUndoActionBase() : base(true)
        {
        }

        public ConditionalFormatUndoActionBase(SheetView sheetView, DM.CellRange[] cellRanges) : base(true)
        {
            this.sheetView = sheetView;
            this.cellRanges = cellRanges;
        }

        /// <summary>
        /// Cast on every use, so a style model that does not implement IConditionalFormatSupport
        /// makes each helper throw InvalidCastException.
        /// </summary>
        private IConditionalFormatSupport FormatSupport => (IConditionalFormatSupport)sheetView.StyleModel;

        protected override bool SaveUndoState() => true;

        public override bool PerformUndoAction(object sender) => false;

        public override bool Undo(object sender) => false;

        /// <summary>
        /// A value that parses as a float in the current culture stays as it is, e.g. 12.5;
        /// anything else is wrapped in double quotes, so abc becomes "abc".
        /// </summary>
        protected string GetCorrectConditionString(string value)
        {
            var result = value;
            if (!float.TryParse(result, out _))
            {
                result = "\"" + value + "\"";
            }
            return result;
        }

        /// <summary>
        /// Whole sheet (both -1) gives counts 0 and 0; Row -1, Column 3, ColumnCount 2 gives
        /// Column, column 3, rowCount -1, columnCount 2; whole rows mirror that; cell blocks keep
        /// all four values. Any other negative pattern stays Sheet with both counts -1, which gives
        /// the callers' loops zero passes.
        /// </summary>
        private static void ClassifyRange(DM.CellRange range, out CellRangeType type, out int row, out int column, out int rowCount, out int columnCount)
        {
            type = CellRangeType.Sheet;
            row = 0;
            column = 0;
            rowCount = -1;
            columnCount = -1;

            if (range.Row == -1 && range.Column == -1)
            {
                rowCount = 0;
                columnCount = 0;
            }
            else if (range.Row == -1 && range.Column != -1)
            {
                type = CellRangeType.Column;
                column = range.Column;
                columnCount = range.ColumnCount;
            }
            else if (range.Row != -1 && range.Column == -1)
            {
                type = CellRangeType.Row;
                row = range.Row;
                rowCount = range.RowCount;
            }
            else if (range.Row >= 0 && range.Column >= 0)
            {
                type = CellRangeType.Cell;
                row = range.Row;
                column = range.Column;
                rowCount = range.RowCount;
                columnCount = range.ColumnCount;
            }
        }

        protected void SaveConditionalFormat()
        {
            foreach (DM.CellRange range in cellRanges)
            {
                ClassifyRange(range, out var type, out var row, out var column, out var rowCount, out var columnCount);

                // Counts 0 and 0 only come from a whole-sheet range, whose formats are fetched at
                // -1, -1.
                if (rowCount == 0 && columnCount == 0)
                {
                    if (sheetFormats == null)
                    {
                        sheetFormats = new List<ConditionalFormatInfo>();
                    }

                    if (type == CellRangeType.Sheet)
                    {
                        var formats = FormatSupport.GetConditionalFormats(-1, -1);
                        if (formats != null)
                        {
                            var info = new ConditionalFormatInfo();
                            // One info gathers every format at one position, so Row and Column get
                            // the same values on each pass.
                            foreach (var format in formats)
                            {
                                info.Row = -1;
                                info.Column = -1;
                                info.ConditionalFormat.Add(format);
                            }
                            sheetFormats.Add(info);
                        }
                    }
                }
                else if (rowCount > 0 && columnCount > 0)
                {
                    if (cellFormats == null)
                    {
                        cellFormats = new List<ConditionalFormatInfo>();
                    }

                    for (int r = row; r < row + rowCount; r++)
                    {
                        for (int c = column; c < column + columnCount; c++)
                        {
                            if (type == CellRangeType.Cell)
                            {
                                // r and c go by reference, so the info records the indexes as the
                                // call leaves them.
                                var formats = FormatSupport.GetCellConditionalFormats(ref r, ref c, false);
                                if (formats != null)
                                {
                                    var info = new ConditionalFormatInfo();
                                    foreach (var format in formats)
                                    {
                                        info.Row = r;
                                        info.Column = c;
                                        info.ConditionalFormat.Add(format);
                                    }
                                    cellFormats.Add(info);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Whole columns or rows have one count of -1, so Max picks the span; Row -1,
                    // Column 3, ColumnCount 2 queries columns 3 and 4.
                    int count = Math.Max(rowCount, columnCount);
                    for (int i = 0; i < count; i++)
                    {
                        if (type == CellRangeType.Column)
                        {
                            int columnIndex = column + i;
                            if (columnFormats == null)
                            {
                                columnFormats = new List<ConditionalFormatInfo>();
                            }

                            // The index goes by reference, and the info stores it as returned,
                            // with Row -1.
                            var formats = FormatSupport.GetColumnConditionalFormats(ref columnIndex, false);
                            if (formats != null)
                            {
                                var info = new ConditionalFormatInfo();
                                foreach (var format in formats)
                                {
                                    info.Row = -1;
                                    info.Column = columnIndex;
                                    info.ConditionalFormat.Add(format);
                                }
                                columnFormats.Add(info);
                            }
                        }
                        else if (type == CellRangeType.Row)
                        {
                            int rowIndex = row + i;
                            if (rowFormats == null)
                            {
                                rowFormats = new List<ConditionalFormatInfo>();
                            }

                            var formats = FormatSupport.GetRowConditionalFormats(ref rowIndex, false);
                            if (formats != null)
                            {
                                var info = new ConditionalFormatInfo();
                                foreach (var format in formats)
                                {
                                    info.Row = rowIndex;
                                    info.Column = -1;
                                    info.ConditionalFormat.Add(format);
                                }
                                rowFormats.Add(info);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same classification as the save, so the formats saved and cleared match when
        /// both see the same cellRanges. Repainting follows the kind: the whole sheet, each cleared
        /// cell alone, or the whole row or column band once after its loop.
        /// </summary>
        protected void ClearConditionalFormat()
        {
            foreach (DM.CellRange range in cellRanges)
            {
                ClassifyRange(range, out var type, out var row, out var column, out var rowCount, out var columnCount);

                if (rowCount == 0 && columnCount == 0)
                {
                    if (type == CellRangeType.Sheet)
                    {
                        // Row and Column are both -1 here, so the sheet-level formats are cleared.
                        FormatSupport.ClearConditionalFormats(range.Row, range.Column);
                        sheetView.InvalidateRange(-1, -1, -1, -1, 0, 0);
                    }
                }
                else if (rowCount > 0 && columnCount > 0)
                {
                    // Offsets from the block's corner; Row 2, Column 1 with 2 rows by 3 columns
                    // clears and repaints cells (2,1) to (3,3) one at a time.
                    for (int r = 0; r < rowCount; r++)
                    {
                        for (int c = 0; c < columnCount; c++)
                        {
                            if (type == CellRangeType.Cell)
                            {
                                FormatSupport.ClearConditionalFormats(row + r, column + c);
                                sheetView.InvalidateRange(row + r, column + c, 1, 1, 0, 0);
                            }
                        }
                    }
                }
                else
                {
                    // Each column or row of the span is cleared on its own, with -1 for the other
                    // axis.
                    int clearRow = -1;
                    int clearColumn = -1;
                    int count = Math.Max(rowCount, columnCount);
                    for (int i = 0; i < count; i++)
                    {
                        if (type == CellRangeType.Column)
                        {
                            clearRow = -1;
                            clearColumn = range.Column + i;
                        }
                        else if (type == CellRangeType.Row)
                        {
                            clearRow = range.Row + i;
                            clearColumn = -1;
                        }
                        FormatSupport.ClearConditionalFormats(clearRow, clearColumn);
                    }

                    // The band is repainted in one call from its first column or row, with the
                    // classified counts.
                    if (type == CellRangeType.Column)
                    {
                        clearRow = -1;
                        clearColumn = range.Column;
                    }
                    else if (type == CellRangeType.Row)
                    {
                        clearRow = range.Row;
                        clearColumn = -1;
                    }
                    sheetView.InvalidateRange(clearRow, clearColumn, rowCount, columnCount, 0, 0);
                }
            }
        }

        /// <summary>
        /// The type is found again for each range so the matching saved list is restored; that list
        /// holds every range of the type, so it is restored once, for the first range of the type.
        /// </summary>
        protected void RestoreConditionalFormat()
        {
            var type = CellRangeType.Sheet;
            var restoredTypes = new List<CellRangeType>();
            foreach (DM.CellRange range in cellRanges)
            {
                if (range.Row == -1 && range.Column == -1)
                {
                    type = CellRangeType.Sheet;
                }
                else if (range.Row == -1 && range.Column != -1)
                {
                    type = CellRangeType.Column;
                }
                else if (range.Row != -1 && range.Column == -1)
                {
                    type = CellRangeType.Row;
                }
                else if (range.Row >= 0 && range.Column >= 0)
                {
                    type = CellRangeType.Cell;
                }

                // Ranges of kinds Column, Column, Row restore the column list once and the row
                // list once.
                if (restoredTypes.Contains(type))
                {
                    continue;
                }
                restoredTypes.Add(type);
                if (type == CellRangeType.Sheet)
                {
                    RestoreFormats(sheetFormats);
                }
                else if (type == CellRangeType.Cell)
                {
                    RestoreFormats(cellFormats);
                }
                else if (type == CellRangeType.Column)
                {
                    RestoreFormats(columnFormats);
                }
                else if (type == CellRangeType.Row)
                {
                    RestoreFormats(rowFormats);
                }
            }
        }

        /// <summary>
        /// Every saved format is written back at its recorded position, in order. A format with a
        /// first condition expression goes through the expression overload with both expressions;
        /// otherwise the plain first and last conditions are used.
        /// </summary>
        private void RestoreFormats(List<ConditionalFormatInfo> saved)
        {
            if (saved == null)
            {
                return;
            }

            foreach (ConditionalFormatInfo info in saved)
            {
                for (int i = 0; i < info.ConditionalFormat.Count; i++)
                {
                    var format = info.ConditionalFormat[i];
                    if (format.FirstConditionExpression != null)
                    {
                        FormatSupport.SetConditionalFormat(info.Row, info.Column, format.Style, format.ComparisonOperator, format.FirstConditionExpression, format.LastConditionExpression);
                    }
                    else
                    {
                        FormatSupport.SetConditionalFormat(info.Row, info.Column, format.Style, format.ComparisonOperator, format.FirstCondition, format.LastCondition);
                    }
                }
            }
        }
    }
}
