namespace GrapeCity.Spreadsheet
{
    /// <summary>The workbooks of a set.</summary>
    public interface IWorkbooks
    {
        int Count { get; }

        IWorkbook this[int index] { get; }

        IWorkbook this[string name] { get; }
    }
}
