/*
 * Two Windows Forms message hooks: one by reference returning bool, one given a handled flag.
 */
using System.Windows.Forms;

internal interface IWindowMessageFilter
{
    bool PreProcessWndProc(ref Message message);

    void ProcessMessage(Message message, bool handled);
}
