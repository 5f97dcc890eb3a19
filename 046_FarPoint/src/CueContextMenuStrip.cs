/*
 * A context menu strip whose access-key underlines are always shown.
 */
using System.Windows.Forms;

internal class CueContextMenuStrip : ContextMenuStrip
{
	protected override bool ShowKeyboardCues
	{
		get
		{
			return true;
		}
	}
}
