namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Marks a cell type whose editor takes a date and time value, so the view can enter the
    /// current time into it.
    /// </summary>
    public interface IDateTimeFormatSupport
    {
    }
}
