namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// An editor that tells whether the value being edited is a formula.
    /// </summary>
    public interface IFormulaValueCheck
    {
        bool IsFormulaValue { get; }
    }
}
