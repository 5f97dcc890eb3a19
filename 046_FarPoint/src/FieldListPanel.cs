/*
 * A panel that can take focus and hosts the field list box.
 */
using System.Windows.Forms;

internal sealed class FieldListPanel : Panel
{
	public FieldListPanel()
	{
		base.SetStyle(ControlStyles.Selectable | ControlStyles.UserMouse, true);
	}
}
