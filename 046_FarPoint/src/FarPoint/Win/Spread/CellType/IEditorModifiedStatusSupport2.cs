namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// An editor control whose changed state the sheet can also set (for example to mark it
    /// unchanged after it put the formula bar text into it).
    /// </summary>
    public interface IEditorModifiedStatusSupport2 : IEditorModifiedStatusSupport
    {
        /// <summary>
        /// Sets whether the value of the editor counts as changed.
        /// </summary>
        void SetModified(bool modified);
    }
}
