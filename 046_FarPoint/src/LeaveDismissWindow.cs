using System;
using System.Windows.Forms;

/// <summary>
/// Represents a description window that hides itself when the mouse leaves it.
/// </summary>
internal sealed class LeaveDismissWindow : DescriptionWindow
{
	public LeaveDismissWindow(Control container) : base(container, false)
	{}

	/// <summary>
	/// The window hides as soon as the mouse leaves, so it stays up only while hovered.
	/// </summary>
	protected override void OnMouseLeave(EventArgs e)
	{
		base.OnMouseLeave(e);
		HideWindow();
	}
}
