using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// The event of each control after which the formulas bound to the control are recalculated; a
/// control without an entry uses its default event.
/// </summary>
internal class ControlEventNameMap
{
    /// <summary>
    /// The name shown for "use the default event of the control".
    /// </summary>
    internal const string DefaultEventName = "(Default event)";

    private readonly Dictionary<Control, string> names = new Dictionary<Control, string>();

    /// <summary>
    /// The trigger event chosen for the control, or DefaultEventName.
    /// </summary>
    internal string GetTriggerEvent(Control control)
    {
        string name;
        if (control != null && names.TryGetValue(control, out name))
            return name;
        return DefaultEventName;
    }

    /// <summary>
    /// Chooses the trigger event of the control; DefaultEventName (or an empty name) goes back to
    /// the default event.
    /// </summary>
    internal void SetTriggerEvent(Control control, string eventName)
    {
        if (control == null)
            return;
        if (string.IsNullOrEmpty(eventName) || eventName == DefaultEventName)
            names.Remove(control);
        else
            names[control] = eventName;
    }

    /// <summary>
    /// The event to listen to for value changes of the control; empty when its default event is
    /// to be used.
    /// </summary>
    internal string GetValueChangedEventName(Control control)
    {
        string name;
        if (control != null && names.TryGetValue(control, out name))
            return name;
        return string.Empty;
    }
}
