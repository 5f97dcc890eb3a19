namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// An editor control that tells whether the user changed the value it edits since editing
    /// began, so that the sheet keeps the cell value when nothing changed.
    /// </summary>
    public interface IEditorModifiedStatusSupport
    {
        /// <summary>
        /// Gets whether the value of the editor was changed since editing began.
        /// </summary>
        bool Modified { get; }
    }
}
