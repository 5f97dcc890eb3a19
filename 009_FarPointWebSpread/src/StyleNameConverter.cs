/*
 * Offers a design-time drop-down of style names and converts between a null name and the display
 * text "(none)". The list holds null plus each name in the edited object's NamedStyles collection.
 * Reflection finds that collection through a public property first and then a non-public instance
 * property, on the object itself or, for a multi-selection, on the first array element. Unlike the
 * parent-style list, it adds no default styles and excludes no name.
 */
using System;
using System.Collections;
using System.ComponentModel;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	public class StyleNameConverter : TypeConverter
	{
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList values = new ArrayList();
			values.Add(null);

			if (context != null && context.Instance != null)
			{
				NamedStyleCollection names = null;
				object c = context.Instance;
				// An empty or multi-dimensional array is left as it is; an array type has no
				// NamedStyles property, so the list then holds only null.
				if (c is Array && ((Array)c).Rank == 1 && ((Array)c).Length > 0)
				{
					c = ((Array)c).GetValue(((Array)c).GetLowerBound(0));
				}
				System.Reflection.PropertyInfo pi = c.GetType().GetProperty("NamedStyles");
				if (pi == null)
				{
					pi = c.GetType().GetProperty("NamedStyles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				}
				if (pi != null)
				{
					names = (NamedStyleCollection)pi.GetValue(c, null);
				}
				
				if (names != null && names.Count > 0)
				{
					foreach (NamedStyle n in names)
					{
						values.Add(n.Name);
					}
				}
			}

			return new TypeConverter.StandardValuesCollection(values);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				if (((string)value).Equals("(none)"))
				{
					return null;
				}
				return value;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				if (value == null)
				{
					return "(none)";
				}
				return value.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
