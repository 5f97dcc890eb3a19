using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using FarPoint.Win.Spread;

/// <summary>
/// Shows a sheet skin in a property grid by its name, offers the built-in skins in a drop-down,
/// takes a built-in skin back from its name, and writes a skin into designer code.
/// </summary>
internal class SheetSkinConverter : ExpandableObjectConverter
{
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        return new StandardValuesCollection(DefaultSkins.Skins);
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
            foreach (SheetSkin skin in DefaultSkins.Skins)
            {
                if (string.Equals(skin.Name, name, StringComparison.OrdinalIgnoreCase))
                    return new SheetSkin(skin);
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
        SheetSkin skin = value as SheetSkin;
        if (destinationType == typeof(string) && skin != null)
            return skin.Name;
        if (destinationType == typeof(InstanceDescriptor) && skin != null)
        {
            ConstructorInfo ctor = typeof(SheetSkin).GetConstructor(new Type[] { typeof(SheetSkin) });
            if (ctor != null)
                return new InstanceDescriptor(ctor, new object[] { skin }, true);
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
