using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using FarPoint.Win.Spread;

/// <summary>
/// Shows a spread skin in a property grid by its name, offers the built-in skins in a drop-down,
/// takes a built-in skin back from its name, and writes a skin into designer code.
/// </summary>
internal class SpreadSkinConverter2 : ExpandableObjectConverter
{
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        return new StandardValuesCollection(DefaultSpreadSkins.Skins);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(string))
            return true;
        return base.CanConvertFrom(context, sourceType);
    }

    /// <summary>
    /// A name of a built-in skin gives a copy of that skin; any other text gives null.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        string name = value as string;
        if (name != null)
        {
            foreach (SpreadSkin skin in DefaultSpreadSkins.Skins)
            {
                if (string.Equals(skin.Name, name, StringComparison.OrdinalIgnoreCase))
                    return skin.Clone();
            }
            return null;
        }
        return base.ConvertFrom(context, culture, value);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor))
            return true;
        return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        SpreadSkin skin = value as SpreadSkin;
        if (destinationType == typeof(string) && skin != null)
            return skin.Name;
        if (destinationType == typeof(InstanceDescriptor) && skin != null)
        {
            ConstructorInfo ctor = typeof(SpreadSkin).GetConstructor(new Type[] { typeof(SpreadSkin) });
            if (ctor != null)
                return new InstanceDescriptor(ctor, new object[] { skin }, true);
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
