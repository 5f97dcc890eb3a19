using System;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>A connector: a line that may join two shapes at their connection sites.</summary>
    public class ConnectionShape : Shape, IConnectorFormat
    {
        public ConnectionShape(WorksheetDrawing drawing)
            : base(drawing, ShapeType.AutoShape)
        {
        }

        public Shape BeginConnectedShape { get; private set; }

        public Shape EndConnectedShape { get; private set; }

        public int BeginConnectionSite { get; private set; }

        public int EndConnectionSite { get; private set; }

        public bool BeginConnected => BeginConnectedShape != null;

        public bool EndConnected => EndConnectedShape != null;

        IShape IConnectorFormat.BeginConnectedShape => BeginConnectedShape;

        IShape IConnectorFormat.EndConnectedShape => EndConnectedShape;

        public void BeginConnect(Shape shape, int site)
        {
            BeginConnectedShape = shape;
            BeginConnectionSite = site;
        }

        public void EndConnect(Shape shape, int site)
        {
            EndConnectedShape = shape;
            EndConnectionSite = site;
        }

        /// <summary>Joins the begin of the connector to a site of a shape; with <paramref name="layout"/> the begin moves to the site.</summary>
        public void BeginConnect(Shape shape, int site, bool layout, bool notify = false)
        {
            BeginConnect(shape, site);
            if (layout) MoveEnd(shape, site, true);
        }

        /// <summary>Joins the end of the connector to a site of a shape; with <paramref name="layout"/> the end moves to the site.</summary>
        public void EndConnect(Shape shape, int site, bool layout, bool notify = false)
        {
            EndConnect(shape, site);
            if (layout) MoveEnd(shape, site, false);
        }

        private void MoveEnd(Shape shape, int site, bool begin)
        {
            var drawing = WorksheetDrawing;
            if (drawing == null || shape == null) return;
            var p = shape.GetConnectionSiteLocation(site, shape.Bounds, true);
            var anchor = drawing.GetAnchorPoint(p.X, p.Y);
            if (begin) StartAnchorPoint = anchor; else EndAnchorPoint = anchor;
        }

        void IConnectorFormat.BeginConnect(IShape shape, int site) => BeginConnect(shape as Shape, site);

        void IConnectorFormat.EndConnect(IShape shape, int site) => EndConnect(shape as Shape, site);

        /// <summary>
        /// Lays the connector out between the sites it is joined to (in <paramref name="beginBounds"/> and
        /// <paramref name="endBounds"/>, the rectangles of the joined shapes): a straight run from one to the other,
        /// flipped to follow the direction.
        /// </summary>
        public void AutoLayout(Rectangle beginBounds, Rectangle endBounds, bool updateAnchors, bool notify, bool displayFormulas, bool keepFlips, IWorksheet worksheet = null)
        {
            if (WorksheetDrawing == null) return;
            var bounds = Bounds;
            var from = BeginConnectedShape != null ? BeginConnectedShape.GetConnectionSiteLocation(BeginConnectionSite, beginBounds, true) : new Point(HorizontalFlip ? bounds.Right : bounds.Left, VerticalFlip ? bounds.Bottom : bounds.Top);
            var to = EndConnectedShape != null ? EndConnectedShape.GetConnectionSiteLocation(EndConnectionSite, endBounds, true) : new Point(HorizontalFlip ? bounds.Left : bounds.Right, VerticalFlip ? bounds.Top : bounds.Bottom);
            AutoLayout(beginBounds, endBounds, from, to, updateAnchors, notify, displayFormulas, keepFlips, worksheet);
        }

        /// <summary>
        /// Lays the connector out as a straight run from <paramref name="beginPoint"/> to <paramref name="endPoint"/> (the sites
        /// the caller found, while an end is dragged onto a shape), flipped to follow the direction.
        /// </summary>
        public void AutoLayout(Rectangle beginBounds, Rectangle endBounds, Point beginPoint, Point endPoint, bool updateAnchors, bool notify, bool displayFormulas, bool keepFlips, IWorksheet worksheet)
        {
            var drawing = WorksheetDrawing;
            if (drawing == null) return;
            HorizontalFlip = endPoint.X < beginPoint.X;
            VerticalFlip = endPoint.Y < beginPoint.Y;
            var rect = new Rectangle(Math.Min(beginPoint.X, endPoint.X), Math.Min(beginPoint.Y, endPoint.Y), Math.Max(beginPoint.X, endPoint.X), Math.Max(beginPoint.Y, endPoint.Y));
            if (updateAnchors) drawing.UpdateDrawingObjectAnchorPoints(this, ref rect);
        }

        /// <summary>Lays the connector out as a straight run between two points (an end dragged freely), its anchors moved onto them.</summary>
        public void AutoLayout(Point beginPoint, Point endPoint, bool notify, bool displayFormulas, IWorksheet worksheet)
        {
            AutoLayout(Rectangle.Empty, Rectangle.Empty, beginPoint, endPoint, true, notify, displayFormulas, false, worksheet);
        }

        public void BeginDisconnect() => BeginConnectedShape = null;

        public void EndDisconnect() => EndConnectedShape = null;

        public bool IsBeginConnected() => BeginConnected;

        public bool IsEndConnected() => EndConnected;
    }
}
