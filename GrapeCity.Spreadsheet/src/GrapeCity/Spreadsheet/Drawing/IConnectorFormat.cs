namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>What a connector joins.</summary>
    public interface IConnectorFormat
    {
        bool BeginConnected { get; }

        IShape BeginConnectedShape { get; }

        int BeginConnectionSite { get; }

        bool EndConnected { get; }

        IShape EndConnectedShape { get; }

        int EndConnectionSite { get; }

        /// <summary>Joins the begin of the connector to a connection site of a shape.</summary>
        void BeginConnect(IShape shape, int site);

        void BeginDisconnect();

        void EndConnect(IShape shape, int site);

        void EndDisconnect();
    }
}
