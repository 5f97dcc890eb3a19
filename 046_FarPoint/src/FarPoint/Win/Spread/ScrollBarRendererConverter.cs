using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;

namespace FarPoint.Win.Spread
{
    /// <summary>Designer type converter to set scroll bar renderer</summary> 
    internal class ScrollBarRendererConverter : TypeConverter
    {

        #region Instance Creation

        /// <summary>Gets a value that indicates whether changing a value on this object requires a call to System.ComponentModel.TypeConverter.CreateInstance(System.Collections.IDictionary) to create a new value.</summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a formatting context.</param>
        /// <returns>true to let the System.ComponentModel.TypeConverter create a new value otherwise, false.</returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the property grid rebuild the renderer through CreateInstance
            // whenever one of its settings is edited, instead of changing the existing object in
            // place.
            return true;
        }


        /// <summary>Re-creates a System.Object given a set of property values for the object.</summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a formatting context.</param>
        /// <param name="propertyValues">An System.Collections.IDictionary of new property values.</param>
        /// <returns>An System.Object representing the given System.Collections.IDictionary, or null if the object cannot be created.</returns>
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            if (context != null && propertyValues != null)
            {
                // The renderer being edited is found through its owner: a skin, a scroll bar, or
                // the renderer itself when the grid passes it in directly.
                IScrollBarRenderer result = null;
                if (context.Instance is SpreadSkin)
                {
                    result = ((SpreadSkin)context.Instance).ScrollBarRenderer;
                }
                else if (context.Instance is FpScrollBar)
                {
                    result = ((FpScrollBar)context.Instance).Renderer;
                }
                else
                {
                    result = context.Instance as IScrollBarRenderer;
                }
                if (result != null)
                {
                    // A default renderer is replaced by a fresh one, and the edited values are not
                    // applied to it.
                    if (result is DefaultScrollBarRenderer)
                    {
                        return new DefaultScrollBarRenderer();
                    }
                    else
                    {
                        // Only the enhanced and flat renderers get a new instance carrying the
                        // edited values. Any other renderer type falls through to the base
                        // converter.
                        if (result is EnhancedScrollBarRenderer)
                        {
                            result = new EnhancedScrollBarRenderer();
                        }
                        else if (result is FlatScrollBarRenderer)
                        {
                            result = new FlatScrollBarRenderer();
                        }
                        else
                        {
                            result = null;
                        }

                        if (result != null)
                        {
                            System.Type type = result.GetType();
                            // Keys are matched to public property names on the new renderer. Null
                            // or empty keys, keys with no matching property and read-only
                            // properties are skipped, so unknown entries are ignored rather than
                            // reported.
                            foreach (string propName in propertyValues.Keys)
                            {
                                if (propName != null && propName != string.Empty)
                                {
                                    System.Reflection.PropertyInfo prop = type.GetProperty(propName);
                                    if (prop != null && prop.CanWrite)
                                    {
                                        prop.SetValue(result, propertyValues[propName], null);
                                    }
                                }
                            }
                            return result;
                        }
                    }
                }
            }
            // Reached for a null context or dictionary, an owner with no renderer, or a renderer
            // type not handled above.
            return base.CreateInstance(context, propertyValues);
        }

        #endregion

        #region Properties

        /// <summary>Gets a value indicating whether this object supports properties.</summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a formatting context.</param>
        /// <returns>false if the skin has no renderer or the default renderer; otherwise, true.</returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Only a skin whose renderer is missing or is the default one hides the expandable
            // settings. Every other context reports true.
            if (context.Instance != null && context.Instance is SpreadSkin)
            {
                if (((SpreadSkin)context.Instance).ScrollBarRenderer is DefaultScrollBarRenderer
                    || ((SpreadSkin)context.Instance).ScrollBarRenderer == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Retrieves the properties for the scrollbar renderer</summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a formatting context.</param>
        /// <param name="value">The value to retrieve the properties.</param>
        /// <param name="attributes">The attributes used as a filter.</param>
        /// <returns>A list of <see cref="System.ComponentModel.PropertyDescriptor">System.ComponentModel.PropertyDescriptor</see>.</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(value, attributes);
        }
        #endregion

        #region Standard Values

        /// <summary>Gets a value indicating whether this object supports a standard set of values that can be picked from a list.</summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a formatting context.</param>
        /// <returns>true in all cases.</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }


        /// <summary>Retrieves a list of possible values that can be selected</summary>
        /// <param name="context">An ITypeDescriptorContext that provides a formatting context.</param>
        /// <returns>list of possible values</returns>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The null entry comes first and is shown as "(none)" by ConvertTo. Each call builds
            // new renderer instances, so picking an entry never shares an object with another
            // property.
            return new TypeConverter.StandardValuesCollection(new object[] { null, new DefaultScrollBarRenderer(),
                                                                new EnhancedScrollBarRenderer(), new FlatScrollBarRenderer() });            
        }


        #endregion

        #region Converting Instances

        /// <summary>Gets a value indicating whether this converter can convert an object to the given destination type using the context.</summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a formatting context.</param>
        /// <param name="destinationType">A System.Type that represents the type to convert the value to.</param>
        /// <returns>true if this converter can perform the conversion otherwise, false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type destinationType)
        {
            // Text is accepted in addition to whatever the base converter handles.
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, destinationType);
        }


        /// <summary>Converts the given object to the type of this converter, using the specified context and culture information.</summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a formatting context.</param>
        /// <param name="culture">The System.Globalization.CultureInfo to use as the current culture.</param>
        /// <param name="value">The System.Object to convert.</param>
        /// <returns>An System.Object that represents the converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Matching is exact and case-sensitive. Unknown text and any value that is not a
            // string give null, the same result as "(none)".
            string instance = value as string;
            if (instance != null)
            {
                if (instance.Equals("(none)"))
                {
                    return null;
                }
                else if (instance.Equals("DefaultScrollBarRenderer"))
                {
                    return new DefaultScrollBarRenderer();
                }
                else if (instance.Equals("EnhancedScrollBarRenderer"))
                {
                    return new EnhancedScrollBarRenderer();
                }
                else if (instance.Equals("FlatScrollBarRenderer"))
                {
                    return new FlatScrollBarRenderer();
                }
            }
            return null;
        }

        /// <summary>Gets a value indicating whether this converter can convert an object in the given source type to the type of System.ComponentModel.TypeConverter using the specified context.</summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a formatting context.</param>
        /// <param name="type">A System.Type that represents the type you want to convert to.</param>
        /// <returns>true for an instance descriptor; otherwise, the result of the base converter.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type type)
        {
            if (type.Equals(typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)))
            {
                return true;
            }
            return base.CanConvertTo(context, type);
        }

        /// <summary>Converts the given value object to the specified destination type using the arguments.</summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a formatting context.</param>
        /// <param name="culture">A System.Globalization.CultureInfo. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The System.Object to convert.</param>
        /// <param name="type">The System.Type to convert the value parameter to.</param>
        /// <returns>An System.Object that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type type)
        {
            // Generated code calls the public parameterless constructor. isComplete is false, so
            // the serializer also writes the renderer's settings as separate statements.
            if (type == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return new System.ComponentModel.Design.Serialization.InstanceDescriptor(
                            value.GetType().GetConstructor(new Type[] { }), new object[] { }, false);
            }
            // Every destination type other than an instance descriptor receives text.
            if (value == null)
            {
                return "(none)";
            }
            return value.ToString();
        }

        #endregion

    }
}
