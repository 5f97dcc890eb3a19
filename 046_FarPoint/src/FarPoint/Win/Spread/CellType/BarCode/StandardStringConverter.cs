/*
 * Lets the empty string appear in the property grid as the word "Standard", and converts it back.
 * Values are compared through ToString, so value must not be null.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace FarPoint.Win.Spread.CellType.BarCode
{
	internal class StandardStringConverter : StringConverter
	{
		public const string StandardValue = "Standard";

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// An empty value or the literal "Standard" is shown as "Standard"; any other value
				// is shown as its own text.
				if (value.ToString() == "" || value.ToString() == FarPoint.Win.Spread.CellType.BarCode.StandardStringConverter.StandardValue)
				{
					return FarPoint.Win.Spread.CellType.BarCode.StandardStringConverter.StandardValue;
				}

				return value.ToString();
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// The reverse mapping: "Standard" or empty input is stored as the empty string, and
			// any other text is kept unchanged.
			if (value.ToString() == FarPoint.Win.Spread.CellType.BarCode.StandardStringConverter.StandardValue || value.ToString() == "")
			{
				return "";
			}

			return value.ToString();
		}
	}
}
