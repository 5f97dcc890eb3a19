namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// A dialog of the designer that edits one value of a property (a collection, a renderer...):
    /// after the dialog is closed with OK, <see cref="EditValue"/> is the new value of the property.
    /// </summary>
    public interface IEditorForm
    {
        /// <summary>
        /// Gets the value the dialog edited.
        /// </summary>
        object EditValue { get; }
    }
}
