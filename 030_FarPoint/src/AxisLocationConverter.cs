/*
 * Gives the property grid its handling of AxisLocation values. Strings convert to the enum by
 * name, and the drop-down list depends on the axis being edited. When the edited object is a
 * ValueAxis or IndexAxis whose AxisInfoType is Z, only Far and Near are offered, and IsValid
 * accepts only Near or Far. Any other owner gets the six-value list and base validation.
 * GetStandardValuesSupported and GetStandardValues use these lists only when the edited property's
 * type is AxisLocation.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using FarPoint.Win.Chart;

//--------------------------------------------------Type-Converter------------------------------------------------

/// <summary>
/// Represents a type converter of axis location. 
/// </summary>
internal class AxisLocationConverter : TypeConverter
{
    /// <summary>
    /// The order of this array is the order of the drop-down list, so Z axes list Far before Near.
    /// </summary>
    private static readonly AxisLocation[] _ZAxisStandardValues = { AxisLocation.Far, AxisLocation.Near };
    private static readonly AxisLocation[] _otherAxisStandardValues = { AxisLocation.Near, AxisLocation.Far, AxisLocation.Minimum, AxisLocation.Maximum, AxisLocation.Origin, AxisLocation.Value };

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(string))
            return true;

        return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        if (value is string)
        {
            // Enum.Parse is called without the ignore-case flag, so "near" fails where "Near"
            // parses, and any name not in AxisLocation throws.
            return Enum.Parse(typeof(AxisLocation), (string)value);
        }
        return base.ConvertFrom(context, culture, value);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        if (context != null && context.PropertyDescriptor.PropertyType == typeof(AxisLocation))
        {
            return true;
        }

        return base.GetStandardValuesSupported(context);
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        if (context != null && context.PropertyDescriptor.PropertyType == typeof(AxisLocation))
        {
            // The flag stays false for owners that are neither ValueAxis nor IndexAxis, and those
            // owners get the full list.
            bool bln = false;

            if (context.Instance is ValueAxis)
            {
                bln = ((ValueAxis)context.Instance).AxisInfoType == AxisInfo.AxisType.Z;
            }
            else if (context.Instance is IndexAxis)
            {
                bln = ((IndexAxis)context.Instance).AxisInfoType == AxisInfo.AxisType.Z;
            }

            if (bln)
            {
                return new StandardValuesCollection(_ZAxisStandardValues);
            }
            else
            {
                return new StandardValuesCollection(_otherAxisStandardValues);
            }
        }

        return base.GetStandardValues(context);
    }

    public override bool IsValid(ITypeDescriptorContext context, object value)
    {
        bool bln = false;

        if (context != null && context.Instance is ValueAxis)
        {
            bln = ((ValueAxis)context.Instance).AxisInfoType == AxisInfo.AxisType.Z;
        }
        else if (context != null && context.Instance is IndexAxis)
        {
            bln = ((IndexAxis)context.Instance).AxisInfoType == AxisInfo.AxisType.Z;
        }

        // Example: on a Z axis, Minimum returns false and Far returns true.
        if (bln)
        {
            AxisLocation al = (AxisLocation)value;
            return al == AxisLocation.Near || al == AxisLocation.Far;
        }

        return base.IsValid(context, value);
    }
}
