namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The kind of a single (non-reference) value; the three numeric kinds (number, date, time) come together.
    /// </summary>
    public enum PrimitiveValueType
    {
        Empty = 0,
        Number = 1,
        Date = 2,
        Time = 3,
        Text = 4,
        Logical = 5,
        Error = 6,
        /// <summary>A value of another kind (a picture, a rich value) held as an object.</summary>
        Object = 7,
        /// <summary>A reference to cells.</summary>
        Reference = 8,
    }
}
