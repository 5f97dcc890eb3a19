/*
 * A TextBox that shows AutoSize in the designer and lets code in the same assembly raise
 * Validating.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;

internal class ValidatingTextBox : TextBox
{
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public override bool AutoSize
    {
        get { return base.AutoSize; }
        set { base.AutoSize = value; }
    }

    /// <summary>
    /// Callers can read e.Cancel afterwards to see whether a handler rejected the text.
    /// </summary>
    internal void RaiseValidating(CancelEventArgs e)
    {
        this.OnValidating(e);
    }

    public ValidatingTextBox()
    {
    }
}
