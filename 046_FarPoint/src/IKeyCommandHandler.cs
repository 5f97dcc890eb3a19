using System;
using System.Windows.Forms;

/// <summary>
/// A control of a drop-down menu that handles the command keys while it has the focus.
/// </summary>
internal interface IKeyCommandHandler
{
    /// <summary>
    /// Handles the key; returns whether it was handled.
    /// </summary>
    bool ProcessKeyCommand(KeyEventArgs e);
}
