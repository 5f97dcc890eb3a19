/*
 * Lets derived converters turn values into an InstanceDescriptor for designer code; other
 * destinations defer to TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

internal class InstanceDescriptorTypeConverter : TypeConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
    {
        if (destType == typeof(InstanceDescriptor)) return true;
        return base.CanConvertTo(context, destType);
    }
}
