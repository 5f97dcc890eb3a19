/*
 * Panel that can take focus and handles mouse input itself through the Selectable and UserMouse
 * styles.
 */
using System.Windows.Forms;

internal sealed class ScrollHostPanel : Panel
{
    public ScrollHostPanel()
    {
        base.SetStyle(ControlStyles.Selectable | ControlStyles.UserMouse, true);
    }
}
