/*
 * Lets design-time code serialization describe a GroupInfo, or a subclass, as a call to its
 * parameterless constructor; other conversions fall through to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using FarPoint.Win.Spread;

internal class GroupInfoConverter : System.ComponentModel.TypeConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType.Equals(typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)))
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if ((destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) &&
            value is GroupInfo)
        {
            // Uses the runtime type of value, not GroupInfo itself, with no arguments; isComplete
            // false tells the designer to serialize the object's properties separately after
            // construction.
            return new System.ComponentModel.Design.Serialization.InstanceDescriptor(value.GetType().GetConstructor(new Type[] { }), new object[] { }, false);
        }
        else
        {
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
