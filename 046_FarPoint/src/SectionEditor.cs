using System.Windows.Forms;

/// <summary>
/// The editor of one section (left, center or right) of a header or footer in the page setup
/// dialog: a rich text cell editor at 100 % zoom that holds several lines of code text, whose runs
/// carry the fonts the section prints with.
/// </summary>
internal class SectionEditor : CellEditorTextBox
{
    public SectionEditor() : base(1f)
    {
        Multiline = true;
        WordWrap = true;
        ScrollBars = RichTextBoxScrollBars.Vertical;
    }
}
