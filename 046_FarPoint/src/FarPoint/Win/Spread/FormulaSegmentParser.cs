using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using FarPoint.Win.Spread.Chart;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The parser of the reference formulas of chart data fields and sparklines (what a series, a
    /// category or a sparkline group reads its values from).
    /// </summary>
    internal static class FormulaSegmentParser
    {
        private static readonly Regex A1Reference = new Regex(
            @"^(?:(?<sheet>'(?:[^']|'')+'|[^!]+)!)?(?<cabs>\$)?(?<c1>[A-Za-z]{1,3})(?<rabs>\$)?(?<r1>\d+)(?::\$?(?<c2>[A-Za-z]{1,3})\$?(?<r2>\d+))?$",
            RegexOptions.CultureInvariant);
        private static readonly Regex R1C1Reference = new Regex(
            @"^(?:(?<sheet>'(?:[^']|'')+'|[^!]+)!)?R(?<r1>\d+)C(?<c1>\d+)(?::R(?<r2>\d+)C(?<c2>\d+))?$",
            RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

        /// <summary>
        /// Splits a reference formula into its pieces: cell ranges (A1 or R1C1, with or without a
        /// sheet name; an unqualified range is on <paramref name="sheet"/>, else on the active sheet),
        /// constant arrays ({1,2,3}), numbers and quoted strings, separated by commas (the whole may
        /// start with = and be in parentheses). <paramref name="refersToOtherSheet"/> tells whether a
        /// range is on another sheet than <paramref name="sheet"/>.
        /// </summary>
        internal static List<ISegmentData> Parse(string formula, RalraNo spread, SheetView sheet, out bool refersToOtherSheet)
        {
            bool referenceError;
            return Parse(formula, spread, sheet, out refersToOtherSheet, out referenceError);
        }

        /// <summary>
        /// As <see cref="Parse(string, RalraNo, SheetView, out bool)"/>; <paramref name="referenceError"/>
        /// tells whether a piece is no reference or names a sheet the spread does not have.
        /// </summary>
        internal static List<ISegmentData> Parse(string formula, RalraNo spread, SheetView sheet, out bool refersToOtherSheet, out bool referenceError)
        {
            refersToOtherSheet = false;
            referenceError = false;
            List<ISegmentData> result = new List<ISegmentData>();
            string text = formula;
            if (string.IsNullOrEmpty(text))
            {
                return result;
            }
            text = text.Trim();
            if (text.StartsWith("="))
            {
                text = text.Substring(1);
            }
            if (text.StartsWith("(") && text.EndsWith(")"))
            {
                text = text.Substring(1, text.Length - 2);
            }
            foreach (string piece in SplitTopLevel(text, ','))
            {
                string p = piece.Trim();
                if (p.Length == 0)
                {
                    continue;
                }
                if (p.StartsWith("{") && p.EndsWith("}"))
                {
                    List<object> items = new List<object>();
                    foreach (string item in SplitTopLevel(p.Substring(1, p.Length - 2), ',', ';'))
                    {
                        items.Add(ParseConstant(item.Trim()));
                    }
                    result.Add(new ArraySegmentData(items));
                }
                else if (p.StartsWith("\"") && p.EndsWith("\"") && p.Length >= 2)
                {
                    result.Add(new StringSegmentData(p.Substring(1, p.Length - 2).Replace("\"\"", "\"")));
                }
                else
                {
                    double d;
                    if (double.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    {
                        result.Add(new ArraySegmentData(new object[] { d }));
                        continue;
                    }
                    SheetCellRange range = ParseRange(p, spread, sheet, ref referenceError);
                    if (range != null)
                    {
                        result.Add(range);
                        if (sheet != null && range.SheetView != sheet)
                        {
                            refersToOtherSheet = true;
                        }
                    }
                    else
                    {
                        referenceError = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves a name to the expression it stands for on <paramref name="sheet"/> (a name naming
        /// another name is followed once more with <paramref name="followNames"/>; the model-scope
        /// names of the sheet only with <paramref name="sheetScope"/>). Anything but a name comes back
        /// as it is; a reference into a data model not among <paramref name="models"/> gives null.
        /// </summary>
        internal static FarPoint.CalcEngine.Expression ResolveExpression(FarPoint.CalcEngine.Expression expression, SheetView sheet, System.Collections.IList models, bool sheetScope, bool followNames)
        {
            FarPoint.CalcEngine.NameExpression name = expression as FarPoint.CalcEngine.NameExpression;
            if (name != null && sheet != null)
            {
                if (sheetScope)
                {
                    Model.IEnhancedCustomNameSupport names = sheet.Models.Data as Model.IEnhancedCustomNameSupport;
                    expression = names == null ? null : names.GetModelScopeCustomName(name.Name);
                }
                else
                {
                    expression = sheet.GetCustomName(name.Name);
                }
                if (followNames && expression is FarPoint.CalcEngine.NameExpression && expression != name)
                {
                    return ResolveExpression(expression, sheet, models, sheetScope, false);
                }
            }
            FarPoint.CalcEngine.ExternalReferenceExpression external = expression as FarPoint.CalcEngine.ExternalReferenceExpression;
            if (external != null && models != null && external.Source != null && !models.Contains(external.Source))
            {
                return null;
            }
            return expression;
        }

        private static SheetCellRange ParseRange(string text, RalraNo spread, SheetView defaultSheet, ref bool referenceError)
        {
            Match m = A1Reference.Match(text);
            bool a1 = m.Success;
            if (!a1)
            {
                m = R1C1Reference.Match(text);
                if (!m.Success)
                {
                    return null;
                }
            }
            int r1 = int.Parse(m.Groups["r1"].Value, CultureInfo.InvariantCulture) - 1;
            int c1 = a1 ? ColumnIndex(m.Groups["c1"].Value) : int.Parse(m.Groups["c1"].Value, CultureInfo.InvariantCulture) - 1;
            int r2 = r1, c2 = c1;
            if (m.Groups["r2"].Success)
            {
                r2 = int.Parse(m.Groups["r2"].Value, CultureInfo.InvariantCulture) - 1;
                c2 = a1 ? ColumnIndex(m.Groups["c2"].Value) : int.Parse(m.Groups["c2"].Value, CultureInfo.InvariantCulture) - 1;
            }
            SheetView sheet = null;
            string sheetName = m.Groups["sheet"].Success ? m.Groups["sheet"].Value : null;
            if (sheetName != null && sheetName.StartsWith("'"))
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2).Replace("''", "'");
            }
            if (sheetName == null && defaultSheet != null)
            {
                sheet = defaultSheet;
            }
            else if (spread != null)
            {
                sheet = sheetName != null ? spread.Sheets.Find(sheetName) : spread.ActiveSheet;
            }
            else if (defaultSheet != null)
            {
                sheet = (defaultSheet.Worksheet.Workbook.Worksheets[sheetName] as SpreadWorksheet2)?.SheetView;
            }
            int row = Math.Min(r1, r2), column = Math.Min(c1, c2);
            int rowCount = Math.Abs(r2 - r1) + 1, columnCount = Math.Abs(c2 - c1) + 1;
            if (sheet == null)
            {
                if (spread != null)
                {
                    referenceError = true;
                }
                return new SheetCellRange(sheetName, row, column, rowCount, columnCount);
            }
            // A range of a known sheet follows it; a row or column written without $ (A1 style)
            // is relative, and the sparklines made from the range take the same relations.
            bool relativeRow = a1 && !m.Groups["rabs"].Success;
            bool relativeColumn = a1 && !m.Groups["cabs"].Success;
            return new CellRangeSegmentData(sheet, row, column, rowCount, columnCount, relativeRow, relativeColumn, null, relativeRow, null, relativeColumn);
        }

        private static int ColumnIndex(string letters)
        {
            int index = 0;
            foreach (char ch in letters.ToUpperInvariant())
            {
                index = index * 26 + (ch - 'A' + 1);
            }
            return index - 1;
        }

        private static object ParseConstant(string text)
        {
            if (text.StartsWith("\"") && text.EndsWith("\"") && text.Length >= 2)
            {
                return text.Substring(1, text.Length - 2).Replace("\"\"", "\"");
            }
            double d;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d;
            }
            bool b;
            if (bool.TryParse(text, out b))
            {
                return b;
            }
            return text;
        }

        /// <summary>Splits the text at the separators that are outside quotes, braces and parentheses.</summary>
        private static List<string> SplitTopLevel(string text, params char[] separators)
        {
            List<string> parts = new List<string>();
            StringBuilder current = new StringBuilder();
            int depth = 0;
            bool inDouble = false, inSingle = false;
            foreach (char ch in text)
            {
                if (ch == '"' && !inSingle) inDouble = !inDouble;
                else if (ch == '\'' && !inDouble) inSingle = !inSingle;
                else if (!inDouble && !inSingle)
                {
                    if (ch == '(' || ch == '{') depth++;
                    else if (ch == ')' || ch == '}') depth--;
                    else if (depth == 0 && Array.IndexOf(separators, ch) >= 0)
                    {
                        parts.Add(current.ToString());
                        current.Length = 0;
                        continue;
                    }
                }
                current.Append(ch);
            }
            parts.Add(current.ToString());
            return parts;
        }
    }
}
