using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The box that shows a cell's note, with a line to the cell.</summary>
    public class CellNote : Shape
    {
        public CellNote(WorksheetDrawing drawing, Comment comment)
            : base(drawing, ShapeType.CellNote)
        {
            Comment = comment;
            Visible = comment?.Visible ?? false;
        }

        public Comment Comment { get; }

        /// <summary>True when the note shows all the time, not only under the mouse.</summary>
        public bool PermanentVisible
        {
            get => Comment?.Visible ?? false;
            set { if (Comment != null) Comment.Visible = value; }
        }

        /// <summary>True while the mouse is over the note's cell.</summary>
        public bool IsHovering { get; set; }

        /// <summary>True while a hidden note shows because of the mouse or editing.</summary>
        public bool IsHiddenCommentDisplayed => !PermanentVisible && (IsHovering || IsEditingText);
    }
}
