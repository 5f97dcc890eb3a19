/*
 * A separator that stays disabled and unselectable: Enabled always reads false, assignments are
 * ignored, and CanSelect is false.
 */
using System.ComponentModel;
using FarPoint.Commands;
using FarPoint.Win.Spread;
using FarPoint.Win;

[System.ComponentModel.ToolboxItem(false)]
internal class DisabledSeparatorItem : System.Windows.Forms.ToolStripSeparator
{
	public override bool Enabled
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

	public DisabledSeparatorItem()
		: base()
	{
		base.Enabled = false;
	}

	public override bool CanSelect
	{
		get
		{
			return false;
		}
	}
}
