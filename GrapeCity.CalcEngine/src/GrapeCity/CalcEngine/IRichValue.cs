namespace GrapeCity.CalcEngine
{
    /// <summary>A value with fields (a data type value: a stock, a place, a record), shown by its display value.</summary>
    public interface IRichValue : IReadonlyPrimitiveValue
    {
        int FieldCount { get; }

        /// <summary>Whether the cell shows the icon that opens the value's card; null leaves it to the value type.</summary>
        bool? ShowDetailsIcon { get; set; }

        string GetFieldName(int field);

        bool TryGetFieldValue(int field, IPrimitiveValue value);

        bool TryGetFieldValue(int field, ref CellValue value);

        bool TryGetFieldValue(string name, out object value);

        bool IsSameField(IRichValue other);
    }
}
