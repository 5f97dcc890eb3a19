namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Marks an editor in which the user may type formulas.
    /// </summary>
    public interface IEditFormula
    {
    }
}
