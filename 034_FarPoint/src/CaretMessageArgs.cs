using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A pointer message received by a caret gripper window: where the pointer is, in client
/// coordinates of the gripper's owner control, and whether the message was handled.
/// </summary>
internal class CaretMessageArgs : EventArgs
{
    private readonly Point location;

    public CaretMessageArgs(Message m, Control owner)
    {
        int packed = MessageParamReader.ToInt32(m.LParam);
        location = NativeTouchMethods.ScreenToClient(owner, new Point(NativeTouchMethods.GET_X_LPARAM(packed), NativeTouchMethods.GET_Y_LPARAM(packed)));
    }

    public Point Location
    {
        get { return location; }
    }

    public bool Handled { get; set; }
}
