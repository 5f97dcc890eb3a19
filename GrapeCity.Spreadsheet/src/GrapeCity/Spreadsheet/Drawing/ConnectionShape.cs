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

        public void BeginDisconnect() => BeginConnectedShape = null;

        public void EndDisconnect() => EndConnectedShape = null;

        public bool IsBeginConnected() => BeginConnected;

        public bool IsEndConnected() => EndConnected;
    }
}
