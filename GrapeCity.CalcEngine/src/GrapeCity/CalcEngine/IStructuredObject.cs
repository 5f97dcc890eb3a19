namespace GrapeCity.CalcEngine
{
    /// <summary>An object whose columns structured references name (a table).</summary>
    public interface IStructuredObject
    {
        int GetColumnIndex(string columnName);

        string GetColumnId(string columnName);
    }
}
