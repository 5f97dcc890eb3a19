/*
 * Design-time type converter for StyleInfo values, used for the header styles of a SpreadSkin.
 * CreateInstance builds a new StyleInfo from the values edited in the property grid. It copies
 * Renderer and CellType only under conditions that compare them with the skin's current style. The
 * string form carries no content: null shows as "none" and any style as "Custom", and ConvertFrom
 * maps "Custom" back to a fresh StyleInfo. Code serialization points at StyleInfo's parameterless
 * constructor and leaves the properties to be written separately.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Reflection;

internal class StyleInfoConverter : TypeConverter
{
	public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
	{
		return true;
	}

	public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
	{
		if (context != null && context.PropertyDescriptor != null)
		{
			if (propertyValues != null)
			{
                StyleInfo skSI = null;
                // This applies only to StyleInfo-typed properties. For the three header style
                // names, context.Instance is cast to SpreadSkin to read the current style, and any
                // other name leaves skSI null.
                if (context.PropertyDescriptor.PropertyType == typeof(StyleInfo))
                {
                    if (context.PropertyDescriptor.Name == "HeaderSelectedStyle")
                    {
                        skSI = ((SpreadSkin)context.Instance).HeaderSelectedStyle;
                    }
                    else if (context.PropertyDescriptor.Name == "HeaderHoverStyle")
                    {
                        skSI = ((SpreadSkin)context.Instance).HeaderHoverStyle;
                    }
                    else if (context.PropertyDescriptor.Name == "HeaderContainsSelectedStyle")
                    {
                        skSI = ((SpreadSkin)context.Instance).HeaderContainsSelectedStyle;
                    }

                    // When skSI is null, both flags stay false, so Renderer and CellType are both
                    // taken from propertyValues.
                    bool rendererUnchanged = false;
                    bool cellTypeUnchanged = false;
                    if (skSI != null)
                    {                            
                        // The == on the interface types compares references, so an equal but
                        // separate renderer or cell type object counts as different.
                        rendererUnchanged = !(skSI.Renderer == (IRenderer)propertyValues["Renderer"]);
                        cellTypeUnchanged = !(skSI.CellType == (ICellType)propertyValues["CellType"]);
                    }

                    StyleInfo si = new StyleInfo();
                    // Renderer is assigned when cellTypeUnchanged is false, which means the
                    // CellType entry is a different reference from the current one, or no current
                    // style was found.
                    if (!cellTypeUnchanged)
                    {
                        si.Renderer = (IRenderer)propertyValues["Renderer"];
                    }

                    // BackColor, ImeMode, ImeSentenceMode and InputScope are optional keys. Every
                    // other key is read and unboxed without a check.
                    if (propertyValues.Contains("BackColor"))
                        si.BackColor = (Color)propertyValues["BackColor"];

                    si.NoteIndicatorColor = (Color)propertyValues["NoteIndicatorColor"];
                    si.NoteStyle = (NoteStyle)propertyValues["NoteStyle"];
                    si.HorizontalAlignment = (CellHorizontalAlignment)propertyValues["HorizontalAlignment"];
                    si.NoteIndicatorSize = (Size)propertyValues["NoteIndicatorSize"];
                    si.NoteIndicatorPosition = (NoteIndicatorPosition)propertyValues["NoteIndicatorPosition"];
                    si.Locked = (bool)propertyValues["Locked"];
                    si.LockBackColor = (Color)propertyValues["LockBackColor"];
                    si.LockForeColor = (Color)propertyValues["LockForeColor"];
                    si.LockFont = (Font)propertyValues["LockFont"];
                    si.Border = (IBorder)propertyValues["Border"];


                    if (propertyValues.Contains("ImeMode"))
                        si.ImeMode = (ImeMode)propertyValues["ImeMode"];
                    if (propertyValues.Contains("ImeSentenceMode"))
                        si.ImeSentenceMode = (ImeSentenceMode)propertyValues["ImeSentenceMode"];
                    if (propertyValues.Contains("InputScope"))
                        si.InputScope = (InputScopeNameValue)propertyValues["InputScope"];

                    si.Font = (Font)propertyValues["Font"];
                    // Negative indents are clamped. For example, -5 is stored as 0, while 12 is
                    // stored as 12.
                    if ((int)propertyValues["TextIndent"] < 0)
                    {
                        si.TextIndent = 0;
                    }
                    else
                    {
                        si.TextIndent = (int)propertyValues["TextIndent"];
                    }

                    si.CellPadding = (CellPadding)propertyValues["CellPadding"];
                    si.VerticalAlignment = (CellVerticalAlignment)propertyValues["VerticalAlignment"];
                    si.Parent = (string)propertyValues["Parent"];
                    si.VisualStyles = (VisualStyles)propertyValues["VisualStyles"];
                    si.CanFocus = (bool)propertyValues["CanFocus"];
                    si.TabStop = (bool)propertyValues["TabStop"];

                    si.ForeColor = (Color)propertyValues["ForeColor"];
                    // CellType is assigned when rendererUnchanged is false, which means the
                    // Renderer entry differs by reference from the current one, or no current
                    // style was found.
                    if (!rendererUnchanged)
                    {
                        si.CellType = (ICellType)propertyValues["CellType"];
                    }
                    return si;
                }
			}
		}
		return base.CreateInstance(context, propertyValues);
	}

	public override bool GetPropertiesSupported(ITypeDescriptorContext context)
	{
		return true;
	}


	public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
	{
		return true;
	}

	/// <summary>
	/// Returns col itself when the list is null or empty. Otherwise it builds a new collection, in
	/// the original order, without the descriptors whose Name exactly matches an entry.
	/// </summary>
	private PropertyDescriptorCollection FilterProperties(PropertyDescriptorCollection col, string[] filteredProps)
	{
		if (filteredProps == null)
		{
			return col;
		}
		if (filteredProps.Length < 1)
		{
			return col;
		}

		ArrayList finalList = new ArrayList();
		foreach (PropertyDescriptor pd in col)
		{
			if (Array.IndexOf((Array)filteredProps, pd.Name) < 0)
			{
				finalList.Add(pd);
			}
		}

		return new PropertyDescriptorCollection(finalList.ToArray(typeof(PropertyDescriptor)) as PropertyDescriptor[]);
	}

	public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
	{
		// The exclusion list passed on is empty, so FilterProperties returns baseProps as
		// TypeDescriptor produced it.
		PropertyDescriptorCollection baseProps = TypeDescriptor.GetProperties(value, attributes);
		NamedStyle style = value as NamedStyle;
		ArrayList al = new ArrayList();
		return this.FilterProperties(baseProps, al.ToArray(typeof(string)) as string[]);
	}

	public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
	{
		// Offers two choices, null and a default StyleInfo. A new StyleInfo is created on each
		// call.
		return new StandardValuesCollection(new object[] { null, new StyleInfo()});
    }


	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	{
		if (sourceType == typeof(string))
		{
			return true;
		}
		return base.CanConvertFrom(context, sourceType);
	}

	/// <summary>
	/// Only the exact strings "Custom" and "none" are recognised. Any other string, and any
	/// non-string value, yields null.
	/// </summary>
	public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
	{
		string stringValue;
		stringValue = value as string;
		if (stringValue != null)
		{
			if (stringValue.Equals("Custom"))
			{
				return new StyleInfo();
			}
			else if (stringValue.Equals("none"))
			{
				return null;
			}
		}
		return null;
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
		if (destinationType == typeof(InstanceDescriptor))
		{
			StyleInfo si = (StyleInfo)value;
			// The constructor takes no arguments, and the argument list is passed as null. Because
			// isComplete is false, the style's property values have to be serialized separately.
			return new InstanceDescriptor(typeof(StyleInfo).GetConstructor(Type.EmptyTypes), null, false);
		}
		else if (destinationType == typeof(string))
		{
			// The text only tells whether a style is set, and ConvertFrom maps these two words
			// back.
			if (value == null)
			{
				return "none";
			}
			return "Custom";
		}			
		return base.ConvertTo(context, culture, value, destinationType);	
		
	}
}
