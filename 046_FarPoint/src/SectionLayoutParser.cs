using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Printing;
using FarPoint.Win.Spread.CellType;

/// <summary>
/// Lays the code text of a header or footer out into the page setup dialog's three section
/// editors: the text and the codes of each section go to its editor as code text (a code as
/// "&amp;P", an ampersand as "&amp;&amp;"), each run in the font the font codes before it set. Unless
/// append is true, the editors are emptied first.
/// </summary>
internal class SectionLayoutParser : HeaderFooterParser
{
    private readonly SectionEditor left;
    private readonly SectionEditor center;
    private readonly SectionEditor right;
    private readonly bool append;
    private SectionEditor current;

    public SectionLayoutParser(IWorkbook workbook, SectionEditor left, SectionEditor center, SectionEditor right, string text, bool append)
        : base(workbook, text)
    {
        this.left = left;
        this.center = center;
        this.right = right;
        this.append = append;
    }

    protected override void OnStartSection(Section section)
    {
        current = section == Section.Left ? left : section == Section.Center ? center : right;
        if (!append && current != null)
        {
            current.Clear();
        }
    }

    protected override void Append(Codes code)
    {
        AppendText(TextHeaderFooterParser.CodeText(code));
    }

    protected override void AppendText(string value)
    {
        if (current == null || string.IsNullOrEmpty(value))
        {
            return;
        }

        int start = current.TextLength;
        current.Select(start, 0);
        current.SelectedText = value;
        Font font = CurrentFont;
        if (!font.IsEmpty())
        {
            ((IRichTextEditor)current).ApplyFont(font, start, start + value.Length);
        }
    }
}
