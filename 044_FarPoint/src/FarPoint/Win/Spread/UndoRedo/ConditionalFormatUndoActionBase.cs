/*
 * Takes a snapshot of the conditional formats on a set of cell ranges, clears them and writes them
 * back, so that subclasses can undo a formatting change. Each range is sorted by its Row and
 * Column: both -1 is the whole sheet, Row -1 is whole columns, Column -1 is whole rows, and both
 * non-negative is a block of cells. SaveConditionalFormat copies formats from the sheet's style
 * model into four per-kind lists. ClearConditionalFormat removes them from the model and repaints.
 * RestoreConditionalFormat writes the saved lists back, so a save must run before the matching
 * restore.
 */
using System.Collections.Generic;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.UndoRedo
{
    public abstract class ConditionalFormatUndoActionBase : UndoAction
    {
        protected SheetView sheetView;
        /// <summary>
        /// Every helper walks this array. A range whose Row and Column match none of the four
        /// patterns (for example Row -2 with Column 3) has nothing saved or cleared for it.
        /// </summary>
        protected CellRange[] cellRanges;
        /// <summary>
        /// Snapshot lists, one per kind of range. Each is created lazily by SaveConditionalFormat
        /// and only ever appended to. Each entry holds one position, with -1 on any axis it spans,
        /// and the formats found there. A list that is still null makes RestoreConditionalFormat
        /// skip that kind, and calling the save twice stores the entries twice.
        /// </summary>
        private List<ConditionalFormatInfo> _columnConditionalFormats;
        private List<ConditionalFormatInfo> _rowConditionalFormats;
        private List<ConditionalFormatInfo> _cellConditionalFormats;
        private List<ConditionalFormatInfo> _sheetConditionalFormats;

        /// <summary>
        /// Leaves sheetView and cellRanges null. Both must be set before any helper runs, because
        /// each helper starts with a foreach over cellRanges and would throw a
        /// NullReferenceException on null.
        /// </summary>
        public ConditionalFormatUndoActionBase()
            : base(true)
        {
        }

        /// <summary>
        /// Keeps the array reference as given, so later changes to the array's elements change
        /// which ranges the helpers visit.
        /// </summary>
        public ConditionalFormatUndoActionBase(SheetView sheetView, CellRange[] cellRanges)
            : base(true)
        {
            this.sheetView = sheetView;
            this.cellRanges = cellRanges;
        }

        /// <summary>
        /// Reports success without storing anything. The lists are private and are filled only when
        /// a subclass calls SaveConditionalFormat.
        /// </summary>
        protected override bool SaveUndoState()
        {
            return true;
        }

        /// <summary>
        /// Returns false with no side effects, and Undo below does the same. The conditional-format
        /// work happens only through the protected helpers.
        /// </summary>
        public override bool PerformUndoAction(object sender)
        {
            return false;
        }

        public override bool Undo(object sender)
        {
            return false;
        }

        /// <summary>
        /// Returns value unchanged when it parses as a float under the current culture. Otherwise
        /// it wraps the value in double-quote characters. For example, 12.5 stays 12.5, while abc
        /// becomes "abc" with the quotes included.
        /// </summary>
        protected string GetCorrectConditionString(string value)
        {
            float fvalue;
            string formula = value;

            if (!float.TryParse(formula, out fvalue))
            {
                formula = "\"" + value + "\"";
            }
            return formula;
        }

        /// <summary>
        ///     Saves status of condition formatting for performing 
        ///  undo etc.
        /// </summary>
        protected void SaveConditionalFormat()
        {
           // Per-range working values, reset at the top of each pass. vr and vc are the first row
           // and column, and a count left at -1 marks an axis that the range spans completely.
           int rowcount = -1;
            int columncount = -1;
            int vr = 0;
            int vc = 0;
            CellRangeType crt = CellRangeType.Sheet;
            ConditionalFormat[] cfs = null;
            ConditionalFormatInfo cfi = null;

            foreach (CellRange cr in cellRanges)
            {
                rowcount = -1;
                columncount = -1;
                vr = 0;
                vc = 0;
                crt = CellRangeType.Sheet;

                // Sorts the range by its -1 markers. For example, Row -1, Column 3, ColumnCount 2
                // becomes kind Column with columncount 2 and rowcount -1. Because only one count
                // is positive, that range later goes to the row/column branch.
                if (cr.Row == -1 && cr.Column == -1)
                {
                    rowcount = 0;
                    columncount = 0;
                }
                else if (cr.Row == -1 && cr.Column != -1)// Full-Column-selected
                {
                    crt = CellRangeType.Column;
                    vc = cr.Column;
                    columncount = cr.ColumnCount;
                }
                else if (cr.Row != -1 && cr.Column == -1)// Full-Row-selected
                {
                    crt = CellRangeType.Row;
                    vr = cr.Row;
                    rowcount = cr.RowCount;
                }
                else if (cr.Row >= 0 && cr.Column >= 0)
                {
                    crt = CellRangeType.Cell;
                    vr = cr.Row;
                    vc = cr.Column;
                    rowcount = cr.RowCount;
                    columncount = cr.ColumnCount;
                }

                // Counts of 0 and 0 come only from the whole-sheet case. The sheet list is created
                // here even when the model returns no formats.
                if (rowcount == 0 && columncount == 0)
                {
                    if (_sheetConditionalFormats == null)
                    {
                        _sheetConditionalFormats = new List<ConditionalFormatInfo>();
                    }

                    if (crt == CellRangeType.Sheet)
                    {
                        // (-1, -1) is the sheet-level key in the style model. A null result adds
                        // no entry.
                        cfs = ((IConditionalFormatSupport)sheetView.StyleModel).GetConditionalFormats(-1, -1);
                        if (cfs != null)
                        {
                            cfi = new ConditionalFormatInfo();
                            // One entry per position collects every format the model returned for
                            // it, in array order.
                            for (int i = 0; i < cfs.Length; i++)
                            {
                                cfi.Row = -1;
                                cfi.Column = -1;
                                cfi.ConditionalFormat.Add(cfs[i]);
                            }
                            _sheetConditionalFormats.Add(cfi);
                        }
                    }
                }
                else if (rowcount > 0 && columncount > 0)
                {
                    // Block of cells: each cell in rows vr..vr+rowcount-1 and columns
                    // vc..vc+columncount-1 gets its own entry when it has formats. A 2x3 block at
                    // (4,1) queries six cells, (4,1) through (5,3).
                    if (_cellConditionalFormats == null)
                    {
                        _cellConditionalFormats = new List<ConditionalFormatInfo>();
                    }
                    for (int r = vr; r < vr + rowcount; r++)
                    {
                        for (int c = vc; c < vc + columncount; c++)
                        {
                            if (crt == CellRangeType.Cell)
                            {
                                // r and c are passed by ref, so any value the call writes back
                                // into them also moves the loop counters.
                                cfs = ((IConditionalFormatSupport)sheetView.StyleModel).GetCellConditionalFormats(ref r, ref c, false);
                                if (cfs != null)
                                {
                                    cfi = new ConditionalFormatInfo();
                                    for (int i = 0; i < cfs.Length; i++)
                                    {
                                        cfi.Row = r;
                                        cfi.Column = c;
                                        cfi.ConditionalFormat.Add(cfs[i]);
                                    }
                                    _cellConditionalFormats.Add(cfi);
                                }
                            }
                        }
                    }
                }
                else
                {
                    int row = -1;
                    int col = -1;

                    // Here one count is -1 and the other is the span length, so the larger one is
                    // the length. A Column range at 2 with ColumnCount 3 gives n = 3 and saves
                    // columns 2, 3 and 4. A Cell range with a zero count also lands here, but
                    // saves nothing because neither kind test matches.
                    int n = rowcount > columncount ? rowcount : columncount;

                    for (int i = 0; i < n; i++)
                    {
                        if (crt == CellRangeType.Column)
                        {
                            col = vc + i;
                            if (this._columnConditionalFormats == null)
                            {
                                this._columnConditionalFormats = new List<ConditionalFormatInfo>();
                            }

                            // Reads the formats set on the column itself, not on the cells inside
                            // it. The entry keeps Row -1 so the restore writes it back at the
                            // column key. Rows follow the same pattern below, with Column -1.
                            cfs = ((IConditionalFormatSupport)sheetView.StyleModel).GetColumnConditionalFormats(ref col, false);
                            if (cfs != null)
                            {
                                cfi = new ConditionalFormatInfo();
                                for (int k = 0; k < cfs.Length; k++)
                                {
                                    cfi.Row = -1;
                                    cfi.Column = col;
                                    cfi.ConditionalFormat.Add(cfs[k]);
                                }
                                this._columnConditionalFormats.Add(cfi);
                            }
                        }
                        else if (crt == CellRangeType.Row)
                        {
                            row = vr + i;
                            if (this._rowConditionalFormats == null)
                            {
                                this._rowConditionalFormats = new List<ConditionalFormatInfo>();
                            }

                            cfs = ((IConditionalFormatSupport)sheetView.StyleModel).GetRowConditionalFormats(ref row, false);
                            if (cfs != null)
                            {
                                cfi = new ConditionalFormatInfo();
                                for (int k = 0; k < cfs.Length; k++)
                                {
                                    cfi.Row = row;
                                    cfi.Column = -1;
                                    cfi.ConditionalFormat.Add(cfs[k]);
                                }
                                this._rowConditionalFormats.Add(cfi);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Clears current condition formatting for parameter range
        /// </summary>
        protected void ClearConditionalFormat()
        {
            int rowcount = -1;
            int columncount = -1;
            int vr = 0;
            int vc = 0;
            CellRangeType crt = CellRangeType.Sheet;

            foreach (CellRange cr in cellRanges)
            {
                rowcount = -1;
                columncount = -1;
                vr = 0;
                vc = 0;
                crt = CellRangeType.Sheet;

                // Uses the same classification as SaveConditionalFormat, so clear and save agree
                // on which positions each range covers.
                if (cr.Row == -1 && cr.Column == -1)
                {
                    rowcount = 0;
                    columncount = 0;
                }
                else if (cr.Row == -1 && cr.Column != -1)
                {
                    crt = CellRangeType.Column;
                    vc = cr.Column;
                    columncount = cr.ColumnCount;
                }
                else if (cr.Row != -1 && cr.Column == -1)
                {
                    crt = CellRangeType.Row;
                    vr = cr.Row;
                    rowcount = cr.RowCount;
                }
                else if (cr.Row >= 0 && cr.Column >= 0)
                {
                    crt = CellRangeType.Cell;
                    vr = cr.Row;
                    vc = cr.Column;
                    rowcount = cr.RowCount;
                    columncount = cr.ColumnCount;
                }

                if (rowcount == 0 && columncount == 0)
                {
                    // Sheet-level formats are cleared at (-1, -1), the same key
                    // SaveConditionalFormat read them from.
                    if (crt == CellRangeType.Sheet)
                    {
                        ((IConditionalFormatSupport)sheetView.StyleModel).ClearConditionalFormats(cr.Row, cr.Column);
                        sheetView.InvalidateViewRegion(-1, -1, -1, -1, 0, 0);
                    }
                }
                else if (rowcount > 0 && columncount > 0)
                {
                    // The loops run from 0 and add vr and vc, which covers the same cells as the
                    // save loop. Each cell is repainted on its own as a 1x1 region.
                    for (int r = 0; r < rowcount; r++)
                    {
                        for (int c = 0; c < columncount; c++)
                        {
                            if (crt == CellRangeType.Cell)
                            {
                                ((IConditionalFormatSupport)sheetView.StyleModel).ClearConditionalFormats(vr + r, vc + c);
                                sheetView.InvalidateViewRegion(vr + r, vc + c, 1, 1, 0, 0);
                            }
                        }
                    }
                }
                else
                {
                    int row = -1;
                    int col = -1;

                    // n is the span length, as in the save. Each row or column key is cleared with
                    // -1 on the other axis. For example, columns 2..4 clear (-1,2), (-1,3) and
                    // (-1,4).
                    int n = rowcount > columncount ? rowcount : columncount;

                    for (int i = 0; i < n; i++)
                    {
                        if (crt == CellRangeType.Column)
                        {
                            row = -1;
                            col = cr.Column + i;
                        }
                        else if (crt == CellRangeType.Row)
                        {
                            row = cr.Row + i;
                            col = -1;
                        }

                        ((IConditionalFormatSupport)sheetView.StyleModel).ClearConditionalFormats(row, col);
                    }

                    // After the loop, a single repaint covers the whole span. For the example
                    // above, InvalidateViewRegion receives row -1, column 2, row count -1 and
                    // column count 3.
                    if (crt == CellRangeType.Column)
                    {
                        row = -1;
                        col = cr.Column;
                    }
                    else if (crt == CellRangeType.Row)
                    {
                        row = cr.Row;
                        col = -1;
                    }
                    sheetView.InvalidateViewRegion(row, col, rowcount, columncount, 0, 0);
                }
            }
        }

        /// <summary>
        ///     Restores condition formatting status back to 
        ///  undo action performing is undoing
        /// </summary>
        protected void RestoreConditionalFormat()
        {
            CellRangeType crt = CellRangeType.Sheet;
            List<CellRangeType> restoredTypes = new List<CellRangeType>();
            // Only SetConditionalFormat is called here. The model is not cleared first.
            foreach (CellRange cr in cellRanges)
            {
                if (cr.Row == -1 && cr.Column == -1)
                {
                    crt = CellRangeType.Sheet;
                }
                else if (cr.Row == -1 && cr.Column != -1)
                {
                    crt = CellRangeType.Column;
                }
                else if (cr.Row != -1 && cr.Column == -1)
                {
                    crt = CellRangeType.Row;
                }
                else if (cr.Row >= 0 && cr.Column >= 0)
                {
                    crt = CellRangeType.Cell;
                }

                // The stored list for a kind holds the entries of every range of that kind, so it
                // is reapplied once, for the first range of that kind only.
                if (restoredTypes.Contains(crt))
                {
                    continue;
                }
                restoredTypes.Add(crt);
                // A kind whose list is still null is skipped, so a restore with no earlier save
                // changes nothing for that kind.
                if (crt == CellRangeType.Sheet)
                {
                    if (_sheetConditionalFormats != null)
                    {
                        foreach (ConditionalFormatInfo cfi in _sheetConditionalFormats)
                        {
                            for (int i = 0; i < cfi.ConditionalFormat.Count; i++)
                            {
                                // A format with a first condition expression is re-created from
                                // its two expressions. Otherwise its plain FirstCondition and
                                // LastCondition values are used. The other three kinds below apply
                                // the same rule.
                                if (cfi.ConditionalFormat[i].FirstConditionExpression != null)
                                {
                                    ((IConditionalFormatSupport)sheetView.StyleModel).SetConditionalFormat(cfi.Row, cfi.Column, cfi.ConditionalFormat[i].Style, cfi.ConditionalFormat[i].ComparisonOperator,
                                     cfi.ConditionalFormat[i].FirstConditionExpression, cfi.ConditionalFormat[i].LastConditionExpression);
                                }
                                else
                                {
                                    ((IConditionalFormatSupport)sheetView.StyleModel).SetConditionalFormat(cfi.Row, cfi.Column, cfi.ConditionalFormat[i].Style, cfi.ConditionalFormat[i].ComparisonOperator,
                                           cfi.ConditionalFormat[i].FirstCondition, cfi.ConditionalFormat[i].LastCondition);

                                }
                            }
                        }
                    }
                }
                else if (crt == CellRangeType.Cell)
                {
                    if (_cellConditionalFormats != null)
                    {
                        foreach (ConditionalFormatInfo cfi in _cellConditionalFormats)
                        {
                            for (int i = 0; i < cfi.ConditionalFormat.Count; i++)
                            {
                                if (cfi.ConditionalFormat[i].FirstConditionExpression != null)
                                {
                                    ((IConditionalFormatSupport)sheetView.StyleModel).SetConditionalFormat(cfi.Row, cfi.Column, cfi.ConditionalFormat[i].Style, cfi.ConditionalFormat[i].ComparisonOperator,
                                     cfi.ConditionalFormat[i].FirstConditionExpression, cfi.ConditionalFormat[i].LastConditionExpression);
                                }
                                else
                                {
                                    ((IConditionalFormatSupport)sheetView.StyleModel).SetConditionalFormat(cfi.Row, cfi.Column, cfi.ConditionalFormat[i].Style, cfi.ConditionalFormat[i].ComparisonOperator,
                                           cfi.ConditionalFormat[i].FirstCondition, cfi.ConditionalFormat[i].LastCondition);
                                }
                            }
                        }
                    }
                }
                else if (crt == CellRangeType.Column)
                {
                    // Each entry keeps the exact row and column it was saved from, so every format
                    // is set back at its original key.
                    if (this._columnConditionalFormats != null)
                    {
                        foreach (ConditionalFormatInfo cfi in this._columnConditionalFormats)
                        {
                            for (int i = 0; i < cfi.ConditionalFormat.Count; i++)
                            {
                                if (cfi.ConditionalFormat[i].FirstConditionExpression != null)
                                {
                                    ((IConditionalFormatSupport)sheetView.StyleModel).SetConditionalFormat(cfi.Row, cfi.Column, cfi.ConditionalFormat[i].Style, cfi.ConditionalFormat[i].ComparisonOperator,
                                     cfi.ConditionalFormat[i].FirstConditionExpression, cfi.ConditionalFormat[i].LastConditionExpression);
                                }
                                else
                                {
                                    ((IConditionalFormatSupport)sheetView.StyleModel).SetConditionalFormat(cfi.Row, cfi.Column, cfi.ConditionalFormat[i].Style, cfi.ConditionalFormat[i].ComparisonOperator,
                                           cfi.ConditionalFormat[i].FirstCondition, cfi.ConditionalFormat[i].LastCondition);
                                }
                            }
                        }
                    }
                }
                else if (crt == CellRangeType.Row)
                {
                    if (this._rowConditionalFormats != null)
                    {
                        foreach (ConditionalFormatInfo cfi in this._rowConditionalFormats)
                        {
                            for (int i = 0; i < cfi.ConditionalFormat.Count; i++)
                            {
                                if (cfi.ConditionalFormat[i].FirstConditionExpression != null)
                                {
                                    ((IConditionalFormatSupport)sheetView.StyleModel).SetConditionalFormat(cfi.Row, cfi.Column, cfi.ConditionalFormat[i].Style, cfi.ConditionalFormat[i].ComparisonOperator,
                                     cfi.ConditionalFormat[i].FirstConditionExpression, cfi.ConditionalFormat[i].LastConditionExpression);
                                }
                                else
                                {
                                    ((IConditionalFormatSupport)sheetView.StyleModel).SetConditionalFormat(cfi.Row, cfi.Column, cfi.ConditionalFormat[i].Style, cfi.ConditionalFormat[i].ComparisonOperator,
                                           cfi.ConditionalFormat[i].FirstCondition, cfi.ConditionalFormat[i].LastCondition);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
