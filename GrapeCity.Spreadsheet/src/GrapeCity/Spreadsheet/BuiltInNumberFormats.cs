/*
 * Maps the spreadsheet's built-in number format ids to their format code strings and back.
 * GetBuiltInId scans the table for a code, GetBuiltInNumberFormat wraps the code of an id in a
 * NumberFormat, and the formatter overloads build that NumberFormat and ask it for a formatter for
 * a workbook. GetPredefinedNumberFormat picks a fixed id for each predefined kind. The table is
 * built once and never changed here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The spreadsheet's built-in number formats by id (0 General .. 49 "@"), as files refer to them.</summary>
    public static class BuiltInNumberFormats
    {
        /// <summary>
        /// Ids 23 to 36 have no entry, so GetBuiltInNumberFormat gives General for them and
        /// GetBuiltInId never returns them.
        /// </summary>
        private static readonly Dictionary<int, string> codes = new Dictionary<int, string>
        {
            { 0, "General" }, { 1, "0" }, { 2, "0.00" }, { 3, "#,##0" }, { 4, "#,##0.00" },
            { 5, "\"$\"#,##0_);(\"$\"#,##0)" }, { 6, "\"$\"#,##0_);[Red](\"$\"#,##0)" }, { 7, "\"$\"#,##0.00_);(\"$\"#,##0.00)" }, { 8, "\"$\"#,##0.00_);[Red](\"$\"#,##0.00)" },
            { 9, "0%" }, { 10, "0.00%" }, { 11, "0.00E+00" }, { 12, "# ?/?" }, { 13, "# ??/??" },
            { 14, "m/d/yyyy" }, { 15, "d-mmm-yy" }, { 16, "d-mmm" }, { 17, "mmm-yy" }, { 18, "h:mm AM/PM" }, { 19, "h:mm:ss AM/PM" },
            { 20, "h:mm" }, { 21, "h:mm:ss" }, { 22, "m/d/yyyy h:mm" },
            { 37, "#,##0_);(#,##0)" }, { 38, "#,##0_);[Red](#,##0)" }, { 39, "#,##0.00_);(#,##0.00)" }, { 40, "#,##0.00_);[Red](#,##0.00)" },
            { 41, "_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)" }, { 42, "_(\"$\"* #,##0_);_(\"$\"* (#,##0);_(\"$\"* \"-\"_);_(@_)" },
            { 43, "_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)" }, { 44, "_(\"$\"* #,##0.00_);_(\"$\"* (#,##0.00);_(\"$\"* \"-\"??_);_(@_)" },
            { 45, "mm:ss" }, { 46, "[h]:mm:ss" }, { 47, "mm:ss.0" }, { 48, "##0.0E+0" }, { 49, "@" },
        };

        /// <summary>The id of a built-in format code, or -1.</summary>
        public static int GetBuiltInId(string formatCode)
        {
            // A null or empty code returns -1 without scanning.
            if (string.IsNullOrEmpty(formatCode)) return -1;
            // The scan is linear and ignores case, so "GENERAL" gives 0 and "0.00e+00" gives 11.
            foreach (var kv in codes)
                if (string.Equals(kv.Value, formatCode, StringComparison.OrdinalIgnoreCase)) return kv.Key;
            return -1;
        }

        /// <summary>The built-in format of an id (General for an unknown id); the culture is the one its text is meant for.</summary>
        public static NumberFormat GetBuiltInNumberFormat(int id, CultureInfo culture)
        {
            // An id with no entry, such as 30 or -1, yields NumberFormat.General, never null.
            return codes.TryGetValue(id, out var code) ? new NumberFormat(id, code) : NumberFormat.General;
        }

        public static NumberFormat GetBuiltInNumberFormat(int id) => GetBuiltInNumberFormat(id, null);

        /// <summary>The formatter of a built-in format in the workbook's culture.</summary>
        public static IFormatter GetBuiltInFormatter(Workbook workbook, int id) => GetBuiltInNumberFormat(id, null).GetFormatter(workbook, null);

        /// <summary>
        /// The culture goes both to the lookup and to GetFormatter.
        /// </summary>
        public static IFormatter GetBuiltInFormatter(Workbook workbook, int id, CultureInfo culture) => GetBuiltInNumberFormat(id, culture).GetFormatter(workbook, culture);

        /// <summary>The format of a predefined kind (percent...).</summary>
        public static NumberFormat GetPredefinedNumberFormat(PredefinedNumberFormats kind)
        {
            // Currency gives id 7, the dollar format with two decimals. Comma gives 43, the
            // accounting layout with two decimals. Date gives 14 (m/d/yyyy), Time gives 21
            // (h:mm:ss) and Text gives 49 ("@"). Any other kind gives General.
            switch (kind)
            {
                case PredefinedNumberFormats.Percent: return GetBuiltInNumberFormat(9);
                case PredefinedNumberFormats.Currency: return GetBuiltInNumberFormat(7);
                case PredefinedNumberFormats.Comma: return GetBuiltInNumberFormat(43);
                case PredefinedNumberFormats.Date: return GetBuiltInNumberFormat(14);
                case PredefinedNumberFormats.Time: return GetBuiltInNumberFormat(21);
                case PredefinedNumberFormats.Text: return GetBuiltInNumberFormat(49);
                default: return NumberFormat.General;
            }
        }
    }
}
