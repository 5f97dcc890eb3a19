namespace FarPoint.Win.Spread.Design
{
	using System;
	using System.IO;
	using System.Reflection;
	using System.Drawing;

	static class GetImageHelper
	{
		internal static Image GetInToolboxBitmapAttribute(Type type)
		{
			// Only attributes declared on the type itself are read, not inherited ones.
			object[] attributes = type.GetCustomAttributes(typeof(ToolboxBitmapAttribute), false);
			if (attributes != null && attributes.Length > 0)
			{
				return (attributes[0] as ToolboxBitmapAttribute).GetImage(type);
			}
			// Without the attribute, the default attribute's image for the type is used.
			return ToolboxBitmapAttribute.Default.GetImage(type);
		}

		internal static Image GetInToolboxBitmapAttribute(object value)
		{
			if (value == null)
			{
				return ToolboxBitmapAttribute.Default.GetImage(typeof(object));
			}
			return GetInToolboxBitmapAttribute(value.GetType());
		}

		internal static Icon GetEmbeddedIcon(string name)
		{
			string resource = name;
			// The name must be the full manifest resource name in the RalraNo assembly; if it is
			// not found the stream is null and the Icon constructor throws.
			using (Stream stream = typeof(FarPoint.Win.Spread.RalraNo).Assembly.GetManifestResourceStream(resource))
			{
				return new Icon(stream);
			}
		}
	}
}
