namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>A run of a shape's text.</summary>
    public interface ITextRange
    {
        string Text { get; set; }
    }
}
