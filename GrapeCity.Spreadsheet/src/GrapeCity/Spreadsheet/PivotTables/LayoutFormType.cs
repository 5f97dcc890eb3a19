namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>How a row field's items are laid out: in outline form (each field in its own column, header rows) or tabular form.</summary>
    public enum LayoutFormType
    {
        Outline = 0,
        Tabular = 1,
    }
}
