namespace FarPoint.Win
{
    /// <summary>
    /// Where the text of a button stands relative to its picture.
    /// </summary>
    public enum ButtonTextAlign
    {
        TextBottomPictTop,
        TextTopPictBottom,
        TextLeftPictRight,
        TextRightPictLeft
    }
}
