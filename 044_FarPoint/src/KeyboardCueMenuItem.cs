using System;
using System.Windows.Forms;
using System.Drawing;

/// <summary>
/// Menu item that always shows access-key underlines, so mnemonics are visible without pressing
/// Alt.
/// </summary>
internal class KeyboardCueMenuItem : ToolStripMenuItem
{
    /// <summary>
    /// Initializes a new instance of the <see cref="KeyboardCueMenuItem"/> class.
    /// </summary>
    /// <param name="text">The text</param>
    /// <param name="image">The image</param>
    /// <param name="onClick">The event handler</param>
    /// <param name="name">The name</param>
    public KeyboardCueMenuItem(string text, Image image, System.EventHandler onClick, string name)
        : base(text, image, onClick, name)
    {
    }

    /// <summary> 
    /// Gets a value indicating that access keys are shown.
    /// </summary>
    /// <value>True if access keys should be shown; otherwise, false.</value>
    protected override bool ShowKeyboardCues
    {
        get
        {
            return true;
        }
    }
}
