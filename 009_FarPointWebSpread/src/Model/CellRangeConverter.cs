/*
 * Converts CellRange to and from a string for designers and property grids: text is read as four
 * comma-separated integers, and anything that cannot be read becomes CellRange(0, 0, 0, 0).
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Globalization;

#endregion

namespace FarPoint.Web.Spread.Model
{
	public class CellRangeConverter : TypeConverter
	{

		#region methods

		// Methods
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return (sourceType == typeof(string));
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return (destinationType == typeof(string));
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value != null && value.GetType() == typeof(string))
			{
				string str = value as string;
				// An optional CellRange: prefix is removed, so CellRange: 2, 3, 4, 5 gives row 2,
				// column 3, 4 rows and 5 columns; any count of parts other than four, or a part
				// int.Parse rejects, falls through to the zero range.
				str = str.Replace("CellRange: ", "");

				string[] args = str.Split(',');
				if (args != null && args.Length == 4)
				{
					try
					{
						int row = int.Parse(args[0].Trim());
						int col = int.Parse(args[1].Trim());
						int rowCount = int.Parse(args[2].Trim());
						int colCount = int.Parse(args[3].Trim());
						return new CellRange(row, col, rowCount, colCount);
					}
					catch 
					{ 
						// something wrong with the string conversion,
					}
				}
			}

			return new CellRange(0, 0, 0, 0);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// The text form is whatever CellRange.ToString returns.
				CellRange i = value as CellRange;
				return i.ToString();
			}
			return null;
		}

		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			// Ignores the supplied property values and returns a zero range.
			return new CellRange(0, 0, 0, 0);
		}

		#endregion
	}
}
