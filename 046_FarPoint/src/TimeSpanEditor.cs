/*
 * Lets a designer edit a TimeSpan property with a drop-down clock control. EditValue shows the
 * span as a time of day on today's date, opens the clock through the Windows Forms editor service,
 * and writes the clock's time of day back to the property only if it changed.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using FarPoint.PluginCalendar.WinForms;

internal class TimeSpanEditor : UITypeEditor
{
    private IWindowsFormsEditorService editorService;
    private ITypeDescriptorContext editContext;

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        if (context != null && context.Instance != null && provider != null)
        {
            editContext = context;
            editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (editorService != null)
            {
                FpClock fpClock = new FpClock(false);
                fpClock.ClockStyle = ClockStyle.Clock3D;
                fpClock.AllowMoveHands = AllowMoveHands.NotRepositionOtherHands;
                fpClock.ShowAMPM = true;
                fpClock.Height = 150;
                fpClock.Width = 200;
                try
                {
                    try
                    {
                        // The clock holds a DateTime, so the span is added to today's midnight;
                        // e.g. 14:30:00 shows as 2:30 PM today. A failed read or cast is caught
                        // below and the original value returned without opening the clock.
                        fpClock.CurrentTime = DateTime.Today + (TimeSpan)context.PropertyDescriptor.GetValue(context.Instance);
                    }
                    catch
                    {
                        throw new ArgumentException();
                    }
                }
                catch (ArgumentException)
                {
                    return value;
                }
                TimeSpan time=fpClock.CurrentTime.TimeOfDay;
                // DropDownControl blocks until the drop-down closes, so the comparison below sees
                // the final time.
                editorService.DropDownControl(fpClock);
                if (fpClock.CurrentTime.TimeOfDay != time)
                {
                    value = fpClock.CurrentTime.TimeOfDay;
                    // The new span is both stored on the instance here and returned to the caller.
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
