/*
 * Wraps a Windows Forms child control with a Cancel flag that starts false and is the only member
 * a handler can change.
 */
namespace FarPoint.Win.Spread;

using System;
using System.Windows.Forms;

public class ChildControlEventArgs : EventArgs
{
	private Control _childControl;

	private bool _cancel;

	public Control ChildControl => _childControl;

	public bool Cancel
	{
		get
		{
			return _cancel;
		}
		set
		{
			_cancel = value;
		}
	}

	public ChildControlEventArgs(Control childControl)
	{
		_childControl = childControl;
	}
}
