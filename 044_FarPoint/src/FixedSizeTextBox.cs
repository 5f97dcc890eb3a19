/*
 * Provides a TextBox that keeps whatever size it is given.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;

internal class FixedSizeTextBox : TextBox
{

    public FixedSizeTextBox()
    {
        // With AutoSize off, a single-line box can take any height.
        this.AutoSize = false;
    }
}
