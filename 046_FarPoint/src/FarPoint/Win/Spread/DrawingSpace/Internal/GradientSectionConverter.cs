/*
 * Lets the Windows Forms designer write a GradientSection as a constructor call, choosing the
 * shortest overload that keeps the value's non-default fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Spread.DrawingSpace.Internal
{
    /// <summary>
    /// Converts a GradientSection value to an InstanceDescriptor for designer code serialization.
    /// </summary>
    public class GradientSectionConverter : TypeConverter
    {
        #region ICC

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType.Equals(typeof(InstanceDescriptor)))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
            object value, Type destinationType)
        {
            if (value is GradientSection && destinationType == typeof(InstanceDescriptor))
            {
                GradientSection section = (GradientSection)value;

                // AlphaBlend 255 and Amount 0 are left out of the arguments. For example, Amount
                // 40 with AlphaBlend 255 uses the (Color, int) overload, while AlphaBlend 128 uses
                // the three-argument overload even when Amount is 0.
                if (section.AlphaBlend != 255)
                {
                    // Passing true marks the descriptor as complete, so the serializer writes no
                    // further property assignments for the section.
                    return new InstanceDescriptor(
                        section.GetType().GetConstructor(new Type[] { typeof(Color), typeof(int), typeof(int) }),
                        new object[] { section.Color, section.Amount, section.AlphaBlend }, true);
                }
                else if (section.Amount != 0)
                {
                    return new InstanceDescriptor(
                        section.GetType().GetConstructor(new Type[] { typeof(Color), typeof(int) }),
                        new object[] { section.Color, section.Amount }, true);
                }

                return new InstanceDescriptor(section.GetType().GetConstructor(new Type[] { typeof(Color) }),
                    new object[] { section.Color }, true);
            }

            // Other values or destination types go to the base TypeConverter.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion
    }
}
