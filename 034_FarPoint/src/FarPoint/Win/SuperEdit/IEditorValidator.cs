namespace FarPoint.Win.SuperEdit
{
    using FarPoint.Win;

    /// <summary>
    /// Allow the client to set the paste validator
    /// Implemented by <see cref="FarPoint.Win.SuperEdit.NetEdit" /> and
    /// attached <see cref="FarPoint.Win.Spread.Model.DefaultSheetDataModel"/>.
    /// </summary>
    public interface IEditorValidator
    {
        /// <summary>
        /// Event that tells you the paste data is invalid.
        /// </summary>
        event PasteValidatorEventHandler PasteEditorValidator;
    }
}
