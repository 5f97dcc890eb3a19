using System;
using FarPoint.Win.DPISupporting;
using GrapeCity.Spreadsheet;

/// <summary>
/// The extent a page (chart) sheet takes in a pane: the paper as <see cref="ShapeResolver"/> lays it
/// out there (fitted or at the sheet's scale, centred, at least the content padding from the top
/// left) plus the padding kept after it. The view's scroll bars of a page sheet range over it.
/// </summary>
internal static class CellSizeCalculator
{
    /// <summary>
    /// The width and height, in pixels, of the content of a page sheet shown in a pane of
    /// <paramref name="paneWidth"/> by <paramref name="paneHeight"/> pixels.
    /// </summary>
    internal static GrapeCity.Drawing.Size MeasureFittedContent(Worksheet worksheet, int paneWidth, int paneHeight)
    {
        GrapeCity.Drawing.Rectangle paper = ShapeResolver.PaperAnchorPoint(worksheet, paneWidth, paneHeight);
        float scale = DPIUtils.ScaleFactor;
        double width = paper.X + Math.Max(0.0, paper.Width) + (int)(ShapeResolver.ContentPadding.Right * scale);
        double height = paper.Y + Math.Max(0.0, paper.Height) + (int)(ShapeResolver.ContentPadding.Bottom * scale);
        return new GrapeCity.Drawing.Size(width, height);
    }
}
