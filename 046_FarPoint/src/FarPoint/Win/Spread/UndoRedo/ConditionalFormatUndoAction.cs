/*
 * Adds one conditional format, built from a stored style, comparison operator and condition
 * strings, to every target cell, row, column or the whole sheet of each cell range, and can take
 * that change back. PerformUndoAction first has the base class save the current formats, then
 * sorts each range into a sheet, row, column or cell target and gives each target its own new
 * ConditionalFormat through SetConditionalFormat. SetConditionalFormat puts the new format ahead
 * of any the target already has. Undo clears through the base class and then restores what was
 * saved.
 */
namespace FarPoint.Win.Spread.UndoRedo
{
    using FarPoint.CalcEngine;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Model;
    using System;

    /// <summary>
    /// Holds the settings of one conditional-format change; sheetView and cellRanges come from the
    /// base class through the constructor.
    /// </summary>
    public class ConditionalFormatUndoAction : ConditionalFormatUndoActionBase
    {
        /// <summary>
        /// Style given to each ConditionalFormat this action builds; PerformUndoAction does nothing
        /// and returns false while it is null.
        /// </summary>
        protected NamedStyle nameStyle;
        protected FarPoint.Win.Spread.ComparisonOperator comparisonOperator;
        /// <summary>
        /// Only checked against null: when set, the condition strings are used with their first
        /// character removed instead of going through GetCorrectConditionString.
        /// </summary>
        protected FarPoint.CalcEngine.Expression firstExpression;
        protected FarPoint.CalcEngine.Expression lastExpression;
        protected string firstCondition;
        protected string lastCondition;

        public ConditionalFormatUndoAction()
        {
        }

        /// <summary>
        /// Stores the arguments without checking them; the null checks wait until PerformUndoAction
        /// runs.
        /// </summary>
        public ConditionalFormatUndoAction(SheetView sheetView, FarPoint.Win.Spread.Model.CellRange[] cellRanges, NamedStyle nameStyle, FarPoint.Win.Spread.ComparisonOperator comparisonOperator, FarPoint.CalcEngine.Expression firstExpression, FarPoint.CalcEngine.Expression lastExpression, string firstCondition, string lastCondition) : base(sheetView, cellRanges)
        {
            this.nameStyle = nameStyle;
            this.comparisonOperator = comparisonOperator;
            this.firstCondition = firstCondition;
            this.lastCondition = lastCondition;
            this.firstExpression = firstExpression;
            this.lastExpression = lastExpression;
        }

