namespace GrapeCity.Spreadsheet.UI.IntelliSenseItems
{
    /// <summary>ItemType values as the callers name them.</summary>
    public enum ItemType
    {
        Assembly = 0,
        CardViewCaption = 1,
        DefinedName = 2,
        Field = 3,
        FullName = 4,
        Function = 5,
        FunctionArgument = 6,
        ScalarValue = 7,
        StructureReferenceSelector = 8,
        Table = 9,
    }
}
