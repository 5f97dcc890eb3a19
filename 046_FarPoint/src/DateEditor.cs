/*
 * Lets a designer edit a date property through a drop-down calendar control. EditValue reads the
 * current value straight from the property descriptor, shows the control through the Windows Forms
 * editor service, and writes the picked date back only if it differs. Choosing a day closes the
 * drop-down through OnDaySelected, which is why the service is kept in a field.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using FarPoint.PluginCalendar.WinForms;

/// <summary>
/// Drop-down editor that lets the user pick a date for a DateTime property from an VelnoRex.
/// </summary>
internal class DateEditor : UITypeEditor
{
    private IWindowsFormsEditorService editorService;

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        // Without a context, instance or provider the incoming value is returned untouched.
        if (context != null && context.Instance != null && provider != null)
        {
            editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (editorService != null)
            {
                VelnoRex velnoRex = new VelnoRex();
                velnoRex.Height = 150;
                velnoRex.Width = 200;
                try
                {
                    // Any failure reading or casting the current value, such as a null
                    // PropertyDescriptor or a value that is not a DateTime, becomes an
                    // ArgumentException caught below, so the original value is returned without
                    // opening the drop-down.
                    try
                    {
                        velnoRex.CurrentDate = (DateTime)context.PropertyDescriptor.GetValue(context.Instance);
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
                velnoRex.DaySelected += OnDaySelected;
                DateTime currentDate=velnoRex.CurrentDate;
                // DropDownControl blocks until the drop-down closes, so the comparison below sees
                // the final date.
                editorService.DropDownControl(velnoRex);
                if (velnoRex.CurrentDate != currentDate)
                {
                    value = velnoRex.CurrentDate;
                    // The new date is both stored on the instance here and returned to the caller.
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
    private void OnDaySelected(object sender, DaySelectedEventArgs e)
    {
        if (editorService != null)
	    {
	    	editorService.CloseDropDown();
	    }	
    }
}
