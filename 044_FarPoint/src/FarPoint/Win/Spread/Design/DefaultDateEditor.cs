/*
 * Wraps the standard date picker editor so that a newly picked date comes back as an OLE
 * Automation double.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace FarPoint.Win.Spread.Design
{
   class DefaultDateEditor : DateTimeEditor 
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object editValue = base.EditValue(context, provider, value);

            // The check compares object references, so a value handed back as the very same object
            // is returned unconverted.
            if (editValue is DateTime && editValue != value)
                editValue = ((DateTime)editValue).ToOADate();

            return editValue;
        }
    }
}
