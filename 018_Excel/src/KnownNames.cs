/// <summary>
/// Names of the streams and storages a BIFF8 compound file holds.
/// </summary>
internal static class KnownNames
{
    /// <summary>The workbook stream of a BIFF8 file (the name files are saved under).</summary>
    internal const string WorkbookStream = "Workbook";

    /// <summary>The workbook stream under its BIFF5 name, read when no "Workbook" stream exists.</summary>
    internal const string BookStream = "Book";

    /// <summary>The stream holding the persisted ActiveX controls of the sheets.</summary>
    internal const string ControlsStream = "Ctls";

    /// <summary>The stream holding the data of the sheets' controls.</summary>
    internal const string ControlDataStream = "ControlData";

    /// <summary>The macro storage; while the opened file has it, a save with document caching
    /// writes cached records back.</summary>
    internal const string VbaProjectStorage = "_VBA_PROJECT_CUR";

    /// <summary>The digital signature storage, dropped on open: a saved workbook no longer
    /// matches its signature.</summary>
    internal const string SignaturesStorage = "_signatures";
}
