/*
 * Snapshots a shape's format into fields with Capture, and ApplyTo writes those fields onto a
 * shape. The same groups are handled in the same order each way: brush and pen, lock and print
 * flags, placement, fill and line formats, the text frame's settings, and a cell note's rich text.
 * Applying a snapshot taken from the same shape puts back the values it had when captured.
 */
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The format of a shape as its format dialog sets it (fill, line, text frame, protection, placement; a note box's rich text),
    /// taken from one shape and given to another (or back to the same one on undo).
    /// </summary>
    internal sealed class ShapeFormat
    {
        private Brush brush;
        private Pen pen;
        private bool locked, lockedText, printObject, lockAspectRatio;
        private Placement placement;
        private bool fillVisible, lineVisible;
        private Color fillBack, fillFore, lineFore;
        private double lineWeight;
        private bool autoSize, autoMargins, horizontalOverflow, verticalOverflow;
        private TextOrientation orientation;
        private HorizontalAlignment horizontalAlignment;
        private VerticalAlignment verticalAlignment;
        private double marginLeft, marginTop, marginRight, marginBottom;
        /// <summary>
        /// Null unless the captured shape was a cell note with a comment.
        /// </summary>
        private RichText noteText;

        public static ShapeFormat Capture(Shape s)
        {
            // The object initializer reads the shape-level values. The null-conditional chain
            // leaves noteText null for a shape that is not a CellNote, or for a note without a
            // comment.
            var f = new ShapeFormat
            {
                brush = s.Brush, pen = s.Pen, locked = s.Locked, lockedText = s.LockedText, printObject = s.PrintObject,
                lockAspectRatio = s.LockAspectRatio, placement = s.Placement,
                fillVisible = s.FillFormat.Visible, fillBack = s.FillFormat.BackColor, fillFore = s.FillFormat.ForeColor,
                lineVisible = s.LineFormat.Visible, lineFore = s.LineFormat.ForeColor, lineWeight = s.LineFormat.Weight,
                noteText = (s as CellNote)?.Comment?.RichText,
            };
            // The frame is dereferenced directly, so s.Frame must not be null.
            var t = s.Frame;
            f.autoSize = t.AutoSize;
            f.autoMargins = t.AutoMargins;
            f.horizontalOverflow = t.HorizontalOverflow;
            f.verticalOverflow = t.VerticalOverflow;
            f.orientation = t.Orientation;
            f.horizontalAlignment = t.HorizontalAlignment;
            f.verticalAlignment = t.VerticalAlignment;
            f.marginLeft = t.MarginLeft;
            f.marginTop = t.MarginTop;
            f.marginRight = t.MarginRight;
            f.marginBottom = t.MarginBottom;
            return f;
        }

        /// <summary>
        /// Writes every captured field, including false flags and zero margins, so the target ends
        /// up with the snapshot's values rather than a merge with its own. s.Frame must not be null
        /// here either.
        /// </summary>
        public void ApplyTo(Shape s)
        {
            s.Brush = brush;
            s.Pen = pen;
            s.Locked = locked;
            s.LockedText = lockedText;
            s.PrintObject = printObject;
            s.LockAspectRatio = lockAspectRatio;
            s.Placement = placement;
            s.FillFormat.Visible = fillVisible;
            s.FillFormat.BackColor = fillBack;
            s.FillFormat.ForeColor = fillFore;
            s.LineFormat.Visible = lineVisible;
            s.LineFormat.ForeColor = lineFore;
            s.LineFormat.Weight = lineWeight;
            var t = s.Frame;
            t.AutoSize = autoSize;
            t.AutoMargins = autoMargins;
            t.HorizontalOverflow = horizontalOverflow;
            t.VerticalOverflow = verticalOverflow;
            t.Orientation = orientation;
            t.HorizontalAlignment = horizontalAlignment;
            t.VerticalAlignment = verticalAlignment;
            t.MarginLeft = marginLeft;
            t.MarginTop = marginTop;
            t.MarginRight = marginRight;
            t.MarginBottom = marginBottom;
            // Rich text is written only when some was captured and the target is a note with a
            // comment. So applying a plain shape's format to a note keeps that note's text.
            if (noteText != null && s is CellNote n && n.Comment != null) n.Comment.RichText = noteText;
        }
    }
}
