using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>FontAttributes values as the callers name them.</summary>
    [Flags]
    public enum FontAttributes
    {
        All = 0,
        Bold = 1,
        Color = 2,
        FontSize = 4,
        FontUnderline = 8,
        ForeColor = 16,
        Italic = 32,
        Name = 64,
        Regular = 128,
        Size = 256,
        SizeInPoints = 512,
        Strikethrough = 1024,
        Style = 2048,
        Underline = 4096,
        VerticalAlign = 8192,
    }
}
