/*
 * A menu item that swallows Left and Right keys when they have nowhere to go. It carries the
 * SuppressCheckMark flag that CustomMenuRenderer reads.
 */
using FarPoint.Commands;
using FarPoint.Win.Spread;
using FarPoint.Win;

internal class NavigableMenuItem : System.Windows.Forms.ToolStripMenuItem
{
	private bool suppressCheckMark;

	public NavigableMenuItem(string text)
		: base(text)
	{
	}

	public NavigableMenuItem()
		: base()
	{
	}

	protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
	{
		// Left is consumed without an owning item or strip, and Right without drop-down items.
		// Returning true skips base navigation.
		if ((keyData == System.Windows.Forms.Keys.Left && (this.OwnerItem == null || this.Owner == null)) || ((keyData == System.Windows.Forms.Keys.Right && (!this.HasDropDownItems || this.DropDown == null || this.DropDown.Items.Count == 0))))
		{
			return true;
		}
		return base.ProcessDialogKey(keyData);
	}

	internal bool SuppressCheckMark
	{
		get
		{
			return suppressCheckMark;
		}
		set
		{
			suppressCheckMark = value;
		}
	}
}
