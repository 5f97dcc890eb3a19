/*
 * A label that shows access-key underlines only while it is enabled.
 */
using System.Windows.Forms;

internal class CueLabel : Label
{
    protected override bool ShowKeyboardCues
    {
        get
        {
            return this.Enabled;
        }
    }
}
