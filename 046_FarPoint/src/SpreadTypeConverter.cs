using System;
using System.ComponentModel;

/// <summary>
/// The designer's converter of the control: its properties are the ones the control describes (the
/// control, a custom type descriptor, leaves out those its behaviours hide).
/// </summary>
internal class SpreadTypeConverter : TypeConverter
{
    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        return true;
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
        return TypeDescriptor.GetProperties(value, attributes);
    }
}
