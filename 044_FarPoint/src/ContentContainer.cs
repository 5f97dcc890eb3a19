/*
 * A scrollable panel that does not scroll when a child gets focus. It scrolls only through
 * ScrollIntoView or SetScrollPosition, and SetScrollPosition also raises ViewportChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal class ContentContainer : Panel
{
	internal event EventHandler ViewportChanged;

	public ContentContainer()
	{
		base.AutoScroll = true;
	}

	/// <summary>
	/// This returns the current display location, so focusing a child never moves the view.
	/// </summary>
	protected override Point ScrollToControl(Control activeControl)
	{
		return new Point(base.DisplayRectangle.X, base.DisplayRectangle.Y);
	}

	internal void ScrollIntoView(Control control)
	{
		Rectangle clientRectangle = base.ClientRectangle;
		if (base.AutoScroll && (base.HScroll || base.VScroll) && control != null && clientRectangle.Width > 0 && clientRectangle.Height > 0)
		{
			// The base version is called because this class's override always returns the current
			// spot; clearing the user-scrolled flag lets the new location take effect.
			Point point = base.ScrollToControl(control);
			SetScrollState(ScrollStateUserHasScrolled, value: false);
			SetDisplayRectLocation(point.X, point.Y);
			ScrollControlIntoView(control);
		}
	}

	internal void SetScrollPosition(int x, int y)
	{
		base.AutoScrollPosition = new Point(x, y);
		ViewportChanged?.Invoke(this, EventArgs.Empty);
	}
}
