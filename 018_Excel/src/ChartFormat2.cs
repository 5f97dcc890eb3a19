using System.Collections.Generic;

/// <summary>
/// The built-in number formats a chart record names by index (the ifmt of BRAI and IFMTRECORD):
/// indexes 0 to 49 stand for fixed format codes; a higher index names a format of the workbook.
/// </summary>
internal static class ChartFormat2
{
    private static readonly Dictionary<int, string> builtIn = new Dictionary<int, string>
    {
        { 0, "General" },
        { 1, "0" },
        { 2, "0.00" },
        { 3, "#,##0" },
        { 4, "#,##0.00" },
        { 9, "0%" },
        { 10, "0.00%" },
        { 11, "0.00E+00" },
        { 12, "# ?/?" },
        { 13, "# ??/??" },
        { 14, "m/d/yyyy" },
        { 15, "d-mmm-yy" },
        { 16, "d-mmm" },
        { 17, "mmm-yy" },
        { 18, "h:mm AM/PM" },
        { 19, "h:mm:ss AM/PM" },
        { 20, "h:mm" },
        { 21, "h:mm:ss" },
        { 22, "m/d/yyyy h:mm" },
        { 37, "#,##0 ;(#,##0)" },
        { 38, "#,##0 ;[Red](#,##0)" },
        { 39, "#,##0.00;(#,##0.00)" },
        { 40, "#,##0.00;[Red](#,##0.00)" },
        { 45, "mm:ss" },
        { 46, "[h]:mm:ss" },
        { 47, "mmss.0" },
        { 48, "##0.0E+0" },
        { 49, "@" },
    };

    /// <summary>The format code of a built-in number format index; null for an index that is not built in.</summary>
    public static string ToFormatCode(int index)
    {
        string code;
        return builtIn.TryGetValue(index, out code) ? code : null;
    }

    /// <summary>The built-in number format index of a format code; -1 for a code that is not built in.</summary>
    public static int FromFormatCode(string code)
    {
        foreach (KeyValuePair<int, string> format in builtIn)
        {
            if (format.Value == code)
                return format.Key;
        }
        return -1;
    }
}
