namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// An editor that tells whether the text being edited is a formula, so the sheet view edits it as
    /// one (references picked on the sheet, formula committed as a formula).
    /// </summary>
    public interface IFormulaEditor
    {
        bool IsFormulaValue { get; }
    }
}
