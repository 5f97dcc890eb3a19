using System;
using System.ComponentModel;
using System.Globalization;
using System.ComponentModel.Design.Serialization;
using System.Collections.Generic;
using System.ComponentModel.Design;
using FarPoint.Win.Spread;

/// <summary>
/// Lets the designer show the grid's built-in context menu under a fixed name, list it as a choice
/// and serialize it back.
/// </summary>
internal class SpreadContextMenuStripConverter : ComponentConverter
{
    static readonly string StripName = "SpreadContextMenuStrip";
    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        return base.GetPropertiesSupported(context);
    }
    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
        // Returning null hides the child properties of the built-in menu, so the designer cannot
        // expand and edit them.
        if (value is SpreadContextMenuStrip)
        {
            return null;
        }
        return base.GetProperties(context, value, attributes);

    }

    public SpreadContextMenuStripConverter(Type type)
      : base(type)
    {
    }

    /// <summary>
    /// This override allows us to provide our list of possible SpreadContextMenu constants. This list is in addition to other possible base class values.
    /// </summary>
    /// <returns>TypeConverter.StandardValuesCollection - the list of possible inputs this property supports.</returns>
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        // get the original base class collection.
        StandardValuesCollection resSvc = base.GetStandardValues(context);

        // create a dummy array to move the StandardValuesCollection into something more friendly.
        object[] tmpArr = new object[resSvc.Count];

        // Move the collection over. Now an array of objects exists that represents the base class collection.
        resSvc.CopyTo(tmpArr, 0);

        // put the array into a list so we can add our custom items.
        List<object> tmpLst = new List<object>();
        tmpLst.AddRange(tmpArr);

        // The built-in menu is appended after the base values, so it shows up as one more pick in
        // the designer's drop-down list.
        tmpLst.Add(SpreadContextMenuStrip.Default);

        return new StandardValuesCollection(tmpLst); // return the new collection to the user.
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
    {
        if (destType.Equals(typeof(String)))
        {
            return true;
        }

        // Returning true for InstanceDescriptor tells the designer the value can be written out as
        // code.
        if (destType.Equals(typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)))
        {
            return true;
        }

        return base.CanConvertTo(context, destType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
    {
        // Only the shared Default instance gets the fixed name. Any other strip is converted by
        // the base class.
        if (destType == typeof(String) && value == SpreadContextMenuStrip.Default)
        {
            return StripName;
        }

        // Default is a public static property, so the designer writes the value as a read of it.
        if (destType == typeof(InstanceDescriptor) && value == SpreadContextMenuStrip.Default)
        {
            return new InstanceDescriptor(typeof(SpreadContextMenuStrip).GetProperty("Default",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static), null);
        }

        return base.ConvertTo(context, culture, value, destType);
    }
   public  override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        if (value is string)
        {
            string stripName = (string)value;
            // The match is exact and case-sensitive. A string that differs in any way falls
            // through to the base conversion.
            if (stripName == StripName)
            {
                return SpreadContextMenuStrip.Default;
            }
        }
        return base.ConvertFrom(context, culture, value);
    }


}
