namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A cell type or editor that tells whether its editor takes part in formula editing at the
    /// moment (references picked on the sheet while it edits).
    /// </summary>
    public interface IFormulaEditingSupport2
    {
        bool CanSupportFormulaEditing { get; }
    }
}
