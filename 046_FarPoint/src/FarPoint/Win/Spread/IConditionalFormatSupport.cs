using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Implemented by style models that keep conditional formats: named styles applied to a cell,
    /// row or column (-1 for the other index) when its value meets a condition.
    /// </summary>
    public interface IConditionalFormatSupport
    {
        bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, string value);
        bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, string firstCondition, string lastCondition);
        bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, Expression firstCondition, Expression lastCondition);
        bool SetFormulaConditionalFormat(int row, int column, NamedStyle style, string formula);
        ConditionalFormat[] GetConditionalFormats(int row, int column);
        /// <summary>
        /// The conditional formats at row, column, or (findNext) at the next cell, row or column
        /// that has some; row and column are moved to it.
        /// </summary>
        ConditionalFormat[] GetConditionalFormats(ref int row, ref int column, bool findNext);
        ConditionalFormat[] GetCellConditionalFormats(ref int row, ref int column, bool findNext);
        ConditionalFormat[] GetRowConditionalFormats(ref int row, bool findNext);
        ConditionalFormat[] GetColumnConditionalFormats(ref int column, bool findNext);
        void ClearConditionalFormats(int row, int column);
        /// <summary>
        /// The style of the first conditional format at row, column whose condition the value
        /// meets, or null.
        /// </summary>
        NamedStyle GetValidConditionalFormat(int row, int column, object value, ISheetDataModel dm);
        /// <summary>
        /// Called when a value a conditional format of the cell (row, column) depends on changed.
        /// </summary>
        bool ConditionalFormatInvalidateCell(int row, int column);
        bool ConditionalFormatInvalidateRow(int row);
        bool ConditionalFormatInvalidateColumn(int column);
    }
}
