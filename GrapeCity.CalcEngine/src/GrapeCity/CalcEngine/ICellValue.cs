namespace GrapeCity.CalcEngine
{
    /// <summary>An object a cell can hold as its value and read as a primitive value (a rich value's display value).</summary>
    public interface ICellValue : IReadonlyPrimitiveValue
    {
    }
}
