/*
 * Edits a value through a modal label number format dialog. The dialog opens through the
 * designer's editor service when the provider supplies one, and as a standalone dialog otherwise.
 * It is loaded from either a formatter or a format code, and its result is turned back into the
 * type of the property being edited.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Edits a label number format code, or a label formatter, in the label number format dialog.
    /// A string property gets the format code of the choice; a formatter property gets the chosen
    /// formatter, or null when the code is emptied.
    /// </summary>
    public class LabelNumberFormatEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (LabelNumberFormatDialog dialog = new LabelNumberFormatDialog())
            {
                // A formatter is loaded as it is. Any other value is treated as a format code, so
                // null or a non-string value gives an empty code.
                if (value is ILabelFormatter)
                {
                    dialog.LoadFormatter((ILabelFormatter)value);
                }
                else
                {
                    dialog.SetFormatCode(value as string ?? string.Empty);
                }
                IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                DialogResult result = service != null ? service.ShowDialog(dialog) : dialog.ShowDialog();
                // Any result other than OK, such as Cancel, returns the original value unchanged.
                if (result != DialogResult.OK)
                {
                    return value;
                }
                object chosen = dialog.Formatter;
                // With no context or no property descriptor, the property is treated as a string.
                bool stringProperty = context == null || context.PropertyDescriptor == null || context.PropertyDescriptor.PropertyType == typeof(string);
                if (stringProperty)
                {
                    // For a string property, a formatter choice yields its FormatString, null
                    // yields an empty string, and anything else yields its ToString text.
                    if (chosen is ILabelFormatter)
                    {
                        return ((ILabelFormatter)chosen).FormatString;
                    }
                    return chosen == null ? string.Empty : chosen.ToString();
                }
                if (chosen is ILabelFormatter)
                {
                    return chosen;
                }
                // A choice that is not a formatter gives null, unless it is a non-empty string, in
                // which case the original value is kept.
                return string.IsNullOrEmpty(chosen as string) ? null : value;
            }
        }
    }
}
