namespace GrapeCity.Spreadsheet
{
    /// <summary>The fill of a range or a style as programs change it.</summary>
    public interface IInterior
    {
        /// <summary>The fill colour (the background of a solid fill).</summary>
        Color Color { get; set; }

        PatternType Pattern { get; set; }

        Color PatternColor { get; set; }

        GradientFillEffect Gradient { get; }

        /// <summary>Sets the whole fill (pattern, colours or gradient).</summary>
        void ApplyInterior(Fill fill);
    }
}