        /// <summary>
        /// Returns false at once if the sheet, the ranges or the style is null, and false if any
        /// step throws, true otherwise.
        /// </summary>
        public override bool PerformUndoAction(object sender)
        {
            // A count of -1 marks an axis the range does not bound; the branch chosen below
            // depends on these values.
            int rowCount = -1;
            int columnCount = -1;
            if (this.sheetView == null)
            {
                return false;
            }
            if ((this.cellRanges == null) || (this.nameStyle == null))
            {
                return false;
            }
            try
            {
                // Runs before any format is added, so the base class captures the formats as they
                // were; an exception after this point leaves targets handled earlier already
                // changed.
                this.SaveConditionalFormat();
                int row = 0;
                int column = 0;
                FarPoint.Win.Spread.CellRangeType type = FarPoint.Win.Spread.CellRangeType.Sheet;
                foreach (FarPoint.Win.Spread.Model.CellRange range in this.cellRanges)
                {
                    // Reset for each range so values from the previous range cannot leak into this
                    // one.
                    rowCount = -1;
                    columnCount = -1;
                    row = 0;
                    column = 0;
                    type = FarPoint.Win.Spread.CellRangeType.Sheet;
                    // Row and Column of -1 mean the whole sheet; both counts become 0, which sends
                    // this range to the sheet branch below.
                    if ((range.Row == -1) && (range.Column == -1))
                    {
                        rowCount = 0;
                        columnCount = 0;
                    }
                    else if ((range.Row == -1) && (range.Column != -1))
                    {
                        // A whole-column range: rowCount stays -1, so the range reaches the
                        // line-by-line branch with lineCount equal to ColumnCount.
                        type = FarPoint.Win.Spread.CellRangeType.Column;
                        column = range.Column;
                        columnCount = range.ColumnCount;
                    }
                    else if ((range.Row != -1) && (range.Column == -1))
                    {
                        // A whole-row range: columnCount stays -1, so lineCount below becomes
                        // RowCount.
                        type = FarPoint.Win.Spread.CellRangeType.Row;
                        row = range.Row;
                        rowCount = range.RowCount;
                    }
                    else if ((range.Row >= 0) && (range.Column >= 0))
                    {
                        // A block of cells, for example Row 2, Column 3, RowCount 2, ColumnCount
                        // 2, which the nested loop below turns into cells (2,3), (2,4), (3,3) and
                        // (3,4).
                        type = FarPoint.Win.Spread.CellRangeType.Cell;
                        row = range.Row;
                        column = range.Column;
                        rowCount = range.RowCount;
                        columnCount = range.ColumnCount;
                    }
                    ConditionalFormat cf = null;
                    // Only a sheet range has both counts at 0; a range with any other negative
                    // index keeps the Sheet type with counts of -1 and adds nothing.
                    if ((rowCount == 0) && (columnCount == 0))
                    {
                        if (type == FarPoint.Win.Spread.CellRangeType.Sheet)
                        {
                            // With an expression, the first character of each non-null condition
                            // is dropped by Substring(1); an empty string stays empty.
                            if (this.firstExpression != null)
                            {
                                string firstConditionWith = this.firstCondition;
                                string lastConditionWith = this.lastCondition;
                                if (this.firstCondition != null)
                                {
                                    firstConditionWith = this.firstCondition.Substring(1);
                                }
                                if (this.lastCondition != null)
                                {
                                    lastConditionWith = this.lastCondition.Substring(1);
                                }
                                cf = new ConditionalFormat(firstConditionWith, lastConditionWith, this.nameStyle, this.comparisonOperator);
                            }
                            else if (this.firstCondition != "")
                            {
                                string firstConditionString = this.firstCondition;
                                string lastConditionString = this.lastCondition;
                                if (this.firstCondition != null)
                                {
                                    firstConditionString = this.GetCorrectConditionString(this.firstCondition);
                                }
                                if (this.lastCondition != null)
                                {
                                    lastConditionString = this.GetCorrectConditionString(lastConditionString);
                                }
                                cf = new ConditionalFormat(firstConditionString, lastConditionString, this.nameStyle, this.comparisonOperator);
                            }
                            else
                            {
                                // Reached when firstCondition is the empty string; null is passed
                                // for both conditions.
                                cf = new ConditionalFormat((string)null, (string)null, this.nameStyle, this.comparisonOperator);
                            }
                            // range.Row and range.Column are both -1 here, so the format goes to
                            // the sheet as a whole.
                            this.SetConditionalFormat(range.Row, range.Column, cf);
                        }
                    }
                    else if ((rowCount > 0) && (columnCount > 0))
                    {
                        // Only Cell ranges get here, since row and column ranges keep a count of
                        // -1; each cell receives a new ConditionalFormat instance, not a shared
                        // one.
                        for (int i = 0; i < rowCount; i++)
                        {
                            for (int j = 0; j < columnCount; j++)
                            {
                                if (type == FarPoint.Win.Spread.CellRangeType.Cell)
                                {
                                    if (this.firstExpression != null)
                                    {
                                        string cellFirstCondition = this.firstCondition;
                                        string cellLastCondition = this.lastCondition;
                                        if (this.firstCondition != null)
                                        {
                                            cellFirstCondition = this.firstCondition.Substring(1);
                                        }
                                        if (this.lastCondition != null)
                                        {
                                            cellLastCondition = this.lastCondition.Substring(1);
                                        }
                                        cf = new ConditionalFormat(cellFirstCondition, cellLastCondition, this.nameStyle, this.comparisonOperator);
                                    }
                                    else if (this.firstCondition != "")
                                    {
                                        string cellFirstConditionString = this.firstCondition;
                                        string cellLastConditionString = this.lastCondition;
                                        if (this.firstCondition != null)
                                        {
                                            cellFirstConditionString = this.GetCorrectConditionString(this.firstCondition);
                                        }
                                        if (this.lastCondition != null)
                                        {
                                            cellLastConditionString = this.GetCorrectConditionString(cellLastConditionString);
                                        }
                                        cf = new ConditionalFormat(cellFirstConditionString, cellLastConditionString, this.nameStyle, this.comparisonOperator);
                                    }
                                    else
                                    {
                                        cf = new ConditionalFormat((string)null, (string)null, this.nameStyle, this.comparisonOperator);
                                    }
                                    // The offsets are added to the range's top-left corner, giving
                                    // absolute sheet coordinates.
                                    this.SetConditionalFormat(row + i, column + j, cf);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Handles row and column ranges; a -1 target index tells
                        // SetConditionalFormat the axis is not bounded.
                        int targetRow = -1;
                        int targetColumn = -1;
                        // The unbounded axis holds -1, so the larger count is the number of lines,
                        // for example -1 and 3 give three columns.
                        int lineCount = (rowCount > columnCount) ? rowCount : columnCount;
                        for (int k = 0; k < lineCount; k++)
                        {
                            if (type == FarPoint.Win.Spread.CellRangeType.Column)
                            {
                                targetRow = -1;
                                // Columns run from range.Column to range.Column + ColumnCount - 1,
                                // each applied to all rows.
                                targetColumn = range.Column + k;
                            }
                            else if (type == FarPoint.Win.Spread.CellRangeType.Row)
                            {
                                targetRow = range.Row + k;
                                targetColumn = -1;
                            }
                            if (this.firstExpression != null)
                            {
                                string lineFirstCondition = this.firstCondition;
                                string lineLastCondition = this.lastCondition;
                                if (this.firstCondition != null)
                                {
                                    lineFirstCondition = this.firstCondition.Substring(1);
                                }
                                if (this.lastCondition != null)
                                {
                                    lineLastCondition = this.lastCondition.Substring(1);
                                }
                                cf = new ConditionalFormat(lineFirstCondition, lineLastCondition, this.nameStyle, this.comparisonOperator);
                            }
                            else if (this.firstCondition != "")
                            {
                                string lineFirstConditionString = this.firstCondition;
                                string lineLastConditionString = this.lastCondition;
                                if (this.firstCondition != null)
                                {
                                    lineFirstConditionString = this.GetCorrectConditionString(this.firstCondition);
                                }
                                if (this.lastCondition != null)
                                {
                                    lineLastConditionString = this.GetCorrectConditionString(lineLastConditionString);
                                }
                                cf = new ConditionalFormat(lineFirstConditionString, lineLastConditionString, this.nameStyle, this.comparisonOperator);
                            }
                            else
                            {
                                cf = new ConditionalFormat((string)null, (string)null, this.nameStyle, this.comparisonOperator);
                            }
                            this.SetConditionalFormat(targetRow, targetColumn, cf);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception is turned into false, and PerformUndoAction does not roll back
                // changes already made.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds one format to a cell, row, column or the sheet while keeping the ones already
        /// there; does nothing without a sheet.
        /// </summary>
        protected void SetConditionalFormat(int row, int column, ConditionalFormat conditionalFormat)
        {
            if (this.sheetView == null)
            {
                return;
            }
            ConditionalFormat[] conditionalFormats = this.sheetView.GetConditionalFormats(row, column);
            // A null result and an empty array are handled alike, by the single-element branch
            // below.
            if (conditionalFormats != null && conditionalFormats.Length > 0)
            {
                var list = new System.Collections.Generic.List<ConditionalFormat>(conditionalFormats);
                // The new format goes to the front, for example existing [A, B] becomes [new, A,
                // B]; the target is then cleared and written with the combined array.
                list.Insert(0, conditionalFormat);
                sheetView.ClearConditionalFormats(row, column);
                sheetView.SetConditionalFormat(row, column, list.ToArray());
            }
            else
            {
                this.sheetView.SetConditionalFormat(row, column, new ConditionalFormat[] { conditionalFormat });
            }
        }

        /// <summary>
        /// Returns false if clearing or restoring throws, so the sheet may then be left cleared
        /// without the saved formats.
        /// </summary>
        public override bool Undo(object sender)
        {
            try
            {
                // Clearing runs first, so the restored formats are not written on top of the ones
                // PerformUndoAction added.
                this.ClearConditionalFormat();
                this.RestoreConditionalFormat();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            // The description text comes from the localization resources by key, so it follows the
            // current language.
            return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.ConditionalFormatting", null);
        }
    }
}
