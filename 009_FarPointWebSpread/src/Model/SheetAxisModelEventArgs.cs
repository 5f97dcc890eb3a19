namespace FarPoint.Web.Spread.Model
{
    public enum SheetAxisOrientation
    {
        Horizontal,
        Vertical
    }
    
    /// <summary>
    /// Kinds of change an axis model can report.
    /// </summary>
    public enum SheetAxisModelEventType
    {
        LayoutItemsUpdated,
        AppearanceItemsUpdated,
        ItemsAdded,
        ItemsRemoved,
        ModelUpdated
    }
}
