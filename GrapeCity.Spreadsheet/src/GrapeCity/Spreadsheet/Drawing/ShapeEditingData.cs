namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>What a host keeps while the user edits a shape: the kind of editing, the shape, and for a crop the source image.</summary>
    public class ShapeEditingData
    {
        public enum ShapeEditingType
        {
            None = 0,
            SelectDrawingObject = 1,
            EditPoints = 2,
            Crop = 3,
            ShapeText = 4,
        }

        public enum State
        {
            Entering = 0,
            Reverting = 1,
        }

        public enum EditingProcessingState
        {
            None = 0,
            EditingMouseDown = 1,
        }

        public ShapeEditingData(ShapeEditingType editingType, Shape shape)
        {
            EditingType = editingType;
            Shape = shape;
        }

        public ShapeEditingType EditingType { get; set; }

        public Shape Shape { get; set; }

        /// <summary>The picture a crop works on, or null.</summary>
        public Shape SourceImage { get; set; }

        public State CurrentState { get; set; }

        public EditingProcessingState ProcessingState { get; set; }
    }
}
