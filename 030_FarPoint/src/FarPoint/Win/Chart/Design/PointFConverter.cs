/*
 * Lets a PointF travel in three forms: as culture-aware text, as an InstanceDescriptor for
 * generated designer code, and as X and Y fields in the property grid. Unlike the padding
 * converter, the text form uses the culture passed in, or the current culture when none is given.
 * That culture's list separator goes between the two coordinates. ConvertTo writes a space after
 * the separator and ConvertFrom trims each part, so text this converter writes reads back with the
 * same culture.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Converts a <see cref="PointF"/> to and from the invariant text "x;y", and lets the property
    /// grid edit X and Y.
    /// </summary>
    public class PointFConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            // The same form as the SizeF and PointF converters of System.Drawing ("x, y" with the
            // list separator of the culture), so a size written as a point reads back as a size.
            CultureInfo c = culture ?? CultureInfo.CurrentCulture;
            // Example: with a list separator of ",", the text "1.5, 2" splits into "1.5" and " 2",
            // and trimming gives "1.5" and "2" for parsing. Fewer than two parts throws
            // IndexOutOfRangeException, and any extra parts are ignored.
            string[] parts = text.Split(new string[] { c.TextInfo.ListSeparator }, StringSplitOptions.None);
            return new PointF(ChartStyleConverter.ToSingle(parts[0].Trim(), c), ChartStyleConverter.ToSingle(parts[1].Trim(), c));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is PointF)
            {
                PointF point = (PointF)value;
                if (destinationType == typeof(string))
                {
                    // The culture fallback is the same as in ConvertFrom, so both directions use
                    // the same separator for the same culture argument.
                    CultureInfo c = culture ?? CultureInfo.CurrentCulture;
                    return ChartStyleConverter.ToText(point.X, c) + c.TextInfo.ListSeparator + " " + ChartStyleConverter.ToText(point.Y, c);
                }
                if (destinationType == typeof(InstanceDescriptor))
                {
                    // Generated designer code calls the two-float constructor with X, then Y.
                    return new InstanceDescriptor(typeof(PointF).GetConstructor(new Type[] { typeof(float), typeof(float) }), new object[] { point.X, point.Y });
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Both values are unboxed as float. The keys are PointF's own property names.
            return new PointF((float)propertyValues["X"], (float)propertyValues["Y"]);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Keeps X above Y in the grid.
            return TypeDescriptor.GetProperties(typeof(PointF), attributes).Sort(new string[] { "X", "Y" });
        }
    }
}
