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

        /// <summary>
        /// Where the line from the cell (<paramref name="cellPoint"/>, the cell's corner) meets the note box laid out in
        /// <paramref name="box"/>: the point of the box's outline nearest the cell; from inside the box, its near side
        /// (the right side in a right-to-left sheet, else the left).
        /// </summary>
        public Point GetStartPointLocation(ref Point cellPoint, Rectangle box, bool rightToLeft)
        {
            double x = System.Math.Min(System.Math.Max(cellPoint.X, box.Left), box.Right);
            double y = System.Math.Min(System.Math.Max(cellPoint.Y, box.Top), box.Bottom);
            bool inside = cellPoint.X > box.Left && cellPoint.X < box.Right && cellPoint.Y > box.Top && cellPoint.Y < box.Bottom;
            if (inside) x = rightToLeft ? box.Right : box.Left;
            return new Point(x, y);
        }

        /// <summary>True while a hidden note shows because of the mouse or editing.</summary>
        public bool IsHiddenCommentDisplayed => !PermanentVisible && (IsHovering || IsEditingText);
    }
}
