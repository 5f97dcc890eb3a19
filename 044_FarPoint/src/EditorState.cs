/*
 * Holds the state of one edit session. It records whether editing or committing is in progress,
 * whether the editor is read-only or enabled, the current value, a tag, event data and an action
 * to run on a Control. Outside code can only read it, because every setter is internal.
 */
using System;
using System.Windows.Forms;

internal sealed class EditorState
{
    private EventArgs eventData;
    private bool isEditing;
    private bool isCommitting;
    private bool isReadOnly;
    private object tag;
    private object value;
    private Action<Control> controlAction;
    private bool isEnabled;

    /// <summary>
    /// Only IsReadOnly is set here. Every other member starts as null or false.
    /// </summary>
    public EditorState(bool isReadOnly)
    {
        IsReadOnly = isReadOnly;
    }

    public EventArgs EventData
    {
        get { return this.eventData; }
        internal set { this.eventData = value; }
    }

    public bool IsEditing
    {
        get { return this.isEditing; }
        internal set { this.isEditing = value; }
    }

    public bool IsCommitting
    {
        get { return this.isCommitting; }
        internal set { this.isCommitting = value; }
    }

    public bool IsReadOnly
    {
        get { return this.isReadOnly; }
        internal set { this.isReadOnly = value; }
    }

    public object Tag
    {
        get { return this.tag; }
        internal set { this.tag = value; }
    }

    public object Value
    {
        get { return this.value; }
        internal set { this.value = value; }
    }

    public Action<Control> ControlAction
    {
        get { return this.controlAction; }
        internal set { this.controlAction = value; }
    }

    /// <summary>
    /// Unlike the other members, even the getter is internal.
    /// </summary>
    internal bool IsEnabled
    {
        get { return this.isEnabled; }
        set { this.isEnabled = value; }
    }
}

/// <summary>
/// Wraps a GrapeCity.Spreadsheet.Direction in a class so it can be passed by reference and changed
/// through a public field.
/// </summary>
internal sealed class DirectionHolder
{
    internal GrapeCity.Spreadsheet.Direction direction;

    public DirectionHolder()
    {
    }
}
