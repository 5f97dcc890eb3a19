/*
 * Turns a SolidFocusIndicatorRenderer into an InstanceDescriptor for designer serialization. The
 * descriptor points at the public (Color, int) constructor, with the renderer's current color and
 * thickness as arguments; every other request goes to TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Converts a solid focus indicator renderer to the constructor call (color and thickness)
    /// that creates it again.
    /// </summary>
    internal class SolidFocusIndicatorRendererConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            SolidFocusIndicatorRenderer renderer = value as SolidFocusIndicatorRenderer;
            // A null value, or one of another type, skips the descriptor and gets the base
            // conversion.
            if (destinationType == typeof(InstanceDescriptor) && renderer != null)
            {
                // The final true marks the descriptor complete, so the constructor call alone
                // recreates the renderer.
                return new InstanceDescriptor(
                    typeof(SolidFocusIndicatorRenderer).GetConstructor(new Type[] { typeof(Color), typeof(int) }),
                    new object[] { renderer.Color, renderer.Thickness }, true);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
