namespace GrapeCity.Spreadsheet
{
    /// <summary>The factory of a workbook set made without one: the model's own kinds.</summary>
    internal sealed class DefaultSpreadsheetFactory : SpreadsheetFactoryBridge
    {
        internal static readonly DefaultSpreadsheetFactory Instance = new DefaultSpreadsheetFactory();
    }
}
