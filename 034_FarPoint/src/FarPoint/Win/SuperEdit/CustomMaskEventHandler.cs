namespace FarPoint.Win.SuperEdit
{
    /// <summary>
    /// Delegate declaration for <see cref="FarPoint.Win.SuperEdit.CustomMaskEventArgs" /> event.
    /// Fires when the input mask of the control is being requested to provide the control with an input mask.
    /// </summary>
    public delegate void CustomMaskEventHandler( object sender, CustomMaskEventArgs e );
}
