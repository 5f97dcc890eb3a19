namespace FarPoint.Win
{
    /// <summary>
    /// The outline drawn for each tab of a tab strip.
    /// </summary>
    public enum DefaultTabShape
    {
        Angled,
        Square,
        Rounded
    }
}
