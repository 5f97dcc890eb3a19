namespace BRASATEC.Shared.ReportGrid.Abstractions
{
    /// <summary>
    /// How a written value is held in its cell.
    /// </summary>
    public enum ReportGridContentType
    {
        /// <summary>
        /// Shown as text; numbers are formatted with the precision given.
        /// </summary>
        Text
    }
}
