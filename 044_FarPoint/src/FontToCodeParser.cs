/*
 * Drives the parser's append callbacks for a single center section, with no source text, to emit
 * either one header/footer code or the codes describing a font, then ends with OnAfterParsing.
 * AppendFont adds size, strikethrough, underline, vertical alignment and non-automatic color codes
 * after the base font output.
 */
using System;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Printing;

internal class FontToCodeParser : TextHeaderFooterParser
{
  public FontToCodeParser(IWorkbook workbook, HeaderFooterParser.Codes code) : base(workbook, null, false)
  {
    this.OnStartSection(HeaderFooterParser.Section.Center);
    this.Append(code);
    this.OnAfterParsing();
  }
  public FontToCodeParser(IWorkbook workbook, ref Font font) : base(workbook, null, false)
  {
    this.OnStartSection(HeaderFooterParser.Section.Center);
    this.AppendFont(ref font);
    this.OnAfterParsing();
  }

  protected override void AppendFont(ref Font font)
  {
    base.AppendFont(ref font);
    // Size is rounded half away from zero, so 10.5 becomes 11 and 10.4 becomes 10.
    int size = (int)Math.Round(font.Size, MidpointRounding.AwayFromZero);
    this.AppendFontSize(size);
    if (font.Strikethrough)
    {
      this.Append(HeaderFooterParser.Codes.Strikethrough);
    }

    if (font.Underline != UnderlineStyle.None)
    {
      // Any underline style other than Single maps to the double-underline code.
      this.Append(font.Underline == UnderlineStyle.Single ? HeaderFooterParser.Codes.Underline : HeaderFooterParser.Codes.DoubleUnderline);
    }

    if (font.VerticalAlign != VerticalTextAlignment.Normal)
    {
      this.Append(font.VerticalAlign == VerticalTextAlignment.Superscript ? HeaderFooterParser.Codes.Superscript : HeaderFooterParser.Codes.Subscript);
    }

    Color color = font.Color;
    if (!color.IsAutoColor())
    {
      color = font.Color;
      this.AppendColor(ref color);
    }
  }
}
