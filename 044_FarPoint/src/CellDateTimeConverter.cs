/*
 * Wraps the standard DateTime converter for properties of a DateTimeCellType. Every member except
 * ConvertFrom and ConvertTo delegates to the standard converter unchanged. ConvertFrom returns an
 * explicitly entered date as an OLE Automation double. It treats empty input or "DateTime.Now" as
 * a request for the current time and records this in the cell type's dateNow flag. ConvertTo reads
 * that flag and shows "DateTime.Now" instead of a date. The flag on the cell instance is the only
 * state the two methods share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

internal class CellDateTimeConverter : TypeConverter
{
    private TypeConverter DateConverter;

    public CellDateTimeConverter()
    {
        DateConverter = TypeDescriptor.GetConverter(typeof(DateTime));
    }

    public override bool CanConvertFrom(
        ITypeDescriptorContext context, 
        Type sourceType)
    {
        return DateConverter.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(
        ITypeDescriptorContext context, 
        Type destinationType)
    {
        return DateConverter.CanConvertTo(context, destinationType);
    }

    public override object ConvertFrom(
        ITypeDescriptorContext context, 
        CultureInfo culture, 
        object value)
    {
        // The special handling applies only when the edited instance is a DateTimeCellType.
        // Otherwise dtct is null.
        FarPoint.Win.Spread.CellType.DateTimeCellType dtct = context != null ? context.Instance as FarPoint.Win.Spread.CellType.DateTimeCellType : null;
        bool flag = true;

        if (dtct != null)
        {
            // The check matches null, empty text, or "DateTime.Now" in any letter case with
            // surrounding spaces.
            if (value == null || 
                string.IsNullOrEmpty(value.ToString()) || 
                value.ToString().Trim().ToLower() == "datetime.now")
            {
                // The current time is turned into text so that the standard converter parses it
                // like any input. Clearing flag keeps the result a DateTime rather than a double.
                value = DateTime.Now.ToString();                     
                dtct.dateNow = true;
                flag = false;
            }
        }

        object obj = DateConverter.ConvertFrom(context, culture, value);
        // For example, "DateTime.Now" returns a DateTime with dateNow set. An explicit date clears
        // dateNow and becomes a double whose whole part counts days and whose fraction is the time
        // of day. Without a cell type, flag stays true, so dates still become doubles.
        if (obj is DateTime && flag)
        {
            if (dtct != null)
            {
                dtct.dateNow = false;
            }
            obj = ((DateTime)obj).ToOADate();
        }
        return obj;
    }

    public override object ConvertTo(
        ITypeDescriptorContext context,
        CultureInfo culture,
        object value,
        Type destinationType)
    {
        FarPoint.Win.Spread.CellType.DateTimeCellType dtct = context != null ? context.Instance as FarPoint.Win.Spread.CellType.DateTimeCellType : null;
        if (dtct != null)
        {
            // While dateNow is set, the literal text is returned for any value and destination
            // type.
            if (dtct.dateNow)
            {
                return "DateTime.Now";
            }
        }        
            
        return DateConverter.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// This member and the ones below delegate to the standard DateTime converter without change.
    /// </summary>
    public override object CreateInstance(
        ITypeDescriptorContext context, 
        System.Collections.IDictionary propertyValues)
    {
        return DateConverter.CreateInstance(context, propertyValues);
    }

    public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
    {
        return DateConverter.GetCreateInstanceSupported(context);
    }

    public override PropertyDescriptorCollection GetProperties(
        ITypeDescriptorContext context, 
        object value, 
        Attribute[] attributes)
    {
        return DateConverter.GetProperties(context, value, attributes);
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        return DateConverter.GetPropertiesSupported(context);
    }

    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        return DateConverter.GetStandardValues(context);
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
        return DateConverter.GetStandardValuesExclusive(context);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        return DateConverter.GetStandardValuesSupported(context);
    }

    public override bool IsValid(ITypeDescriptorContext context, object value)
    {
        return DateConverter.IsValid(context, value);
    }


}
