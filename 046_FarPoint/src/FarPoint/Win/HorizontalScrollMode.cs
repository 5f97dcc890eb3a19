namespace FarPoint.Win
{
    /// <summary>
    /// How the grid scrolls sideways: by whole columns, by pixels, by pixels that come to rest on
    /// a column edge, or by pixels in steps of several lines (the counterpart of VerticalScrollMode).
    /// </summary>
    public enum HorizontalScrollMode
    {
        Column,
        Pixel,
        PixelAndColumn,
        PixelEnhanced
    }
}
