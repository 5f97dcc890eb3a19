/// <summary>
/// Names of the streams and storages a BIFF8 compound file holds.
/// </summary>
internal static class KnownNames
{
    /// <summary>The workbook stream of a BIFF8 file (the name files are saved under).</summary>
    internal const string _aa = "Workbook";

    /// <summary>The workbook stream under its BIFF5 name, read when no "Workbook" stream exists.</summary>
    internal const string _ab = "Book";
}
