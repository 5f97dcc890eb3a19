using System;
using System.Collections.Generic;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Number formats of an Excel file as the grid's charts and cells take them: the built-in formats
/// by id, label formatters of chart labels and axes, and the names of series.
/// </summary>
internal static class ChartUtility
{
    /// <summary>Excel's built-in number formats (en-US) by id; ids with no built-in format are missing.</summary>
    private static readonly Dictionary<int, string> BuiltInFormats = new Dictionary<int, string>
    {
        { 0, "General" }, { 1, "0" }, { 2, "0.00" }, { 3, "#,##0" }, { 4, "#,##0.00" },
        { 5, "\"$\"#,##0_);(\"$\"#,##0)" }, { 6, "\"$\"#,##0_);[Red](\"$\"#,##0)" },
        { 7, "\"$\"#,##0.00_);(\"$\"#,##0.00)" }, { 8, "\"$\"#,##0.00_);[Red](\"$\"#,##0.00)" },
        { 9, "0%" }, { 10, "0.00%" }, { 11, "0.00E+00" }, { 12, "# ?/?" }, { 13, "# ??/??" },
        { 14, "m/d/yyyy" }, { 15, "d-mmm-yy" }, { 16, "d-mmm" }, { 17, "mmm-yy" }, { 18, "h:mm AM/PM" },
        { 19, "h:mm:ss AM/PM" }, { 20, "h:mm" }, { 21, "h:mm:ss" }, { 22, "m/d/yyyy h:mm" },
        { 37, "#,##0_);(#,##0)" }, { 38, "#,##0_);[Red](#,##0)" }, { 39, "#,##0.00_);(#,##0.00)" },
        { 40, "#,##0.00_);[Red](#,##0.00)" },
        { 41, "_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)" },
        { 42, "_(\"$\"* #,##0_);_(\"$\"* (#,##0);_(\"$\"* \"-\"_);_(@_)" },
        { 43, "_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)" },
        { 44, "_(\"$\"* #,##0.00_);_(\"$\"* (#,##0.00);_(\"$\"* \"-\"??_);_(@_)" },
        { 45, "mm:ss" }, { 46, "[h]:mm:ss" }, { 47, "mm:ss.0" }, { 48, "##0.0E+0" }, { 49, "@" },
    };

    /// <summary>The built-in format of an id, or null when the id has none.</summary>
    internal static string GetBuiltInFormat(int formatId)
    {
        string format;
        return BuiltInFormats.TryGetValue(formatId, out format) ? format : null;
    }

    /// <summary>The format code of a format: its own code when given, else the built-in one of its id (General when none).</summary>
    private static string ResolveFormat(int formatId, string formatCode)
    {
        if (!string.IsNullOrEmpty(formatCode))
            return formatCode;
        return GetBuiltInFormat(formatId) ?? "General";
    }

    /// <summary>True when a format code is General (case ignored).</summary>
    private static bool IsGeneral(string formatCode)
    {
        return string.IsNullOrEmpty(formatCode) || string.Equals(formatCode, "General", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// True when a format code shows a date or time (d, m, y, h, s outside quoted text, escapes and
    /// [..] sections other than elapsed times, and no digit placeholders before them).
    /// </summary>
    internal static bool IsDateFormat(string formatCode)
    {
        if (IsGeneral(formatCode))
            return false;
        for (int i = 0; i < formatCode.Length; i++)
        {
            char c = formatCode[i];
            switch (c)
            {
                case '"':
                    int close = formatCode.IndexOf('"', i + 1);
                    i = close < 0 ? formatCode.Length : close;
                    continue;
                case '\\':
                case '_':
                case '*':
                    i++;
                    continue;
                case '[':
                    int end = formatCode.IndexOf(']', i + 1);
                    string section = end < 0 ? string.Empty : formatCode.Substring(i + 1, end - i - 1).ToLowerInvariant();
                    if (section == "h" || section == "hh" || section == "m" || section == "mm" || section == "s" || section == "ss")
                        return true;
                    i = end < 0 ? formatCode.Length : end;
                    continue;
                case '0':
                case '#':
                case '?':
                    return false;
                case ';':
                    return false;
            }
            switch (char.ToLowerInvariant(c))
            {
                case 'd':
                case 'm':
                case 'y':
                case 'h':
                case 's':
                case 'e':
                    return true;
            }
        }
        return false;
    }

    /// <summary>True when a format code is an accounting format (the built-in ones or a code aligning with _( and * ).</summary>
    internal static bool IsAccountingFormat(int formatId, string formatCode)
    {
        if (formatId >= 41 && formatId <= 44 && string.IsNullOrEmpty(formatCode))
            return true;
        return formatCode != null && formatCode.Contains("_(") && formatCode.Contains("* ");
    }

    /// <summary>
    /// The label formatter of a number format (a format of the grid over its code; null for
    /// General), and whether it is an accounting format. Nothing is reported to the warnings.
    /// </summary>
    internal static void ToLabelFormatter(int formatId, string formatCode, out ILabelFormatter formatter, out bool isAccounting, bool chartMode, ExcelWarningList warnings)
    {
        string code = ResolveFormat(formatId, formatCode);
        isAccounting = IsAccountingFormat(formatId, formatCode);
        formatter = IsGeneral(code) ? null : new GeneralFormatter(code, IsDateFormat(code), chartMode);
    }

    /// <summary>
    /// The format code of a chart label (its own code, else the built-in one of its index), its
    /// label formatter (null for General) and whether negative numbers show red (a [Red] section).
    /// </summary>
    internal static string FormatLabel(int formatIndex, string formatCode, out ILabelFormatter formatter, out bool isNegativeRed, bool chartMode, ExcelWarningList warnings)
    {
        string code = ResolveFormat(formatIndex, formatCode);
        isNegativeRed = code.IndexOf("[Red]", StringComparison.OrdinalIgnoreCase) >= 0;
        formatter = IsGeneral(code) ? null : new GeneralFormatter(code, IsDateFormat(code), chartMode);
        return code;
    }

    /// <summary>
    /// The kind of a series name read from a file: 1 for a name given as text (isText, or a text
    /// that is no formula), 0 for a name that refers to cells (a formula, shown as a point label),
    /// -1 for no name.
    /// </summary>
    internal static int GetNameKind(string text, bool isText)
    {
        if (string.IsNullOrEmpty(text))
            return -1;
        if (isText)
            return 1;
        return text.StartsWith("=", StringComparison.Ordinal) ? 0 : 1;
    }

    /// <summary>
    /// The label of a series name that refers to cells: the reference text without its leading =
    /// and the quotes around a sheet name (='My sheet'!$B$1 gives My sheet!$B$1); empty for no text.
    /// </summary>
    internal static string FormatPointLabel(string text)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;
        string label = text.StartsWith("=", StringComparison.Ordinal) ? text.Substring(1) : text;
        int bang = label.LastIndexOf('!');
        if (bang > 1 && label[0] == '\'' && label[bang - 1] == '\'')
            label = label.Substring(1, bang - 2).Replace("''", "'") + label.Substring(bang);
        return label;
    }

    /// <summary>
    /// The cell type of a built-in number format id: a general cell type showing that format
    /// (General for an id with none).
    /// </summary>
    internal static GeneralCellType GetCellType(int numberFormatId)
    {
        var cellType = new GeneralCellType();
        string code = GetBuiltInFormat(numberFormatId);
        if (!IsGeneral(code))
            cellType.FormatString = code;
        return cellType;
    }
}
