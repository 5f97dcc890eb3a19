/*
 * Carries the flags and data of one editor action; the constructor sets only IsEnabled, and every
 * other property keeps its default until code in this assembly sets it.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// Holds the state of an editor action.
/// </summary>
internal sealed class EditorState2
{
    public EditorState2(bool isEnabled)
    {
        IsEnabled = isEnabled;
    }

    public EventArgs EventArguments { get; internal set; }

    public bool IsBusy { get; internal set; }

    public bool IsActive { get; internal set; }

    public bool IsEnabled { get; internal set; }

    public object Tag { get; internal set; }

    public object State { get; internal set; }

    public Action<Control> ControlAction { get; internal set; }

    internal bool IsLocked { get; set; }
}
