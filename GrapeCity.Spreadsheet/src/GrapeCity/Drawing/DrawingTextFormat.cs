using System;

namespace GrapeCity.Drawing
{
    /// <summary>DrawingTextFormat values as the callers name them.</summary>
    [Flags]
    public enum DrawingTextFormat
    {
        Default = 0,
        Bottom = 1,
        Center = 2,
        HorizontalCenter = 4,
        PathEllipsis = 8,
        Right = 16,
        VerticalCenter = 32,
        VerticalText = 64,
        WordBreak = 128,
    }
}
