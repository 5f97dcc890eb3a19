using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Printing;

/// <summary>
/// The page setup dialog's reading of a section's code text: like the text parser, but a picture
/// code is left out of the result and only noted (IsPictureExist), so the dialog can tell whether a
/// section shows a picture and take the code out of it.
/// </summary>
internal class HeaderFooterTextParser : TextHeaderFooterParser
{
    public HeaderFooterTextParser(IWorkbook workbook, string text, bool keepCodes)
        : base(workbook, text, keepCodes)
    {
    }

    /// <summary>
    /// Whether a parsed section holds a picture code.
    /// </summary>
    public bool IsPictureExist { get; private set; }

    protected override void Append(Codes code)
    {
        if (code == Codes.Picture)
        {
            IsPictureExist = true;
            return;
        }

        base.Append(code);
    }
}
