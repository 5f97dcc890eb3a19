namespace GrapeCity.Spreadsheet
{
    /// <summary>The named styles of a workbook.</summary>
    public interface IStyles
    {
        StyleFormat this[BuiltInStyle style] { get; }

        StyleFormat this[string name] { get; }

        StyleFormat NormalStyle { get; }
    }
}
