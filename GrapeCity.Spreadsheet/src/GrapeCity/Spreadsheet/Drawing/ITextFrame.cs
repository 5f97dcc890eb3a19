namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The text of a shape and how it overflows the shape.</summary>
    public interface ITextFrame
    {
        ITextRange TextRange { get; }

        bool HorizontalOverflow { get; set; }

        bool VerticalOverflow { get; set; }

        /// <summary>True when the shape sizes itself to its text.</summary>
        bool AutoSize { get; set; }

        TextOrientation Orientation { get; set; }

        HorizontalAlignment HorizontalAlignment { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }

        /// <summary>True when the margins are the default ones (the Margin* values are then not used).</summary>
        bool AutoMargins { get; set; }

        /// <summary>The space (points) between the shape's edges and its text.</summary>
        double MarginLeft { get; set; }

        double MarginTop { get; set; }

        double MarginRight { get; set; }

        double MarginBottom { get; set; }
    }
}
