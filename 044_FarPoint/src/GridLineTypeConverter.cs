/*
 * Lets designers create, inspect and persist GridLine values. CreateInstance rebuilds a GridLine
 * from edited property values, filling defaults for missing entries. ConvertFrom turns an XML
 * string into an object through Serializer.LoadObjectXml. ConvertTo produces an InstanceDescriptor
 * that picks the shortest GridLine constructor able to reproduce the value.
 */
using FarPoint.Win;
using FarPoint.Win.Spread;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;
internal class GridLineTypeConverter : TypeConverter
{
	public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
	{
        // Each entry falls back to a default when it is absent or of the wrong type: Flat,
        // LightGray, ControlLightLight, ControlDark and a width of 1.
        GridLineType type = propertyValues["Type"] is GridLineType ? (GridLineType)propertyValues["Type"] : GridLineType.Flat;
        Color color = propertyValues["Color"] is Color ? (Color)propertyValues["Color"] : Color.LightGray;
        Color highlightColor = propertyValues["HighlightColor"] is Color ? (Color) propertyValues["HighlightColor"] : SystemColors.ControlLightLight;
        Color shadowColor = propertyValues["ShadowColor"] is Color ? (Color)propertyValues["ShadowColor"] : SystemColors.ControlDark;
        int width = propertyValues["Width"] is int ? (int)propertyValues["Width"] : 1;
        return new GridLine(type, color, highlightColor, shadowColor, width);
	}

	public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
	{
		return true;
	}

	public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
	{
		// Only a GridLine gets its own property list; other values use the base behaviour.
		if (value is GridLine)
		{
			return TypeDescriptor.GetProperties(value);
		}
		return base.GetProperties(value);
	}

	public override bool GetPropertiesSupported(ITypeDescriptorContext context)
	{
		return true;
	}

	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	{
		if (sourceType.Equals(typeof(string)))
		{
			return true;
		}
		return base.CanConvertFrom(context, sourceType);
	}

	public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
	{
		object result;
		if (value is string)
		{
			try
			{
				// The string is parsed as XML under a root element named root. The result is
				// whatever object the XML describes, typed only as ISerializeSupport.
				result = Serializer.LoadObjectXml(typeof(ISerializeSupport), value as string, "root");
			}
			catch (Exception ex)
			{
				// Reflection wraps constructor failures in TargetInvocationException, so this loop
				// strips each such layer and rethrows the innermost exception.
				while (ex is TargetInvocationException && ex.InnerException != null)
				{
					ex = ex.InnerException;
				}
				throw ex;
			}
		}
		else
		{
			result = base.ConvertFrom(context, culture, value);
		}
		return result;
	}

	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
	{
		if (destinationType.Equals(typeof(InstanceDescriptor)))
		{
			return true;
		}
		return base.CanConvertTo(context, destinationType);
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
	{
		if (destinationType == typeof(InstanceDescriptor) && value is GridLine)
		{
			GridLine gridLine = (GridLine)value;
			// Only a width of -1 lets the width argument be omitted; any other width, 1 included,
			// uses the five-argument constructor.
			if (gridLine.Width == -1)
			{
				// With the default highlight and shadow colours, shorter forms apply. All defaults
				// use the parameterless constructor, a non-Flat type with LightGray uses the
				// type-only constructor, and any other colour uses type plus colour.
				if (gridLine.HighlightColor.Equals(SystemColors.ControlLightLight))
				{
					if (gridLine.ShadowColor.Equals(SystemColors.ControlDark))
					{
						if (gridLine.Color.Equals(Color.LightGray))
						{
							if (gridLine.Type == GridLineType.Flat)
							{
								return new InstanceDescriptor(value.GetType().GetConstructor(Type.EmptyTypes), null);
							}
							return new InstanceDescriptor(value.GetType().GetConstructor(new Type[]
							{
								typeof(GridLineType)
							}), new object[]
							{
								gridLine.Type
							});
						}
						else
						{
							return new InstanceDescriptor(value.GetType().GetConstructor(new Type[]
							{
								typeof(GridLineType),
								typeof(Color)
							}), new object[]
							{
								gridLine.Type,
								gridLine.Color
							});
						}
					}
				}
				// Reached when the width is -1 but the highlight or shadow colour differs from its
				// default.
				return new InstanceDescriptor(value.GetType().GetConstructor(new Type[]
				{
					typeof(GridLineType),
					typeof(Color),
					typeof(Color),
					typeof(Color)
				}), new object[]
				{
					gridLine.Type,
					gridLine.Color,
					gridLine.HighlightColor,
					gridLine.ShadowColor
				});
			}
			return new InstanceDescriptor(value.GetType().GetConstructor(new Type[]
			{
				typeof(GridLineType),
				typeof(Color),
				typeof(Color),
				typeof(Color),
				typeof(int)
			}), new object[]
			{
				gridLine.Type,
				gridLine.Color,
				gridLine.HighlightColor,
				gridLine.ShadowColor,
				gridLine.Width
			});
		}
		return base.ConvertTo(context, culture, value, destinationType);
	}
}
