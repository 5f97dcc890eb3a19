/*
 * Converts between strings and ISerializeSupport objects. Strings are loaded as XML with a "root"
 * element through FarPoint's Serializer, and objects are written back to XML the same way. Every
 * other source or target type is left to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Drawing.Design;
using System.Reflection;
using FarPoint.Win;


class SerializeSupportConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type srctype)
    {
        if (srctype == typeof(String)) { return true; }
        return base.CanConvertFrom(context, srctype);
    }


    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        object retobj;
        if (value is String)
        {
            try
            {
                retobj = FarPoint.Win.Serializer.LoadObjectXml(typeof(ISerializeSupport), (string)value, "root");
            }
            catch (Exception e)
            {
                // Unwraps nested TargetInvocationExceptions so the caller gets the innermost
                // exception raised while loading.
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                throw e;
            }
            return retobj;
        }
        return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type desttype)
    {
        if (desttype == typeof(String)
            && value is ISerializeSupport)
        {
            // Writes the object under a "root" element, the same name ConvertFrom reads back,
            // passing the executing assembly to the serializer.
            return FarPoint.Win.Serializer.GetObjectXml((ISerializeSupport)value, "root", Assembly.GetExecutingAssembly());
        }
        return base.ConvertTo(context, culture, value, desttype);
    }
}
