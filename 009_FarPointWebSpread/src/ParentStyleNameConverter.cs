/*
 * Supplies the drop-down list of parent style names for a style-name property in a design-time
 * property grid, and maps between the display text "(none)" and a null name. GetStandardValues
 * builds the list in three steps: first a null entry, then every name in
 * DefaultStyleCollection.Styles, then the names in the edited object's NamedStyles collection,
 * which it finds by reflection. That last step skips the object's own StyleName, so a style is not
 * offered as its own parent.
 */
using System;
using System.Collections;
using System.ComponentModel;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	public class ParentStyleNameConverter : TypeConverter
	{
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList values = new ArrayList();
			// The null entry is what ConvertTo shows as "(none)", which lets the user clear the
			// parent name.
			values.Add(null);
			foreach (NamedStyle n in DefaultStyleCollection.Styles)
			{
				values.Add(n.Name);
			}

			if (context != null && context.Instance != null)
			{
				NamedStyleCollection names = null;
				object c = context.Instance;
				// When several objects are selected at once, the instance is a one-dimensional
				// array, and only its first element is inspected.
				if (c is Array && ((Array)c).Rank == 1 && ((Array)c).Length > 0)
				{
					c = ((Array)c).GetValue(((Array)c).GetLowerBound(0));
				}
				string currentName = null;
				System.Reflection.PropertyInfo pi = c.GetType().GetProperty("NamedStyles");
				if (pi == null)
				{
					// Falls back to a non-public instance property, so a type such as RowHeader,
					// whose NamedStyles is internal, still supplies its names.
					pi = c.GetType().GetProperty("NamedStyles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				}
				if (pi != null)
				{
					names = (NamedStyleCollection)pi.GetValue(c, null);
				}
				pi = c.GetType().GetProperty("StyleName");
				if (pi != null)
				{
					currentName = (string)pi.GetValue(c, null);
				}

				if (names != null && names.Count > 0)
				{
					foreach (NamedStyle n in names)
					{
						if (n.Name != currentName)
						{
							values.Add(n.Name);
						}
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
				// Equals is an ordinal, case-sensitive match, so only the exact text "(none)" maps
				// back to null; any other string, including an empty one, is kept as the name.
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
