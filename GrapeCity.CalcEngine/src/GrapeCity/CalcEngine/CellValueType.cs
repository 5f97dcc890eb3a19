namespace GrapeCity.CalcEngine
{
    /// <summary>The kind of value a cell holds, as <see cref="CellValue.Type"/> reports it.</summary>
    public enum CellValueType
    {
        Empty = 0,
        Number = 1,
        Text = 2,
        Logical = 3,
        Error = 4,
        DateTime = 5,
        TimeSpan = 6,
        Object = 7,
    }
}
