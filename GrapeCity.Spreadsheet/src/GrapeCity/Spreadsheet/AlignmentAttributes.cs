using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The parts of an <see cref="Alignment"/> that are set. The HorizontalAlignment* values also name the
    /// horizontal value itself (set and equal to left, center or right).
    /// </summary>
    [Flags]
    public enum AlignmentAttributes
    {
        None = 0,
        HAlignment = 1,
        VAlignment = 2,
        WrapText = 4,
        ShrinkToFit = 8,
        TextRotation = 16,
        Indent = 32,
        HorizontalAlignmentLeft = 64,
        HorizontalAlignmentCenter = 128,
        HorizontalAlignmentRight = 256,
        All = HAlignment | VAlignment | WrapText | ShrinkToFit | TextRotation | Indent,
    }
}
