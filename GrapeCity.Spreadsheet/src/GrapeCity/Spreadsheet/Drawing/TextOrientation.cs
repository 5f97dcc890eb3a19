namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>How the text of a shape runs.</summary>
    public enum TextOrientation
    {
        Horizontal = 0,
        /// <summary>Turned to run upward (bottom to top).</summary>
        Upward = 1,
        /// <summary>Turned to run downward (top to bottom).</summary>
        Downward = 2,
        /// <summary>East Asian vertical text.</summary>
        VerticalFarEast = 3,
        /// <summary>Letters stacked one under another.</summary>
        Vertical = 4,
        HorizontalRotatedFarEast = 5,
        /// <summary>Word-art vertical text: letters stacked one under another, laid out by the stacked-text layout.</summary>
        TextVertical = 6,
    }
}
