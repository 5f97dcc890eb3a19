using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.API.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>What a host keeps while the user edits a shape: the kind of editing, the shape, and for a crop the source image.</summary>
    public class ShapeEditingData
    {
        public enum ShapeEditingType
        {
            None = 0,
            /// <summary>A new shape drawn by dragging a rectangle.</summary>
            SelectDrawingObject = 1,
            /// <summary>The points (nodes) of a free-form shape.</summary>
            EditPoints = 2,
            /// <summary>A picture cropped: the picture is the target, its whole image the source.</summary>
            Crop = 3,
            /// <summary>The text of a shape.</summary>
            ShapeText = 4,
            /// <summary>The shape as a whole (selected, about to be acted on).</summary>
            Shape = 5,
            Move = 6,
            Resize = 7,
            Rotate = 8,
            /// <summary>An adjust handle (the yellow diamond) of a shape dragged.</summary>
            Adjust = 9,
            /// <summary>Shapes dragged to another place or sheet (drag and drop).</summary>
            Drag = 10,
            /// <summary>A free-form drawn point by point (or scribbled).</summary>
            Drawing = 11,
            /// <summary>Picture effects applied in a preview.</summary>
            ApplyingEffects = 12,
            /// <summary>The background of a picture being removed.</summary>
            BackgroundRemoval = 13,
            /// <summary>The formula of a shape being typed: the references it names are tracked on the sheet.</summary>
            TrackFormula = 14,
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

        /// <summary>The steps of a crop drag kept in <see cref="ProcessingState"/>.</summary>
        public static class ProcessingEditState
        {
            public const int None = 0;

            /// <summary>Another object than the cropped picture is dragged (its source image, the shadow): only the crop frame moves.</summary>
            public const int ProcessingShadow = 1;

            /// <summary>The cropped picture itself is dragged: the picture moves, the crop frame stays.</summary>
            public const int ProcessingDetermine = 2;
        }

        public ShapeEditingData(ShapeEditingType editingType, Shape shape)
        {
            EditingType = editingType;
            Shape = shape;
        }

        /// <summary>For the editing state of a host (which keeps more in its own type).</summary>
        protected ShapeEditingData(ShapeEditingType editingType)
            : this(editingType, null)
        {
        }

        public ShapeEditingType EditingType { get; set; }

        public Shape Shape { get; set; }

        /// <summary>The picture a crop works on, or null.</summary>
        public Shape SourceImage { get; set; }

        /// <summary>The picture being cropped (the one the crop is applied to), or null.</summary>
        public Picture TargetPicture { get; set; }

        /// <summary>The rectangle (zoom 1) the whole source image of the cropped picture covers.</summary>
        public Rectangle SourceImageRect { get; set; }

        public State CurrentState { get; set; }

        /// <summary>The step an action is at (0 none; the shape editor numbers its own steps: 1 started, 2 done).</summary>
        public int ProcessingState { get; set; }

        /// <summary>The builder holding the paths of the free-form whose points are edited (or drawn), or null.</summary>
        public FreeFormBuilder Builder { get; set; }

        /// <summary>True while the points (nodes) of a shape are edited.</summary>
        public bool IsEditingShapeNodes => EditingType == ShapeEditingType.EditPoints;

        /// <summary>The path and node selected while points are edited (-1: none).</summary>
        public int SelectedPathIndex { get; set; } = -1;

        public int SelectedNodeIndex { get; set; } = -1;

        /// <summary>Forgets what was measured while editing (the selected node too with <paramref name="clearAll"/>).</summary>
        public virtual void ClearCache(bool clearAll)
        {
            if (clearAll)
            {
                SelectedPathIndex = -1;
                SelectedNodeIndex = -1;
            }
        }
    }
}
