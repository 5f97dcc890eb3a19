namespace GrapeCity.CalcEngine
{
    /// <summary>An object that stands in a cell for a value.</summary>
    public interface ICellValue
    {
        /// <summary>The value a cell stores for this object.</summary>
        object CellValue { get; }
    }
}
