namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// What a value slot of the engine holds: a primitive value, one reference (a block, or a single cell), several
    /// references (areas, or a block over several sheets), an array, or an object (a picture, a rich value).
    /// </summary>
    public enum ValueType
    {
        Empty = 0,
        Number = 1,
        Text = 2,
        Logical = 3,
        Error = 4,
        Reference = 5,
        UniReference = 6,
        ReferenceArray = 7,
        UniReferenceArray = 8,
        Array = 9,
        DateTime = 10,
        TimeSpan = 11,
        Object = 12,
        Image = 13,
        RichValue = 14,
    }
}
