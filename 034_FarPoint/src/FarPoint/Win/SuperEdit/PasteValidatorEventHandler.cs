namespace FarPoint.Win.SuperEdit
{
    using System;

    /// <summary>
    /// Delegate for the Event <see cref="FarPoint.Win.SuperEdit.IEditorValidator.PasteEditorValidator" />
    /// The sender is the <see cref="FarPoint.Win.SuperEdit.NetEdit" /> or any control that implements the <see cref="FarPoint.Win.SuperEdit.IEditorValidator" />.
    /// The IsValidEventArgs will allow you to cancel the paste operation by setting it to false.
    /// </summary>
    public delegate void PasteValidatorEventHandler(object sender, IsValidEventArgs e);
}
