using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.UI
{
    public static partial class UIHelper
    {
        /// <summary>
        /// The text of a formula with each reference in the colour the formula editor gives it (the active cell's text shown
        /// while formulas are being picked); <paramref name="text"/> keeps its '='.
        /// </summary>
        public static RichText HighlightFormula(Worksheet worksheet, string text, int row, int column)
        {
            var rich = new RichText(text ?? string.Empty);
            if (string.IsNullOrEmpty(text) || !text.StartsWith("=", StringComparison.Ordinal))
                return rich;
            var highlight = new SyntaxHighlight(worksheet.Workbook.FormulaEngine, text, worksheet, row, column, !worksheet.Workbook.FormulaEngine.IsA1Reference);
            for (int i = 0; i < highlight.Count; i++)
            {
                var entry = highlight[i];
                if (!entry.IsColorized || entry.CharLength <= 0) continue;
                var font = Font.Empty;
                font.Color = Color.FromArgb(entry.ArgbColor);
                // The entries count in the formula without its '='.
                rich.Format(entry.CharIndex + 1, entry.CharLength, font);
            }
            return rich;
        }

        /// <summary>
        /// The address a cell links to through its formula: the link location of a HYPERLINK formula, evaluated for the cell
        /// (a '#' address is a place in the workbook); null for other formulas.
        /// </summary>
        public static string GetAddress(Worksheet worksheet, int row, int column, Expression formula)
        {
            while (formula is ParenthesesExpression p)
                formula = p.Inner;
            if (!(formula is FunctionExpression f) || !string.Equals(f.Name, "HYPERLINK", StringComparison.OrdinalIgnoreCase) || f.Arguments.Length == 0)
                return null;
            var value = worksheet.Workbook.FormulaEngine.Evaluate(f.Arguments[0], worksheet, row, column);
            if (value == null || value is CalcError) return null;
            var address = value as string ?? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            return address.Length == 0 ? null : address;
        }
    }
}
