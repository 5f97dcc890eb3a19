namespace FarPoint.Win
{
    /// <summary>
    /// Horizontal alignment of text and pictures.
    /// </summary>
    public enum HorizontalAlignment : short
    {
        Left = 0,
        Right = 1,
        Center = 2,
        Justify = 3,
        Distributed = 4
    }
}
