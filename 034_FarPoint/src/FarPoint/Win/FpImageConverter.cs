using System;
using System.ComponentModel;
using System.Globalization;

namespace FarPoint.Win
{
	/// <summary>
	/// Shows a Picture (or an image property) in a property grid as an expandable object whose
	/// text tells whether an image is set.
	/// </summary>
	public class FpImageConverter : ExpandableObjectConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				Picture picture = value as Picture;
				object image = picture != null ? picture.Image : value;
				return image == null ? "(none)" : image.GetType().Name;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
