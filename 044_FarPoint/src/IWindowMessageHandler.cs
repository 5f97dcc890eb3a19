/*
 * Receives a window handle with its activate state, scroll positions, and key-down messages passed
 * by reference.
 */
using System;
using System.Windows.Forms;

internal interface IWindowMessageHandler
{
    void AssignWindow(NativeMethods.ActivateState state, IntPtr handle);
    void SetScrollPosition(int x, int y);
    void OnKeyDown(ref Message message);
}
