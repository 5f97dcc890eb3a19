/*
 * Wraps the framework's DateTime converter so that parsed dates come back as OLE Automation
 * numbers, and adds a 'DateTime.Now' mode for DateTimeCellType instances. In a DateTimeCellType
 * context ConvertFrom treats null, empty or 'DateTime.Now' input as the current time, returns it
 * as a DateTime and sets the cell type's dateNow flag. ConvertTo reads that flag to print
 * 'DateTime.Now', so the flag carries state from one call to the next. All other members forward
 * to the wrapped converter.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Globalization;
using FarPoint.Win.Spread.CellType;

internal class DefaultDateConverter : TypeConverter
{
    private TypeConverter converter;

    public DefaultDateConverter()
    {
        converter =TypeDescriptor.GetConverter(typeof(System.DateTime)) ;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        return converter.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        return converter.CanConvertTo(context, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        DateTimeCellType dateTimeCellType = context != null ? context.Instance as DateTimeCellType : null;
        // flag stays true unless the 'now' case below fires; it decides whether a DateTime result
        // is turned into an OA date.
        bool flag = true;
        if (dateTimeCellType!=null)
        {
            // Null, empty, and 'DateTime.Now' in any letter case and with surrounding spaces all
            // select the current time, which is formatted as text and then parsed by the same
            // wrapped converter as any other input.
            if ((value != null && (string.IsNullOrEmpty(value.ToString()) || value.ToString().Trim().ToLower() == "datetime.now")) || value==null)
            {
                value = DateTime.Now.ToString();
                dateTimeCellType.dateNow = true;
                flag = false;
            }
        }
        object obj=converter.ConvertFrom(context, culture, value);
        // Example: '1/2/2000' under en-US parses to 2 January 2000 and is returned as 36527.0; any
        // explicit date also clears dateNow. Outside a DateTimeCellType context every DateTime
        // result takes this path.
        if (obj is DateTime & flag)
        {
            if (dateTimeCellType != null)
            {
                dateTimeCellType.dateNow = false;
            }
            obj=((DateTime)obj).ToOADate();
        }
        
        return obj;
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        DateTimeCellType dateTimeCellType = context != null ? context.Instance as DateTimeCellType : null;
        // While dateNow is set, 'DateTime.Now' is returned whatever the value and destination
        // type.
        if (dateTimeCellType != null && dateTimeCellType.dateNow)
        {
            return "DateTime.Now";
        }
        return converter.ConvertTo(context, culture, value, destinationType);
    }

    public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
    {
        return converter.CreateInstance(context, propertyValues);
    }

    public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
    {
        return converter.GetCreateInstanceSupported(context);
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
        return converter.GetProperties(context, value, attributes);
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        return converter.GetPropertiesSupported(context);
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        return converter.GetStandardValues(context);
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
        return converter.GetStandardValuesExclusive(context);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        return converter.GetStandardValuesSupported(context);
    }

    public override bool IsValid(ITypeDescriptorContext context, object value)
    {
        return converter.IsValid(context, value);
    }
}
