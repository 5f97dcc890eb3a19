using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Conditional;

namespace GrapeCity.Spreadsheet.Win.ConditionalFormatting
{
    /// <summary>
    /// Formula text and values of conditional format thresholds, and the cell a match is about.
    /// </summary>
    public static class CfUtils
    {
        /// <summary>
        /// Gets the formula of a threshold as text for the cell (row, column) of the worksheet;
        /// with no worksheet the text it was given, if any.
        /// </summary>
        public static string GetFormula(CfValue value, Worksheet worksheet, int row, int column)
        {
            if (value.Formula == null)
                return value.FormulaText;
            if (worksheet == null || worksheet.Workbook == null)
                return value.FormulaText;
            return worksheet.Workbook.FormulaEngine.Unparse(value.Formula, worksheet, Math.Max(row, 0), Math.Max(column, 0));
        }

        /// <summary>
        /// Gets the formula of a threshold as text with the engine (none: the text it was given);
        /// r1c1 asks for R1C1 references.
        /// </summary>
        public static string GetFormula(CfValue value, FormulaEngine engine, bool r1c1)
        {
            if (value.Formula == null || engine == null)
                return value.FormulaText;
            bool oldA1 = engine.IsA1Reference;
            engine.IsA1Reference = !r1c1;
            try
            {
                return engine.Unparse(value.Formula, null, 0, 0);
            }
            finally
            {
                engine.IsA1Reference = oldA1;
            }
        }

        /// <summary>
        /// Evaluates the live expression at the cell offset (row, column) of its range; err tells
        /// the error it gave, if any.
        /// </summary>
        public static object GetValue(ExpressionView view, int row, int column, out CalcError err)
        {
            object value = view.GetValue(row, column);
            err = value is CalcError ? (CalcError)value : 0;
            return value;
        }

        /// <summary>
        /// Gives the number a date (its OLE automation date) or a time span (its days) stands for.
        /// </summary>
        public static object GetNumberFromDateTimeOrTimeSpanType(object value, Worksheet worksheet)
        {
            if (value is DateTime)
                return ((DateTime)value).ToOADate();
            if (value is TimeSpan)
                return ((TimeSpan)value).TotalDays;
            return value;
        }

        public static int GetMatchDataRow(ref MatchData data)
        {
            return data.Row;
        }

        public static int GetMatchDataColumn(ref MatchData data)
        {
            return data.Column;
        }
    }
}
