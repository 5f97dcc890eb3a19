/*
 * Lets a designer edit a skin's InterfaceRenderer property as a choice among none, an enhanced
 * renderer and a flat renderer, with text and code-serialization conversions. The property grid
 * takes its dropdown entries from GetStandardValues and turns typed text into an instance through
 * ConvertFrom. ConvertTo produces either display text or an InstanceDescriptor that a serializer
 * uses to emit a parameterless constructor call. When a nested renderer property is edited, the
 * grid calls CreateInstance with every property value in a dictionary, and a new renderer is built
 * from the current one. GetProperties exposes the renderer's own properties so they can be
 * expanded in the grid.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Type converter for renderer values; the "(none)" text and the null value stand for each other in
/// both conversion directions.
/// </summary>
class InterfaceRendererConverter : TypeConverter
{
	/// <summary>
	/// Returning true makes the grid rebuild the renderer through CreateInstance after a
	/// sub-property edit, rather than setting it in place.
	/// </summary>
	public override bool GetCreateInstanceSupported (ITypeDescriptorContext context)
	{
		return true;
	}

	/// <summary>
	/// Returns a new renderer of the same kind as the skin's current one, filled from the edited
	/// values in dict.
	/// </summary>
	public override object CreateInstance(ITypeDescriptorContext context, IDictionary dict)
	{
		// Only the InterfaceRenderer property of a known owner is handled here; any other request
		// goes to the base converter at the end.
		if ((((context != null) && (context.PropertyDescriptor != null)) && (dict != null)) && (context.PropertyDescriptor.Name == "InterfaceRenderer")) 
		{
			// The owning object must be a SpreadSkin, since its current renderer decides which
			// branch runs.
			FarPoint.Win.Spread.SpreadSkin skin = context.Instance as FarPoint.Win.Spread.SpreadSkin;
			if (skin != null)
			{
				// The enhanced renderer is cloned first, so any of its state not listed below
				// carries over unchanged into the result.
				if (skin.InterfaceRenderer is FarPoint.Win.Spread.EnhancedInterfaceRenderer)
				{
					FarPoint.Win.Spread.EnhancedInterfaceRenderer component = ((FarPoint.Win.Spread.EnhancedInterfaceRenderer) skin.InterfaceRenderer).Clone() as FarPoint.Win.Spread.EnhancedInterfaceRenderer;
					// Each value is cast straight from dict, so every key read below must be
					// present with a value of the matching type. A setter runs only when the
					// dictionary value differs from the clone's value.
					if (component.ArrowColorDisabled != ((Color)(dict["ArrowColorDisabled"]))) 
						component.ArrowColorDisabled = ((Color)(dict["ArrowColorDisabled"]));

					if (component.ArrowColorEnabled != ((Color)(dict["ArrowColorEnabled"]))) 
						component.ArrowColorEnabled = ((Color)(dict["ArrowColorEnabled"]));

					if (component.ForeColor != ((Color)(dict["ForeColor"]))) 
						component.ForeColor = ((Color)(dict["ForeColor"]));

					if (component.GrayAreaColor != ((Color)(dict["GrayAreaColor"]))) 
						component.GrayAreaColor = ((Color)(dict["GrayAreaColor"]));

					if (component.RangeGroupBackgroundColor != ((Color)(dict["RangeGroupBackgroundColor"]))) 
						component.RangeGroupBackgroundColor = ((Color)(dict["RangeGroupBackgroundColor"]));

					if (component.RangeGroupButtonBorderColor != ((Color)(dict["RangeGroupButtonBorderColor"]))) 
						component.RangeGroupButtonBorderColor = ((Color)(dict["RangeGroupButtonBorderColor"]));

					if (component.RangeGroupLineColor != ((Color)(dict["RangeGroupLineColor"]))) 
						component.RangeGroupLineColor = ((Color)(dict["RangeGroupLineColor"]));

					if (component.ScrollBoxBackgroundColor != ((Color)(dict["ScrollBoxBackgroundColor"]))) 
						component.ScrollBoxBackgroundColor = ((Color)(dict["ScrollBoxBackgroundColor"]));

					if (component.SheetTabBorderColor != ((Color)(dict["SheetTabBorderColor"]))) 
						component.SheetTabBorderColor = ((Color)(dict["SheetTabBorderColor"]));

					if (component.SheetTabLowerActiveColor != ((Color)(dict["SheetTabLowerActiveColor"]))) 
						component.SheetTabLowerActiveColor = ((Color)(dict["SheetTabLowerActiveColor"]));

					if (component.SheetTabLowerNormalColor != ((Color)(dict["SheetTabLowerNormalColor"]))) 
						component.SheetTabLowerNormalColor = ((Color)(dict["SheetTabLowerNormalColor"]));

					if (component.SheetTabUpperActiveColor != ((Color)(dict["SheetTabUpperActiveColor"]))) 
						component.SheetTabUpperActiveColor = ((Color)(dict["SheetTabUpperActiveColor"]));

					if (component.SheetTabUpperNormalColor != ((Color)(dict["SheetTabUpperNormalColor"]))) 
						component.SheetTabUpperNormalColor = ((Color)(dict["SheetTabUpperNormalColor"]));

					if (component.SplitBarBackgroundColor != ((Color)(dict["SplitBarBackgroundColor"]))) 
						component.SplitBarBackgroundColor = ((Color)(dict["SplitBarBackgroundColor"]));

					if (component.SplitBarDarkColor != ((Color)(dict["SplitBarDarkColor"]))) 
						component.SplitBarDarkColor = ((Color)(dict["SplitBarDarkColor"]));

					if (component.SplitBarLightColor != ((Color)(dict["SplitBarLightColor"]))) 
						component.SplitBarLightColor = ((Color)(dict["SplitBarLightColor"]));

					if (component.SplitBoxBackgroundColor != ((Color)(dict["SplitBoxBackgroundColor"]))) 
						component.SplitBoxBackgroundColor = ((Color)(dict["SplitBoxBackgroundColor"]));

					if (component.SplitBoxBorderColor != ((Color)(dict["SplitBoxBorderColor"]))) 
						component.SplitBoxBorderColor = ((Color)(dict["SplitBoxBorderColor"]));

					if (component.TabStripBackgroundColor != ((Color)(dict["TabStripBackgroundColor"]))) 
						component.TabStripBackgroundColor = ((Color)(dict["TabStripBackgroundColor"]));

					// TabShape and the two button-style entries hold enum values, not colours, and
					// are cast to their own types.
					if (component.TabShape != ((FarPoint.Win.Spread.EnhancedInterfaceRenderer.SheetTabShape)(dict["TabShape"]))) 
						component.TabShape = ((FarPoint.Win.Spread.EnhancedInterfaceRenderer.SheetTabShape)(dict["TabShape"]));

					if (component.TabStripButtonLowerActiveColor != ((Color)(dict["TabStripButtonLowerActiveColor"]))) 
						component.TabStripButtonLowerActiveColor = ((Color)(dict["TabStripButtonLowerActiveColor"]));

					if (component.TabStripButtonLowerNormalColor != ((Color)(dict["TabStripButtonLowerNormalColor"]))) 
						component.TabStripButtonLowerNormalColor = ((Color)(dict["TabStripButtonLowerNormalColor"]));

					if (component.TabStripButtonLowerPressedColor != ((Color)(dict["TabStripButtonLowerPressedColor"]))) 
						component.TabStripButtonLowerPressedColor = ((Color)(dict["TabStripButtonLowerPressedColor"]));

					if (component.TabStripButtonUpperActiveColor != ((Color)(dict["TabStripButtonUpperActiveColor"]))) 
						component.TabStripButtonUpperActiveColor = ((Color)(dict["TabStripButtonUpperActiveColor"]));

					if (component.TabStripButtonUpperNormalColor != ((Color)(dict["TabStripButtonUpperNormalColor"]))) 
						component.TabStripButtonUpperNormalColor = ((Color)(dict["TabStripButtonUpperNormalColor"]));

					if (component.TabStripButtonUpperPressedColor != ((Color)(dict["TabStripButtonUpperPressedColor"]))) 
						component.TabStripButtonUpperPressedColor = ((Color)(dict["TabStripButtonUpperPressedColor"]));

					if (component.TabStripButtonStyle != ((FarPoint.Win.Spread.EnhancedInterfaceRenderer.ButtonStyles)(dict["TabStripButtonStyle"])))
						component.TabStripButtonStyle = ((FarPoint.Win.Spread.EnhancedInterfaceRenderer.ButtonStyles)(dict["TabStripButtonStyle"]));

					if (component.TabStripButtonFlatStyle != ((FlatStyle)(dict["TabStripButtonFlatStyle"])))
						component.TabStripButtonFlatStyle = ((FlatStyle)(dict["TabStripButtonFlatStyle"]));

					return component;
				}
				else if (skin.InterfaceRenderer is FarPoint.Win.Spread.FlatInterfaceRenderer)
				{
					// The flat renderer starts from a fresh default instance rather than a clone,
					// so any property missing from dict keeps its default.
					FarPoint.Win.Spread.IInterfaceRenderer intRenderer = new FarPoint.Win.Spread.FlatInterfaceRenderer();
					Type t = intRenderer.GetType();
					// Keys are matched by name to public properties through reflection; a key with
					// no matching property, or a read-only one, is skipped.
					foreach (string propStr in dict.Keys)
					{
						if (propStr != null && propStr != string.Empty)
						{
							PropertyInfo propInfo = t.GetProperty(propStr);
							if ((propInfo != null) && propInfo.CanWrite)
							{
								// The empty array is the index-argument list, which suits ordinary
								// non-indexed properties.
								propInfo.SetValue(intRenderer, dict[propStr], new object[] { });
							}
						}
					}
					return intRenderer;
				}
			}
		}
		// Reached when the context, dictionary or property name check fails, when the owner is not
		// a SpreadSkin, or when its renderer is neither of the two handled kinds.
		return base.CreateInstance(context, dict);
	}

	public override bool GetPropertiesSupported(ITypeDescriptorContext context)
	{   
		return true;
	}

	/// <summary>
	/// For a renderer value, returns its own properties filtered by the given attributes; this is
	/// what lets the grid expand the renderer and later pass those values to CreateInstance.
	/// </summary>
	public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
	{
		if (value is FarPoint.Win.Spread.IInterfaceRenderer)
		{
			return TypeDescriptor.GetProperties(value, attributes);
		}
		// Any other value goes to the base lookup, which is called without the attributes filter.
		return base.GetProperties(value);
	}

	public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
	{
		//Specifying that we want to supply a list for the dropdown 
		return true;
	}

	/// <summary>
	/// The list has three entries, with null first as the "(none)" choice. New renderer instances
	/// are created on every call.
	/// </summary>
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

	/// <summary>
	/// Only string is added as a source type, matching the names accepted by ConvertFrom.
	/// </summary>
	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	{       
		if (sourceType == typeof(string))
			return true;
		return base.CanConvertFrom(context, sourceType);
	}

	/// <summary>
	/// Only three exact, case-sensitive strings are recognised.
	/// </summary>
	public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
	{       
		//If we are passed a string we can convert it
		//to a valid member of our list
		if (value is string)
		{
			// "(none)" gives null, the same text ConvertTo produces for a null value.
			if (((string)value).Equals("(none)"))
				return null;
			else if (((string)value).Equals("EnhancedInterfaceRenderer"))
				return new FarPoint.Win.Spread.EnhancedInterfaceRenderer();
			else if (((string)value).Equals("FlatInterfaceRenderer"))
				return new FarPoint.Win.Spread.FlatInterfaceRenderer();
		}
		// Any other string, and any value that is not a string, also gives null rather than
		// raising an error.
		return null;
	}

	/// <summary>
	/// Allowing InstanceDescriptor lets the designer serializer write the renderer as code.
	/// </summary>
	public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
	{
		if (destType.Equals(typeof(InstanceDescriptor)))
			return true;
		return base.CanConvertTo(context, destType);
	}

	/// <summary>
	/// Handles two cases: InstanceDescriptor for code generation, and text for anything else,
	/// whatever destType asks for.
	/// </summary>
	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
	{
		if (destType == typeof(InstanceDescriptor))
		{
			// Uses the runtime type's public parameterless constructor. Passing false marks the
			// description as incomplete, so the serializer also writes the instance's property
			// values after the constructor call.
			ConstructorInfo ci = value.GetType().GetConstructor(new Type[] { });
			return new InstanceDescriptor(ci, new object[] { }, false);
		}
		else
		{
			// Null is shown as "(none)" so that ConvertFrom can read it back as null; other values
			// use their ToString text.
			if (value == null)
				return "(none)";
			else
				return value.ToString();
		}
	}
}
