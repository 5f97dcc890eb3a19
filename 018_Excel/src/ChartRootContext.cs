using System.Drawing;
using FarPoint.Excel;

/// <summary>
/// What the root of the record tree of a chart gives the blocks below it: the colour palette of
/// the workbook, against which the colour indexes of the chart records are read, the fonts and
/// number formats of the workbook the chart records name by index, and the shape the chart sits in.
/// </summary>
internal interface ChartRootContext
{
    /// <summary>The palette of the workbook, one row of red, green and blue a colour index.</summary>
    byte[,] Palette { get; }

    /// <summary>The shape (position and size) of the chart's drawing object; null for a chart sheet.</summary>
    ExcelShape ChartShape { get; }

    /// <summary>The name of the chart's drawing object.</summary>
    string ShapeName { get; }

    /// <summary>The workbook font of the given FONT index and its colour; null when there is none.</summary>
    Font GetFont(int index, out Color color);

    /// <summary>The FONT index of the given font and colour, added to the workbook fonts when new.</summary>
    int GetFontIndex(Font font, Color color);

    /// <summary>The number format code of the given format index.</summary>
    string GetNumberFormat(short index);

    /// <summary>The format index of the given number format code, added when new.</summary>
    int GetNumberFormatIndex(string formatCode);
}
