/*
 * A windowless element with empty state, refresh and update hooks, whose mouse and click handlers
 * only raise its own matching events, relaying that input to subscribers.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win;

internal class EventRelayElement : ElementWindowless
{
	public override void ToggleState()
	{
	}

	public override void Refresh()
	{
	}

	public override void Update()
	{
	}

	public override void DoMouseDown(object sender, MouseEventArgs e)
	{
		OnMouseDown(e);
	}

	public override void DoMouseUp(object sender, MouseEventArgs e)
	{
		OnMouseUp(e);
	}

	public override void DoClick(object sender, EventArgs e)
	{
		OnClick(e);
	}

	public override void DoDoubleClick(object sender, EventArgs e)
	{
		OnDoubleClick(e);
	}
}
