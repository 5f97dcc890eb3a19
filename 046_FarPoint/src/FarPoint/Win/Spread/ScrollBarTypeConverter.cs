/*
 * Gives the property grid an expandable view of a scroll bar that shows only its Buttons and
 * Renderer properties. Because GetCreateInstanceSupported returns true, each change to one of them
 * rebuilds a new SpreadHScrollBar or SpreadVScrollBar from those two values through
 * CreateInstance. ConvertTo supplies the collapsed text shown for the value, and CanConvertFrom
 * and CanConvertTo add nothing to the base behaviour.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Collections;
using System.Globalization;

namespace FarPoint.Win.Spread
{
    internal class ScrollBarTypeConverter : TypeConverter
    {
        /// <summary>
        /// The property name on RalraNo picks the bar type; when the instance is itself a scroll
        /// bar, its runtime type is used instead. Missing or mistyped values become null through
        /// "as". Any other case falls to the base.
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            if (context != null && propertyValues != null)
            {
                var spread = context.Instance as RalraNo;
                if (spread != null)
                {
                    // context.PropertyDescriptor is read without a null check, so this path
                    // expects the grid to supply the property being edited; a name other than the
                    // two listed falls through to the scroll bar check below.
                    if (context.PropertyDescriptor.Name == "HorizontalScrollBar")
                    {
                        SpreadHScrollBar h = new SpreadHScrollBar();
                        h.Buttons = propertyValues["Buttons"] as FpScrollBarButtonCollection;
                        h.Renderer = propertyValues["Renderer"] as IScrollBarRenderer;
                        return h;
                    }
                    else if (context.PropertyDescriptor.Name == "VerticalScrollBar")
                    {
                        SpreadVScrollBar v = new SpreadVScrollBar();
                        v.Buttons = propertyValues["Buttons"] as FpScrollBarButtonCollection;
                        v.Renderer = propertyValues["Renderer"] as IScrollBarRenderer;
                        return v;
                    }
                }
                // Reached when the edited instance is not a RalraNo or its property name matched
                // neither case; the runtime type of the existing bar then picks the new bar's
                // type.
                var scrollBar = context.Instance as FpScrollBar;
                if(scrollBar != null)
                {
                    if (scrollBar is SpreadHScrollBar)
                    {
                        var hsb = new SpreadHScrollBar();
                        hsb.Buttons = propertyValues["Buttons"] as FpScrollBarButtonCollection;
                        hsb.Renderer = propertyValues["Renderer"] as IScrollBarRenderer;
                        return hsb;
                    }
                    else if (scrollBar is SpreadVScrollBar)
                    {
                        var vsb = new SpreadVScrollBar();
                        vsb.Buttons = propertyValues["Buttons"] as FpScrollBarButtonCollection;
                        vsb.Renderer = propertyValues["Renderer"] as IScrollBarRenderer;
                        return vsb;
                    }
                }
            }
            return base.CreateInstance(context, propertyValues);
        }

        /// <summary>
        /// Returning true makes the property grid call CreateInstance with all sub-property values
        /// instead of setting them on the existing object, so each edit yields a fresh scroll bar.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Collapsed text: null shows "(none)", the two Spread bar types show their type names, and
        /// any other value falls back to its ToString.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value == null)
                    return "(none)";
                if (value is SpreadHScrollBar)
                    return "SpreadHScrollBar";
                if (value is SpreadVScrollBar)
                    return "SpreadVScrollBar";
                return value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Keeps only the Buttons and Renderer descriptors of the value, in the base order; these
        /// are the same two keys CreateInstance reads from propertyValues. A value with neither
        /// property yields an empty collection.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var baseCollection = TypeDescriptor.GetProperties(value, attributes);
            ArrayList collection = new ArrayList();
            foreach (PropertyDescriptor descriptor in baseCollection)
            {
                if(descriptor.Name == "Buttons"
                    || descriptor.Name == "Renderer")
                {
                    collection.Add(descriptor);
                }
            }
            return new PropertyDescriptorCollection(collection.ToArray(typeof(PropertyDescriptor)) as PropertyDescriptor[]);
        }

    }
}
