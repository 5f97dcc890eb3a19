/*
 * Converts between an XML string and an ISerializeSupport object. Strings are loaded through
 * Serializer.LoadObjectXml with a "root" element, and objects are written back to such a string
 * with Serializer.GetObjectXml. All other conversions go to the base TypeConverter.
 */
using System;
using FarPoint.Win;

internal class SerializeSupportConverter:System.ComponentModel.TypeConverter
{
	public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
	{
		if (sourceType == typeof(string))
			return true;
		
		return base.CanConvertFrom(context, sourceType);
	}

	public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
	{
		if (value is string)
		{
			try
			{
				return FarPoint.Win.Serializer.LoadObjectXml(typeof(FarPoint.Win.ISerializeSupport),(string)value,"root");
			}
			catch(Exception e)
			{
                // Each TargetInvocationException layer that has an inner exception is peeled off,
                // so the caller receives the innermost cause of the load failure.
                while(e is System.Reflection.TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }

                throw e;
			}
		}
		return base.ConvertFrom(context, culture, value);
	}

	public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
	{
		return base.CanConvertTo(context, destinationType);
	}

	public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
	{
		// This path only applies to string output from an ISerializeSupport value; any other pair
		// goes to the base converter.
		if (destinationType == typeof(string) && value is ISerializeSupport)
		{
			return FarPoint.Win.Serializer.GetObjectXml((ISerializeSupport) value, "root",System.Reflection.Assembly.GetExecutingAssembly());
		}			
		return base.ConvertTo(context, culture, value, destinationType);
	}
}
