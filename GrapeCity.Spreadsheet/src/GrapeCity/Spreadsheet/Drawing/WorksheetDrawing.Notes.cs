using System;
using System.Text.RegularExpressions;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// Where the drawing layer puts the marks and boxes of cell notes, the pictures of camera shapes and the chart of a
    /// chart sheet, and how it paints the sheet into a picture (see <see cref="StartPaintingSimulation"/>).
    /// </summary>
    public partial class WorksheetDrawing
    {
        /// <summary>The pixels a note shown under the mouse keeps from its cell's mark.</summary>
        private const double HoverGap = 12;

        /// <summary>The corner of a cell the note mark is drawn in (top right, as in the spreadsheet).</summary>
        protected virtual RectAlignment GetCommentIndicatorPosition(int row, int column) => RectAlignment.TopRight;

        /// <summary>The anchor of the corner of cell (row, column) the note mark is in.</summary>
        public AnchorPoint GetCommentIndicatorPoint(int row, int column, double zoom, bool applyDisplayFormulas)
        {
            switch (GetCommentIndicatorPosition(row, column))
            {
                case RectAlignment.TopLeft: return new AnchorPoint(row, 0, column, 0);
                case RectAlignment.BottomLeft: return new AnchorPoint(row + 1, 0, column, 0);
                case RectAlignment.BottomRight: return new AnchorPoint(row + 1, 0, column + 1, 0);
                default: return new AnchorPoint(row, 0, column + 1, 0);
            }
        }

        /// <summary>Where (pixels at the zoom: -1 = the context's) the mark of a note's cell is, the point its box's line starts at.</summary>
        public virtual Point GetCommentIndicatorLocation(IDrawingContext context, CellNote cellNote, double zoomFactor = -1.0, bool applyDisplayFormulas = true)
        {
            double zoom = zoomFactor == -1.0 ? context?.ZoomScale ?? 1.0 : zoomFactor;
            var comment = cellNote?.Comment;
            if (comment == null) return Point.Empty;
            var anchor = GetCommentIndicatorPoint(comment.Row, comment.Column, zoom, applyDisplayFormulas);
            double sdx = applyDisplayFormulas && Worksheet.View.DisplayFormulas ? zoom * 2 : zoom;
            GetDistance(AnchorPoint.Origin, anchor, out double x, out double y, sdx, zoom);
            return new Point(x, y);
        }

        /// <summary>The box of a hidden note while the mouse is over its cell: its size, beside the cell's mark.</summary>
        public Rectangle GetHoveringCommentRectangle(IDrawingContext context, CellNote cellNote)
        {
            double zoom = context?.ZoomScale ?? 1.0;
            var box = GetRectangleFromAnchorPoints(context, cellNote, Worksheet.View.DisplayFormulas, true, zoom);
            var mark = GetCommentIndicatorLocation(context, cellNote, zoom, true);
            double x = mark.X + HoverGap * zoom, y = Math.Max(0, mark.Y - HoverGap * zoom / 2);
            return new Rectangle(x, y, x + box.Width, y + box.Height);
        }

        /// <summary>The anchors of an object with their offsets as shares (0..1) of their cells' size (for printing at other sizes).</summary>
        public void GetPercentageAnchorPoints(DrawingObject drawingObject, out AnchorPoint start, out AnchorPoint end)
        {
            start = Share(drawingObject.StartAnchorPoint);
            end = Share(drawingObject.EndAnchorPoint);
        }

        private AnchorPoint Share(AnchorPoint a)
        {
            var layout = Worksheet.LayoutManager;
            double h = layout.GetRowHeight(a.Row), w = layout.GetColumnWidth(a.Column);
            return new AnchorPoint(a.Row, h > 0 ? a.RowOffset / h : 0, a.Column, w > 0 ? a.ColumnOffset / w : 0);
        }

        /// <summary>The rectangle a shape is painted in on a context (at its zoom).</summary>
        protected virtual Rectangle GetPaintRectangle(Shape drawingObject, IDrawingContext context)
        {
            return GetRectangleFromAnchorPoints(context, drawingObject, Worksheet.View.DisplayFormulas, true, context?.ZoomScale ?? 1.0);
        }

        /// <summary>The size (pixels) of the cells a camera shape pictures.</summary>
        protected virtual Size GetCameraAutoSize(WorksheetReference cameraTargetRange)
        {
            var sheet = cameraTargetRange.Worksheet as Worksheet;
            if (sheet == null) return Size.Empty;
            var r = cameraTargetRange.Range;
            var layout = sheet.LayoutManager;
            return new Size(layout.GetDistance(r.Column, r.Column2 + 1, 1, false), layout.GetDistance(r.Row, r.Row2 + 1, 1, true));
        }

        /// <summary>The text of rich text in RTF (its words without the RTF control words); a host may read the runs' formats too.</summary>
        protected virtual RichText GetRichText(string rtf)
        {
            if (string.IsNullOrEmpty(rtf)) return new RichText(string.Empty);
            string text = Regex.Replace(rtf, @"\\par[d]?\b ?", "\n");
            text = Regex.Replace(text, @"\{\\\*[^{}]*\}|\{\\(fonttbl|colortbl|stylesheet)[^{}]*(\{[^{}]*\}[^{}]*)*\}", string.Empty);
            text = Regex.Replace(text, @"\\'([0-9a-fA-F]{2})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
            text = Regex.Replace(text, @"\\[a-zA-Z]+-?\d* ?|[{}]", string.Empty);
            return new RichText(text.Trim('\r', '\n'));
        }

        /// <summary>The size (pixels at <paramref name="zoom"/>) of the chart of a chart sheet: its frame's, or none without a chart.</summary>
        protected void GetBoundsForChartSheet(double zoom, out double width, out double height)
        {
            var chart = GetChartContainer();
            var r = chart == null ? Rectangle.Empty : GetRectangleFromAnchorPoints(null, chart, false, true, zoom);
            width = r.Width;
            height = r.Height;
        }

        /// <summary>True while a new shape is drawn by dragging a rectangle.</summary>
        protected virtual bool IsSelectingDrawingObjectRectangle() => ShapeEditingData?.EditingType == ShapeEditingData.ShapeEditingType.SelectDrawingObject;

        /// <summary>
        /// Starts painting the sheet into a picture: the selection of objects (and their frames) is put aside until
        /// <see cref="StopPaintingSimulation"/> is given what this returns.
        /// </summary>
        public object StartPaintingSimulation()
        {
            var kept = selected.ToArray();
            foreach (var o in kept) o.SetSelected(false);
            selected.Clear();
            return kept;
        }

        /// <summary>Ends painting into a picture: the selection put aside comes back.</summary>
        public void StopPaintingSimulation(object state)
        {
            if (!(state is DrawingObject[] kept)) return;
            foreach (var o in kept)
                if (o.Root.WorksheetDrawing == this && !selected.Contains(o)) { selected.Add(o); o.SetSelected(true); }
        }
    }
}
