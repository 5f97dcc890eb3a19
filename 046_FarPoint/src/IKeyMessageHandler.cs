using System;
using System.Windows.Forms;

/// <summary>The owner of a popup's message window: told of activation, moves and keys of the window it watches.</summary>
internal interface IKeyMessageHandler
{
    /// <summary>WM_ACTIVATE: the new state and the window on the other side of the change.</summary>
    void HandleWindowMessage(NativeMethods2.MouseActivateResult state, IntPtr handle);

    /// <summary>WM_MOVE: the new position.</summary>
    void HandleScrollEvent(int horizontal, int vertical);

    void OnKeyDown(ref Message m);
}
