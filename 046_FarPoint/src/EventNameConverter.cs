using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Offers, for the formula trigger event of a control, the default event and the events of that
/// control by name.
/// </summary>
internal class EventNameConverter : StringConverter
{
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        List<string> names = new List<string>();
        names.Add(ControlEventNameMap.DefaultEventName);
        Control control = context == null ? null : context.Instance as Control;
        if (control != null)
        {
            foreach (EventDescriptor e in TypeDescriptor.GetEvents(control))
                names.Add(e.Name);
        }
        return new StandardValuesCollection(names);
    }
}
