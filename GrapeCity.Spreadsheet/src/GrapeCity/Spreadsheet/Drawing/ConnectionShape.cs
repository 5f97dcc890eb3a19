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

        public void BeginDisconnect() => BeginConnectedShape = null;

        public void EndDisconnect() => EndConnectedShape = null;

        public bool IsBeginConnected() => BeginConnected;

        public bool IsEndConnected() => EndConnected;
    }
}
