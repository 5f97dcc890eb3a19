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
    }
}
