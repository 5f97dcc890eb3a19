/*
 * Lets a PaddingF travel in three forms: as text, as an InstanceDescriptor for generated designer
 * code, and as four separately editable sides in the property grid. Text is always read and
 * written with the invariant culture, whatever culture the caller passes, so the same text means
 * the same padding on every machine. CreateInstance and GetProperties use the names Left, Top,
 * Right and Bottom, which must match PaddingF's properties.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Converts a <see cref="PaddingF"/> to and from the invariant text "left;top;right;bottom",
    /// and lets the property grid edit each side.
    /// </summary>
    public class PaddingFConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are added as a source type. Other source types fall back to
            // ExpandableObjectConverter.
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
            // The text is split on the shared style separator. Fewer than four parts throws
            // IndexOutOfRangeException, and any extra parts are ignored.
            string[] parts = text.Split(ChartStyleConverter.Separator);
            // The culture argument is ignored here and in ConvertTo, so the text form does not
            // depend on the machine's culture.
            CultureInfo invariant = CultureInfo.InvariantCulture;
            return new PaddingF(ChartStyleConverter.ToSingle(parts[0], invariant), ChartStyleConverter.ToSingle(parts[1], invariant),
                ChartStyleConverter.ToSingle(parts[2], invariant), ChartStyleConverter.ToSingle(parts[3], invariant));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is PaddingF)
            {
                PaddingF padding = (PaddingF)value;
                if (destinationType == typeof(string))
                {
                    CultureInfo invariant = CultureInfo.InvariantCulture;
                    // The sides are joined in the same order ConvertFrom reads them: left, top,
                    // right, bottom.
                    return string.Join(ChartStyleConverter.Separator.ToString(), new string[] { ChartStyleConverter.ToText(padding.Left, invariant),
                        ChartStyleConverter.ToText(padding.Top, invariant), ChartStyleConverter.ToText(padding.Right, invariant), ChartStyleConverter.ToText(padding.Bottom, invariant) });
                }
                if (destinationType == typeof(InstanceDescriptor))
                {
                    Type f = typeof(float);
                    // Generated designer code calls the four-float constructor with the sides in
                    // that same order.
                    return new InstanceDescriptor(typeof(PaddingF).GetConstructor(new Type[] { f, f, f, f }), new object[] { padding.Left, padding.Top, padding.Right, padding.Bottom });
                }
            }
            // Values that are not PaddingF, and other destination types, go to the base converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the grid rebuild the whole value through CreateInstance each
            // time one side is edited.
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // The dictionary holds all four sides keyed by property name. Each side is unboxed as
            // float, so a value of any other type throws InvalidCastException.
            return new PaddingF((float)propertyValues["Left"], (float)propertyValues["Top"], (float)propertyValues["Right"], (float)propertyValues["Bottom"]);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Sorting by this list shows the sides in left, top, right, bottom order rather than
            // alphabetically.
            return TypeDescriptor.GetProperties(typeof(PaddingF), attributes).Sort(new string[] { "Left", "Top", "Right", "Bottom" });
        }
    }
}
