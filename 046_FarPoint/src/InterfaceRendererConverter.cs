using System;
using System.Collections;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

class InterfaceRendererConverter : TypeConverter
{
	/// <summary>
	/// Returning true makes the grid rebuild the renderer through CreateInstance whenever one of
	/// its sub-properties changes.
	/// </summary>
	public override bool GetCreateInstanceSupported (ITypeDescriptorContext context)
	{
		return true;
	}

	/// <summary>
	/// The property grid calls this after a sub-property of the renderer is edited. dict holds the
	/// new values of every property returned by GetProperties. The result replaces the skin's
	/// renderer. This method never edits the current renderer in place.
	/// </summary>
	public override object CreateInstance(ITypeDescriptorContext context, IDictionary dict)
	{
		// Only the InterfaceRenderer property of a SpreadSkin is rebuilt here. Any other context,
		// a null dict, or a renderer of another type falls through to the base converter.
		if ((((context != null) && (context.PropertyDescriptor != null)) && (dict != null)) && (context.PropertyDescriptor.Name == "InterfaceRenderer")) 
		{
			FarPoint.Win.Spread.SpreadSkin skin = context.Instance as FarPoint.Win.Spread.SpreadSkin;
			if (skin != null)
			{
				if (skin.InterfaceRenderer is FarPoint.Win.Spread.EnhancedInterfaceRenderer)
				{
					// Cloning first keeps any state the dict does not carry. Only the entries
					// listed below are copied onto the clone.
					FarPoint.Win.Spread.EnhancedInterfaceRenderer component = ((FarPoint.Win.Spread.EnhancedInterfaceRenderer) skin.InterfaceRenderer).Clone() as FarPoint.Win.Spread.EnhancedInterfaceRenderer;
					// Each listed key must be in dict with a value of the cast type. A missing key
					// or a wrong type makes the cast throw.
					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).ArrowColorDisabled != ((Color)(dict["ArrowColorDisabled"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).ArrowColorDisabled = ((Color)(dict["ArrowColorDisabled"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).ArrowColorEnabled != ((Color)(dict["ArrowColorEnabled"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).ArrowColorEnabled = ((Color)(dict["ArrowColorEnabled"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).ForeColor != ((Color)(dict["ForeColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).ForeColor = ((Color)(dict["ForeColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).GrayAreaColor != ((Color)(dict["GrayAreaColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).GrayAreaColor = ((Color)(dict["GrayAreaColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).RangeGroupBackgroundColor != ((Color)(dict["RangeGroupBackgroundColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).RangeGroupBackgroundColor = ((Color)(dict["RangeGroupBackgroundColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).RangeGroupButtonBorderColor != ((Color)(dict["RangeGroupButtonBorderColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).RangeGroupButtonBorderColor = ((Color)(dict["RangeGroupButtonBorderColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).RangeGroupLineColor != ((Color)(dict["RangeGroupLineColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).RangeGroupLineColor = ((Color)(dict["RangeGroupLineColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).ScrollBoxBackgroundColor != ((Color)(dict["ScrollBoxBackgroundColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).ScrollBoxBackgroundColor = ((Color)(dict["ScrollBoxBackgroundColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SheetTabBorderColor != ((Color)(dict["SheetTabBorderColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SheetTabBorderColor = ((Color)(dict["SheetTabBorderColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SheetTabLowerActiveColor != ((Color)(dict["SheetTabLowerActiveColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SheetTabLowerActiveColor = ((Color)(dict["SheetTabLowerActiveColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SheetTabLowerNormalColor != ((Color)(dict["SheetTabLowerNormalColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SheetTabLowerNormalColor = ((Color)(dict["SheetTabLowerNormalColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SheetTabUpperActiveColor != ((Color)(dict["SheetTabUpperActiveColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SheetTabUpperActiveColor = ((Color)(dict["SheetTabUpperActiveColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SheetTabUpperNormalColor != ((Color)(dict["SheetTabUpperNormalColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SheetTabUpperNormalColor = ((Color)(dict["SheetTabUpperNormalColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SplitBarBackgroundColor != ((Color)(dict["SplitBarBackgroundColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SplitBarBackgroundColor = ((Color)(dict["SplitBarBackgroundColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SplitBarDarkColor != ((Color)(dict["SplitBarDarkColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SplitBarDarkColor = ((Color)(dict["SplitBarDarkColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SplitBarLightColor != ((Color)(dict["SplitBarLightColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SplitBarLightColor = ((Color)(dict["SplitBarLightColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SplitBoxBackgroundColor != ((Color)(dict["SplitBoxBackgroundColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SplitBoxBackgroundColor = ((Color)(dict["SplitBoxBackgroundColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SplitBoxBorderColor != ((Color)(dict["SplitBoxBorderColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).SplitBoxBorderColor = ((Color)(dict["SplitBoxBorderColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabStripBackgroundColor != ((Color)(dict["TabStripBackgroundColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabStripBackgroundColor = ((Color)(dict["TabStripBackgroundColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabShape != ((FarPoint.Win.Spread.EnhancedInterfaceRenderer.SheetTabShape)(dict["TabShape"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabShape = ((FarPoint.Win.Spread.EnhancedInterfaceRenderer.SheetTabShape)(dict["TabShape"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabStripButtonLowerActiveColor != ((Color)(dict["TabStripButtonLowerActiveColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabStripButtonLowerActiveColor = ((Color)(dict["TabStripButtonLowerActiveColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabStripButtonLowerNormalColor != ((Color)(dict["TabStripButtonLowerNormalColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabStripButtonLowerNormalColor = ((Color)(dict["TabStripButtonLowerNormalColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabStripButtonLowerPressedColor != ((Color)(dict["TabStripButtonLowerPressedColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabStripButtonLowerPressedColor = ((Color)(dict["TabStripButtonLowerPressedColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabStripButtonUpperActiveColor != ((Color)(dict["TabStripButtonUpperActiveColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabStripButtonUpperActiveColor = ((Color)(dict["TabStripButtonUpperActiveColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabStripButtonUpperNormalColor != ((Color)(dict["TabStripButtonUpperNormalColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabStripButtonUpperNormalColor = ((Color)(dict["TabStripButtonUpperNormalColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabStripButtonUpperPressedColor != ((Color)(dict["TabStripButtonUpperPressedColor"]))) 
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabStripButtonUpperPressedColor = ((Color)(dict["TabStripButtonUpperPressedColor"]));

					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer) component).TabStripButtonStyle != ((FarPoint.Win.Spread.EnhancedInterfaceRenderer.ButtonStyles)(dict["TabStripButtonStyle"])))
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer)component).TabStripButtonStyle = ((FarPoint.Win.Spread.EnhancedInterfaceRenderer.ButtonStyles)(dict["TabStripButtonStyle"]));

					// FlatStyle is the Windows Forms enum, unlike the two renderer-specific enums
					// used for TabShape and TabStripButtonStyle.
					if (((FarPoint.Win.Spread.EnhancedInterfaceRenderer)component).TabStripButtonFlatStyle != ((FlatStyle)(dict["TabStripButtonFlatStyle"])))
						((FarPoint.Win.Spread.EnhancedInterfaceRenderer)component).TabStripButtonFlatStyle = ((FlatStyle)(dict["TabStripButtonFlatStyle"]));

					return component;
				}
				else if (skin.InterfaceRenderer is FarPoint.Win.Spread.FlatInterfaceRenderer)
				{
					// Unlike the enhanced branch, this starts from a fresh default renderer, so
					// only values present in dict carry over.
					FarPoint.Win.Spread.IInterfaceRenderer intRenderer = new FarPoint.Win.Spread.FlatInterfaceRenderer();
					Type t = intRenderer.GetType();
					foreach (string propStr in dict.Keys)
					{
						// Null or empty keys are skipped, as are keys that match no public
						// property or only a read-only one. Such entries are ignored without an
						// error.
						if (propStr != null && propStr != string.Empty)
						{
							PropertyInfo propInfo = t.GetProperty(propStr);
							if ((propInfo != null) && propInfo.CanWrite)
							{
								// The empty index array is for a non-indexed property. A value of
								// the wrong type makes SetValue throw.
								propInfo.SetValue(intRenderer, dict[propStr], new object[] { });
							}
						}
					}
					return intRenderer;
				}
			}
		}
		return base.CreateInstance(context, dict);
	}

	public override bool GetPropertiesSupported(ITypeDescriptorContext context)
	{   
		return true;
	}

	public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
	{
		// Using the renderer's own descriptors lets the grid expand it and list its colours and
		// shapes. This is also what CreateInstance later receives in dict.
		if (value is FarPoint.Win.Spread.IInterfaceRenderer)
		{
			return TypeDescriptor.GetProperties(value, attributes);
		}
		return base.GetProperties(value);
	}

	public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
	{
		//Specifying that we want to supply a list for the dropdown 
		return true;
	}

	public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
	{
		//Create a list of possible values
		object[] values = {
			null,
			new FarPoint.Win.Spread.EnhancedInterfaceRenderer(),
			new FarPoint.Win.Spread.FlatInterfaceRenderer()
		};

		//Return the StandardValuesCollection into which we put our list
		return new StandardValuesCollection(values);
	}

	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	{       
		if (sourceType == typeof(string))
			return true;
		return base.CanConvertFrom(context, sourceType);
	}

	public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
	{       
		//If we are passed a string we can convert it
		//to a valid member of our list
		if (value is string)
		{
			// The matching is exact and case-sensitive. Text that matches no entry returns null,
			// the same result as "(none)".
			if (((string)value).Equals("(none)"))
				return null;
			else if (((string)value).Equals("EnhancedInterfaceRenderer"))
				return new FarPoint.Win.Spread.EnhancedInterfaceRenderer();
			else if (((string)value).Equals("FlatInterfaceRenderer"))
				return new FarPoint.Win.Spread.FlatInterfaceRenderer();
		}
		return null;
	}

	public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
	{
		// This lets the code generator emit a constructor call for the renderer.
		if (destType.Equals(typeof(InstanceDescriptor)))
			return true;
		return base.CanConvertTo(context, destType);
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
	{
		if (destType == typeof(InstanceDescriptor))
		{
			// The value must be non-null and its type must have a public parameterless
			// constructor.
			ConstructorInfo ci = value.GetType().GetConstructor(new Type[] { });
			// Passing false for isComplete tells the serializer that the constructor call alone
			// does not rebuild the object. The serializer then also writes the renderer's property
			// settings.
			return new InstanceDescriptor(ci, new object[] { }, false);
		}
		else
		{
			// This text must match the strings ConvertFrom accepts for a selection to round-trip.
			if (value == null)
				return "(none)";
			else
				return value.ToString();
		}
	}
}
