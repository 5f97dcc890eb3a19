/*
 * Edits a DateTime property through a designer drop-down. EditValue reads the property's current
 * value, shows it in a VelnoRex hosted by the editor service, and writes a new date back only if
 * it changed. The editor service is kept in a field so that the DaySelected handler can close the
 * drop-down. EditValue therefore has to set that field before the handler can run.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using FarPoint.PluginCalendar.WinForms;

/// <summary>
/// Drop-down editor that edits a DateTime property with an VelnoRex and closes as soon as a day
/// is picked.
/// </summary>
internal class CalendarDropDownEditor : UITypeEditor
{
    private IWindowsFormsEditorService edSvc;

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        if (context != null && context.Instance != null && provider != null)
        {
            edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc != null)
            {
                VelnoRex theCalendar = new VelnoRex();

                theCalendar.Height = 150;
                theCalendar.Width = 200;

                try
                {
                    // If the read throws, or the value is not a DateTime, the unchanged value is
                    // returned and no drop-down is shown.
                    theCalendar.CurrentDate = (DateTime)context.PropertyDescriptor.GetValue(context.Instance);
                }
                catch
                {
                    return value;
                }
                theCalendar.DaySelected += new DaySelectedEventHandler(CalendarDaySelectedHandler);

                DateTime temp = theCalendar.CurrentDate;
                // DropDownControl blocks until the drop-down closes, so the comparison below sees
                // the date that was picked.
                edSvc.DropDownControl(theCalendar);

                // Closing without picking a different day leaves the property untouched.
                if (theCalendar.CurrentDate != temp)
                {
                    value = theCalendar.CurrentDate;
                    context.PropertyDescriptor.SetValue(context.Instance, value);
                }
            }
        }
        return value;
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        if (context != null && context.Instance != null)
        {
            return UITypeEditorEditStyle.DropDown;
        }
        return base.GetEditStyle(context);
    }

    /// <summary>
    /// Picking a day closes the drop-down at once, which returns control to EditValue.
    /// </summary>
    void CalendarDaySelectedHandler(object sender, DaySelectedEventArgs e)
    {
        if (edSvc != null)
        {
            edSvc.CloseDropDown();
        }
    }
}
