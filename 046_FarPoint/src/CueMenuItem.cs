/*
 * A menu item that always shows access-key underlines; the constructor passes every argument
 * unchanged to the base.
 */
using System;
using System.Windows.Forms;

internal class CueMenuItem : ToolStripMenuItem
{
    public CueMenuItem(string text, System.Drawing.Image image, EventHandler onClick, string shortcutKeyDisplayString)
        : base(text, image, onClick, shortcutKeyDisplayString)
    {
    }

    protected override bool ShowKeyboardCues
    {
        get
        {
            return true;
        }
    }
}
