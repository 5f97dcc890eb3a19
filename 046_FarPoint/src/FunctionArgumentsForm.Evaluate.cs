using System;
using System.Globalization;
using System.Text;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using ValueType = GrapeCity.CalcEngine.ValueType;

/// <summary>
/// How the function arguments dialog works out what an argument or the whole formula gives:
/// the text is parsed for the active cell of the sheet and evaluated there, and the result is
/// shown as a worksheet shows values in a formula (text in quotes, TRUE/FALSE, error names, a
/// range or an array as {a,b;c,d}).
/// </summary>
internal partial class FunctionArgumentsForm
{
    // Longest value text shown; the rest of a large range is cut off with an ellipsis.
    private const int MaxResultLength = 256;

    /// <summary>
    /// Evaluates <paramref name="formula"/> (with or without a leading '=') at the active cell of
    /// the sheet. Returns false when the text does not parse; otherwise <paramref name="text"/> is
    /// the value shown and <paramref name="error"/> the error the value is (None when it is no
    /// error). An argument of text kind that evaluates to nothing shows as "".
    /// </summary>
    private bool ValidateNamedRangesOnExecute(string formula, SpreadWorksheet2 worksheet, ValueType argType, out string text, out CalcError error, int startIdx, int argCount)
    {
        text = string.Empty;
        error = CalcError.None;
        if (worksheet == null || string.IsNullOrEmpty(formula))
        {
            return false;
        }

        Worksheet sheet = worksheet;
        int row, column;
        sheet.View.GetActiveCell(out row, out column);
        string code = formula.StartsWith("=") ? formula : "=" + formula;
        FormulaEngine engine = sheet.Workbook.FormulaEngine;
        Expression expression;
        if (!engine.TryParse(code, sheet, Math.Max(0, row), Math.Max(0, column), out expression))
        {
            return false;
        }

        object value = engine.Evaluate(expression, sheet, Math.Max(0, row), Math.Max(0, column), true);
        if (value is RangeReference)
        {
            value = ReadRange((RangeReference)value, sheet);
        }

        if (value is CalcError)
        {
            error = (CalcError)value;
        }

        text = FormatResult(value, engine);
        if (value == null && argType == ValueType.Text)
        {
            text = "\"\"";
        }

        if (text.Length > MaxResultLength)
        {
            text = text.Substring(0, MaxResultLength) + "...";
        }

        return true;
    }

    /// <summary>
    /// The values of a referenced block: the value itself for one cell, else an array.
    /// </summary>
    private static object ReadRange(RangeReference reference, Worksheet sheet)
    {
        IWorksheet source = (reference.Source as IWorksheet) ?? sheet;
        int rows = reference.Row2 - reference.Row + 1;
        int columns = reference.Column2 - reference.Column + 1;
        if (reference.Row < 0 || reference.Column < 0 || rows <= 0 || columns <= 0)
        {
            return CalcError.Reference;
        }

        if (rows == 1 && columns == 1)
        {
            return source.GetValue(reference.Row, reference.Column);
        }

        // Only as many cells are read as can be shown.
        rows = Math.Min(rows, MaxResultLength);
        columns = Math.Min(columns, MaxResultLength);
        object[,] values = new object[rows, columns];
        for (int r = 0; r < rows; r++)
        {
            for (int c = 0; c < columns; c++)
            {
                values[r, c] = source.GetValue(reference.Row + r, reference.Column + c);
            }
        }

        return values;
    }

    private static string FormatResult(object value, FormulaEngine engine)
    {
        object[,] array = value as object[,];
        if (array == null)
        {
            return FormatValue(value);
        }

        StringBuilder sb = new StringBuilder("{");
        int rows = array.GetLength(0);
        int columns = array.GetLength(1);
        for (int r = 0; r < rows && sb.Length <= MaxResultLength; r++)
        {
            if (r > 0)
            {
                sb.Append(engine.RowSeparator);
            }

            for (int c = 0; c < columns && sb.Length <= MaxResultLength; c++)
            {
                if (c > 0)
                {
                    sb.Append(engine.ColumnSeparator);
                }

                sb.Append(FormatValue(array[r, c]));
            }
        }

        return sb.Append('}').ToString();
    }

    private static string FormatValue(object value)
    {
        if (value == null)
        {
            return string.Empty;
        }

        if (value is string)
        {
            return "\"" + (string)value + "\"";
        }

        if (value is bool)
        {
            return (bool)value ? "TRUE" : "FALSE";
        }

        if (value is CalcError)
        {
            return FormulaEngine.UnparseError((CalcError)value);
        }

        if (value is double)
        {
            return ((double)value).ToString(CultureInfo.CurrentCulture);
        }

        IFormattable formattable = value as IFormattable;
        return formattable != null ? formattable.ToString(null, CultureInfo.CurrentCulture) : value.ToString();
    }
}
