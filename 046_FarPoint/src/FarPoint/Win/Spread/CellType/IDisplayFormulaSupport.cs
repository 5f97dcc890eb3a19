namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Marks a renderer that shows the formula of a cell instead of its value when the sheet is set
    /// to display formulas.
    /// </summary>
    public interface IDisplayFormulaSupport
    {
    }
}
