namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Marks a cell type whose editor takes part in formula editing (references picked on the sheet).
    /// </summary>
    public interface IFormulaEditingSupport
    {
    }
}
