using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;


/// <summary>
/// Shows the drop-down month calendar sub-editor in a property grid with its settings expandable, and writes it into designer code.
/// </summary>
internal class SpreadDropDownMonthCalendarTypeConverter : ExpandableObjectConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor))
            return true;
        return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Designer code creates the object with its parameterless constructor and then sets the
    /// properties one by one.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor) && value != null)
        {
            ConstructorInfo ctor = value.GetType().GetConstructor(Type.EmptyTypes);
            if (ctor != null)
                return new InstanceDescriptor(ctor, null, false);
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}

