namespace FarPoint.Win.Spread
{
    public partial class RalraNo
    {
        /// <summary>Set by the shape editor while it handles a mouse-down on a shape (saved and restored around re-entrant handlers).</summary>
        internal bool isHandlingShapeMouseDown;

        /// <summary>Set by the shape editor while a click on a shape updates the shape selection.</summary>
        internal bool isProcessingShapeMouse;

        /// <summary>Set by the shape editor while Tab steps the selection through the shapes of a sheet.</summary>
        internal bool suppressDrawingSelectionChange;
    }
}
