internal partial class CellTypeEditorForm : System.Windows.Forms.Form
{
    /// <summary>
    /// Leaves e.Cancel untouched, so focus moves on normally after a negative value is replaced
    /// with zero.
    /// </summary>
    private void ClampNegativeValue(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // The cast throws if the handler is attached to any other control type.
        System.Windows.Forms.NumericUpDown upDown = (System.Windows.Forms.NumericUpDown)sender;
        if (upDown.Value < decimal.Zero)
        {
            upDown.Value = decimal.Zero;
        }
    }
}
