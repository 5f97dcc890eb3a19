using System;
using System.Windows.Forms;
using System.Drawing;
using System.Security;
using System.Security.Permissions;
using FarPoint.Win.Spread;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Printing;

/// <summary>
/// Represents the parser for header and footer text in the Page Setup dialog box.
/// </summary>
internal class SheetHeaderFooterParser : GrapeCity.Spreadsheet.Printing.TextHeaderFooterParser
{
    /// <summary>
    /// Needed for the sheet name code; the base class only knows the workbook.
    /// </summary>
    private GrapeCity.Spreadsheet.IWorksheet worksheet;
    /// <summary>
    /// Creates a new instance of the <see cref="SheetHeaderFooterParser"/>class using the specified spreadsheet.
    /// </summary>
    /// <param name="sheet">The spreadsheet to use.</param>
    /// <param name="s">The text to parse.</param>
    public SheetHeaderFooterParser(IWorksheet sheet, string s) : base(sheet.Workbook, s, false)
    {
        worksheet = sheet;
    }
    /// <summary>
    /// Appends the specified character to the parsed text and control codes.
    /// </summary>
    /// <param name="code">The character to append.</param>
    protected override void Append(HeaderFooterParser.Codes code)
    {
        switch (code)
        {

            case HeaderFooterParser.Codes.CurrentDate:
                AppendDate(DateTime.Today);
                break;

            case HeaderFooterParser.Codes.CurrentTime:
                AppendTimeOfDay(DateTime.Now.TimeOfDay);
                break;

            case HeaderFooterParser.Codes.FileName:
                AppendText(Workbook.Name);
                break;

            case HeaderFooterParser.Codes.SheetName:
                AppendText(worksheet.Name);
                break;
            case HeaderFooterParser.Codes.PageNumber:
                // The preview always shows page 1; there is no real page count while the dialog is
                // open.
                AppendPageNumber(1);
                break;

            case HeaderFooterParser.Codes.Ampersand:
                AppendText("&");
                break;

            case HeaderFooterParser.Codes.QuestionMark:
                AppendText("?");
                break;

            case HeaderFooterParser.Codes.FilePath:
                var filepath = Workbook.Path;
                // An empty or null path appends nothing, so the preview shows no folder rather
                // than a lone separator.
                if (!string.IsNullOrEmpty(filepath))
                {
                    char ch = System.IO.Path.DirectorySeparatorChar;
                    // A trailing separator is added only when missing, so "C:\Docs" and "C:\Docs\"
                    // both preview as "C:\Docs\".
                    if (filepath[filepath.Length - 1] != ch)
                    {
                        filepath += ch;
                    }
                    AppendText(filepath);
                }
                break;

            // These formatting codes are consumed with no output, so the preview text stays plain
            // and the code letters do not leak into it as text.
            case HeaderFooterParser.Codes.DoubleUnderline:
            case HeaderFooterParser.Codes.Strikethrough:
            case HeaderFooterParser.Codes.Underline:
            case HeaderFooterParser.Codes.Superscript:
            case HeaderFooterParser.Codes.Subscript:
                break;
            // Codes not handled here fall back to the base parser, which decides their text.
            default:
                base.Append(code);
                break;
        }

    }
    /// <summary>
    /// Ignores the color of the selected character; the preview text is not colored.
    /// </summary>
    /// <param name="color">The color to ignore.</param>
    protected override void AppendColor(ref GrapeCity.Spreadsheet.Color color)
    {
    }
    /// <summary>
    /// Ignores the font of the selected character; the preview text keeps its font.
    /// </summary>
    /// <param name="font">The font to ignore.</param>
    protected override void AppendFont(ref GrapeCity.Spreadsheet.Font font)
    {
    }
    /// <summary>
    /// Ignores the font size of the selected characters; the preview text keeps its size.
    /// </summary>
    /// <param name="fontSize">The font size to ignore.</param>
    protected override void AppendFontSize(int fontSize)
    {
    }
    private void AppendPageNumber(int pageIndex)
    {
        AppendText(pageIndex.ToString());
    }
    private void AppendDate(DateTime value)
    {
        // The current culture's short date pattern is used, so the sample matches the user's
        // regional settings.
        AppendText(value.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern));
    }
    private void AppendTimeOfDay(TimeSpan value)
    {
        // The time of day is added to today's midnight so it can be formatted with the culture's
        // short time pattern; 14:05 becomes a DateTime at 14:05 today.
        var timeofday = DateTime.Today.Add(value);
        AppendText(timeofday.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern));
    }

}
