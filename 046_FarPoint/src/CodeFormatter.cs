using System.Globalization;
using System.Text;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// Writes the header/footer code text of one field ("&amp;P" for the page number) or of one font
/// ("&amp;\"Arial,Bold\"&amp;12&amp;KFF0000&amp;U..." for the attributes the font sets), the way the
/// page setup dialog inserts it into a section. CenterCode is the result.
/// </summary>
internal class CodeFormatter
{
    private readonly string code;

    public CodeFormatter(IWorkbook workbook, HeaderFooterParser.Codes code)
    {
        this.code = TextHeaderFooterParser.CodeText(code);
    }

    public CodeFormatter(IWorkbook workbook, ref Font font)
    {
        StringBuilder sb = new StringBuilder();
        if (font.IsSet(FontAttributes.Name) || font.IsSet(FontAttributes.Bold) || font.IsSet(FontAttributes.Italic))
        {
            string style = font.Bold && font.Italic ? "Bold Italic" : font.Bold ? "Bold" : font.Italic ? "Italic" : "Regular";
            // "-" keeps the current font name and changes only the style.
            sb.Append("&\"").Append(font.IsSet(FontAttributes.Name) && !string.IsNullOrEmpty(font.Name) ? font.Name : "-").Append(',').Append(style).Append('"');
        }

        if (font.IsSet(FontAttributes.Size) && font.Size > 0)
        {
            sb.Append('&').Append(((int)System.Math.Round(font.Size)).ToString(CultureInfo.InvariantCulture));
        }

        if (font.IsSet(FontAttributes.Color) && !font.Color.IsEmpty() && !font.Color.IsAutoColor())
        {
            System.Drawing.Color color = font.Color.ToDrawingColor(workbook as Workbook);
            sb.Append("&K").Append((color.ToArgb() & 0xFFFFFF).ToString("X6", CultureInfo.InvariantCulture));
        }

        if (font.IsSet(FontAttributes.Underline))
        {
            if (font.Underline == UnderlineStyle.Double || font.Underline == UnderlineStyle.DoubleAccounting)
            {
                sb.Append(TextHeaderFooterParser.CodeText(HeaderFooterParser.Codes.DoubleUnderline));
            }
            else if (font.Underline != UnderlineStyle.None)
            {
                sb.Append(TextHeaderFooterParser.CodeText(HeaderFooterParser.Codes.Underline));
            }
        }

        if (font.IsSet(FontAttributes.Strikethrough) && font.Strikethrough)
        {
            sb.Append(TextHeaderFooterParser.CodeText(HeaderFooterParser.Codes.Strikethrough));
        }

        if (font.IsSet(FontAttributes.VerticalAlign))
        {
            if (font.VerticalAlign == VerticalTextAlignment.Superscript)
            {
                sb.Append(TextHeaderFooterParser.CodeText(HeaderFooterParser.Codes.Superscript));
            }
            else if (font.VerticalAlign == VerticalTextAlignment.Subscript)
            {
                sb.Append(TextHeaderFooterParser.CodeText(HeaderFooterParser.Codes.Subscript));
            }
        }

        code = sb.ToString();
    }

    /// <summary>
    /// The code text.
    /// </summary>
    public string CenterCode => code;
}
