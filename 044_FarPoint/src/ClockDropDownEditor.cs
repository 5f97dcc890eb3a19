/*
 * Edits a TimeSpan property through a drop-down FpClock. The span is added to today's midnight to
 * give the clock a DateTime. After the drop-down closes, the clock's time of day is written back
 * only if it changed. No handler closes the drop-down when a time is picked.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using FarPoint.PluginCalendar.WinForms;

internal class ClockDropDownEditor : UITypeEditor
{
    private IWindowsFormsEditorService edSvc;

    private ITypeDescriptorContext context;
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        if (context != null && context.Instance != null && provider != null)
        {

            this.context = context;
            edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc != null)
            {
                FpClock theCalendar = new FpClock(false);
                theCalendar.ClockStyle = ClockStyle.Analog;
                // The clock is analog and lets the user move its minute hand.
                theCalendar.AllowMoveHands = AllowMoveHands.Minutes;
                theCalendar.ShowAMPM = true;
                theCalendar.Height = 150;
                theCalendar.Width = 200;

                try
                {
                    // If the read throws, or the value is not a TimeSpan, the unchanged value is
                    // returned.
                    theCalendar.CurrentTime = DateTime.Today + (TimeSpan)context.PropertyDescriptor.GetValue(context.Instance);
                }
                catch
                {
                    return value;
                }

                TimeSpan temp = theCalendar.CurrentTime.TimeOfDay;
                // DropDownControl blocks until the user closes the drop-down.
                edSvc.DropDownControl(theCalendar);

                if (theCalendar.CurrentTime.TimeOfDay != temp)
                {
                    // Only the time of day is stored, so any whole days in the original span are
                    // lost. For example, 1.02:00:00 shown and moved to 03:00 is saved as 03:00:00.
                    value = theCalendar.CurrentTime.TimeOfDay;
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
}
