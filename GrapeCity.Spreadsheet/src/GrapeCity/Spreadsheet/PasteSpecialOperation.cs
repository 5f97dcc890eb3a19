namespace GrapeCity.Spreadsheet
{
    /// <summary>How pasted numbers combine with the numbers already in the cells.</summary>
    public enum PasteSpecialOperation
    {
        None = 0,
        Add = 1,
        Subtract = 2,
        Multiply = 3,
        Divide = 4,
    }
}
