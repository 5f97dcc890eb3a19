using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using FarPoint.Win.Spread;

/// <summary>
/// Shows a named appearance style as an expandable property and lets the designer write it as a
/// call to the constructor taking the name of the cell style it stands for.
/// </summary>
internal class NamedAppearanceStyleConverter : ExpandableObjectConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor))
            return true;
        return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        NamedAppearanceStyleInfo style = value as NamedAppearanceStyleInfo;
        if (destinationType == typeof(InstanceDescriptor) && style != null)
        {
            return new InstanceDescriptor(typeof(NamedAppearanceStyleInfo).GetConstructor(new Type[] { typeof(string) }), new object[] { style.CellStyleName }, true);
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
