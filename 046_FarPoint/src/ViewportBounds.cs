/// <summary>
/// The place and size of the workbook window an imported file keeps in its workbook view
/// (xWindow, yWindow, windowWidth, windowHeight, in twips as the file has them) and whether that
/// window is visible, hidden or very hidden.
/// </summary>
internal class ViewportBounds
{
    /// <summary>The left edge of the window (xWindow).</summary>
    internal int Left;

    /// <summary>The top edge of the window (yWindow).</summary>
    internal int Top;

    /// <summary>The width of the window (windowWidth).</summary>
    internal int Width;

    /// <summary>The height of the window (windowHeight).</summary>
    internal int Height;

    /// <summary>
    /// The visibility of the window: Anchor0 visible (the default), Anchor1 hidden, Anchor22 very
    /// hidden.
    /// </summary>
    internal Anchor2 Visibility = Anchor2.Anchor0;
}
