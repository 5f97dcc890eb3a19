namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The text of a shape and how it overflows the shape.</summary>
    public interface ITextFrame
    {
        ITextRange TextRange { get; }

        bool HorizontalOverflow { get; set; }

        bool VerticalOverflow { get; set; }
    }
}
