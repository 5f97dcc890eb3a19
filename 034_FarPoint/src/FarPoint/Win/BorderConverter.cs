using System;
using System.ComponentModel;
using System.Globalization;

namespace FarPoint.Win
{
	/// <summary>
	/// Shows a border in a property grid as an expandable object named by its type, and turns
	/// the XML text of a border (see Serializer.GetObjectXml) back into a border.
	/// </summary>
	public class BorderConverter : ExpandableObjectConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null)
			{
				if (text.Trim().Length == 0 || text == "(none)")
				{
					return null;
				}
				return Serializer.LoadObjectXml(typeof(IBorder), text, "root");
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return value == null ? "(none)" : value.GetType().Name;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
