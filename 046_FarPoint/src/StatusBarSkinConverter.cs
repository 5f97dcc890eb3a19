/*
 * Design-time type converter for status bar skins: it offers a dropdown of predefined skins,
 * converts between names and skin objects, and rebuilds a skin from values edited in the property
 * grid. ConvertFrom maps a name to the Clone() of the matching StatusBarDefaultSkin member, or
 * returns null. ConvertTo turns a skin back into its Name, null into "(none)", and any value into
 * an InstanceDescriptor for code serialization. CreateInstance starts from the owning SpreadSkin's
 * current StatusBarSkin and applies the edited values to a clone of it.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using FarPoint.Win.Spread;

internal class StatusBarSkinConverter : TypeConverter
{
	public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
	{
		return true; 
	}

	/// <summary>
	/// This applies only when context.Instance is a SpreadSkin and property values are supplied. In
	/// every other case it falls back to base TypeConverter.CreateInstance, which returns null.
	/// </summary>
	public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
	{
		if (context != null && context.PropertyDescriptor != null)
		{
			if (propertyValues != null)
			{
                SpreadSkin sdksk = context.Instance as SpreadSkin;
                if (sdksk != null)
                {
                    // Changes are applied to the result of Clone() rather than to
                    // sdksk.StatusBarSkin itself, and that result is what is returned as the new
                    // value.
                    StatusBarSkin ss = sdksk.StatusBarSkin.Clone() as StatusBarSkin;

                    // Each of these keys is read and unboxed without a Contains check, so the
                    // dictionary is expected to carry BackColor, ForeColor, the four zoom colors
                    // and Font.
                    if (ss.BackColor != (Color)propertyValues["BackColor"])
                    {
                        ss.BackColor = (Color)propertyValues["BackColor"];
                    }
                    if (ss.ForeColor != (Color)propertyValues["ForeColor"])
                    {
                        ss.ForeColor = (Color)propertyValues["ForeColor"];
                    }
                    if (ss.ZoomButtonHoverColor != (Color)propertyValues["ZoomButtonHoverColor"])
                    {
                        ss.ZoomButtonHoverColor = (Color)propertyValues["ZoomButtonHoverColor"];
                    }
                    if (ss.ZoomSliderColor != (Color)propertyValues["ZoomSliderColor"])
                    {
                        ss.ZoomSliderColor = (Color)propertyValues["ZoomSliderColor"];
                    }
                    if (ss.ZoomSliderHoverColor != (Color)propertyValues["ZoomSliderHoverColor"])
                    {
                        ss.ZoomSliderHoverColor = (Color)propertyValues["ZoomSliderHoverColor"];
                    }
                    if (ss.ZoomSliderTrackColor != (Color)propertyValues["ZoomSliderTrackColor"])
                    {
                        ss.ZoomSliderTrackColor = (Color)propertyValues["ZoomSliderTrackColor"];
                    }
                    // Font is compared with the != operator, and the dictionary's Font is assigned
                    // only when that comparison reports a difference.
                    if (ss.Font != (Font)propertyValues["Font"])
                    {
                        ss.Font = (Font)propertyValues["Font"];
                    }


                    // Name is copied on every call, unlike the compared properties above it.
                    ss.Name = (string)propertyValues["Name"];
                    return ss;
                }
			}
		}
		return base.CreateInstance(context, propertyValues);
	}

	public override bool GetPropertiesSupported(ITypeDescriptorContext context)
	{
		return true;
	}

	public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
	{
		// A StatusBarSkin exposes its own properties, filtered by the given attributes. Any other
		// value goes to the base overload, which receives no attributes.
		if (value is StatusBarSkin)
		{
            return TypeDescriptor.GetProperties(value, attributes);
		}
		return base.GetProperties(value);
	}

	public override  bool GetStandardValuesSupported(ITypeDescriptorContext context)
	{
		return true;
	}

	/// <summary>
	/// The list order is the dropdown order, with null as its first entry. These are the shared
	/// StatusBarDefaultSkin instances, whereas ConvertFrom hands out Clone() results.
	/// </summary>
	public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
	{
        ArrayList values = new ArrayList();
        values.Add(null);
        values.Add(StatusBarDefaultSkin.DefaultStatusBarSkin);  
        values.Add(StatusBarDefaultSkin.Office2016ColorfulStatusBarSkin);
        values.Add(StatusBarDefaultSkin.Office2016DarkGreyStatusBarSkin);
        values.Add(StatusBarDefaultSkin.Office2016WhiteStatusBarSkin);
        values.Add(StatusBarDefaultSkin.Office2013StatusBarSkin);
        values.Add(StatusBarDefaultSkin.Office2007StatusBarSkin);                   
        values.Add(StatusBarDefaultSkin.ClassicStatusBarSkin);
        values.Add(StatusBarDefaultSkin.ShamrockStatusBarSkin);
        values.Add(StatusBarDefaultSkin.SandStormStatusBarSkin);
        values.Add(StatusBarDefaultSkin.ArcticSeaStatusBarSkin);
        values.Add(StatusBarDefaultSkin.MetallicStatusBarSkin);
        values.Add(StatusBarDefaultSkin.GraysaleStatusBarSkin);
        values.Add(StatusBarDefaultSkin.SunburstStatusBarSkin);
        values.Add(StatusBarDefaultSkin.SeashellStatusBarSkin);
        values.Add(StatusBarDefaultSkin.PastelStatusBarSkin);
        values.Add(StatusBarDefaultSkin.RoseStatusBarSkin);
        values.Add(StatusBarDefaultSkin.NewspaperStatusBarSkin);
        values.Add(StatusBarDefaultSkin.MidnightStatusBarSkin);

        return new StandardValuesCollection(values);
	}

	public override  bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	{
		
		if (sourceType == typeof(string))
		{
			return true;
		}
		return base.CanConvertFrom(context, sourceType);
	}

	/// <summary>
	/// Names are compared with string.Equals, which is ordinal and case-sensitive, and culture
	/// plays no part. For example, "Shamrock" yields a clone of ShamrockStatusBarSkin, while
	/// "shamrock", "(none)", any other string and non-string input all yield null.
	/// </summary>
	public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
	{
		if (value is string)
		{
            if (value.Equals("Spread11Default"))
			{
                return StatusBarDefaultSkin.DefaultStatusBarSkin.Clone();
			}
            else if (value.Equals("Office2016Colorful"))
            {
                return StatusBarDefaultSkin.Office2016ColorfulStatusBarSkin.Clone();
            }
            else if (value.Equals("Office2016DarkGrey"))
            {
                return StatusBarDefaultSkin.Office2016DarkGreyStatusBarSkin.Clone();
            }
            else if (value.Equals("Office2016White"))
            {
                return StatusBarDefaultSkin.Office2016WhiteStatusBarSkin.Clone();
            }
            else if (value.Equals("Office2013"))
			{
                return StatusBarDefaultSkin.Office2013StatusBarSkin.Clone();
			}
			else if (value.Equals("Office2007"))
			{
                return StatusBarDefaultSkin.Office2007StatusBarSkin.Clone();
			}
			else if (value.Equals("Classic"))
			{
                return StatusBarDefaultSkin.ClassicStatusBarSkin.Clone();
			}
			else if (value.Equals("Shamrock"))
			{
                return StatusBarDefaultSkin.ShamrockStatusBarSkin.Clone();
			}
			else if (value.Equals("SandStorm"))
			{
                return StatusBarDefaultSkin.SandStormStatusBarSkin.Clone();
			}
			else if (value.Equals("ArcticSea"))
			{
                return StatusBarDefaultSkin.ArcticSeaStatusBarSkin.Clone();
			}
			else if (value.Equals("Metallic"))
			{
                return StatusBarDefaultSkin.MetallicStatusBarSkin.Clone();
			}
            else if (value.Equals("Graysale"))
			{
                return StatusBarDefaultSkin.GraysaleStatusBarSkin.Clone();
			}
			else if (value.Equals("Sunburst"))
			{
                return StatusBarDefaultSkin.SunburstStatusBarSkin.Clone();
			}
			else if (value.Equals("Seashell"))
			{
                return StatusBarDefaultSkin.SeashellStatusBarSkin.Clone();
			}
			else if (value.Equals("Pastel"))
			{
                return StatusBarDefaultSkin.PastelStatusBarSkin.Clone();
			}
			else if (value.Equals("Rose"))
			{
                return StatusBarDefaultSkin.RoseStatusBarSkin.Clone();
			}
			else if (value.Equals("Newspaper"))
			{
                return StatusBarDefaultSkin.NewspaperStatusBarSkin.Clone();
			}
			else if (value.Equals("Midnight"))
			{
                return StatusBarDefaultSkin.MidnightStatusBarSkin.Clone();
            }
            else if (value.Equals("(none)"))
            {
                return null;
            }
        }
        return null;
    }

	public override  bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
	{
		// Only InstanceDescriptor is added here. String conversion is left to the base check.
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
		   // The descriptor names the runtime type's public parameterless constructor with no
		   // arguments. Because isComplete is false, the serializer must still write the skin's
		   // properties separately.
		   return new InstanceDescriptor(value.GetType().GetConstructor(new Type[]{}), new Object[]{}, false);
		    
		}
		else if (value == null)
		{
			// Null becomes "(none)" for every destination other than InstanceDescriptor, and
			// ConvertFrom maps that text back to null.
			return "(none)";
		}
        else if (value is StatusBarSkin)
        {
            // Returns the skin's Name whatever the destination type is. ConvertFrom understands
            // only the fixed names it checks.
            return ((StatusBarSkin)value).Name;
        }
        return base.ConvertTo(context, culture, value, destinationType);
	}

}
