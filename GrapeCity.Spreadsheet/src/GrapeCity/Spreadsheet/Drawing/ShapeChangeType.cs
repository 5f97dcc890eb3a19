/*
 * Kinds of change a shape reports to the UI manager in its shape events.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>ShapeChangeType values as the callers name them.</summary>
    public enum ShapeChangeType
    {
        Add = 0,
        Deselect = 1,
        Dispose = 2,
        Moved = 3,
        NameChanged = 4,
        Select = 5,
        SelectionChanged = 6,
        /// <summary>
        /// SetRotation sends this when notify is set, so the sheet repaints the turned shape.
        /// </summary>
        ShapeUpdated = 7,
        SheetBoundShape = 8,
        Remove = 9,
    }
}
