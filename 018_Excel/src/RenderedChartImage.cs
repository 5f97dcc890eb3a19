/// <summary>
/// A picture of the binary drawing (an image cell's picture): when it is a link, the cell (row,
/// column, sheet) whose picture it is, so that later pictures of that cell reuse the stored one.
/// </summary>
internal class RenderedChartImage
{
    public bool IsLink;
    public int Row;
    public int Column;
    public int Sheet;
}
