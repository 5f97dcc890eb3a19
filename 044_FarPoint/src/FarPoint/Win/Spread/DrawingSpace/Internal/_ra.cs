/*
 * Type converters let the forms designer write code that recreates these values by describing each
 * one as a constructor call (InstanceDescriptor). PSObject and PSGradient are described by the
 * parameterless constructor of their runtime type and marked incomplete, so the serializer still
 * writes their property settings afterwards. GradientSection picks the shortest constructor
 * overload that still carries its non-default values and is marked complete. Any other value or
 * destination type is passed to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using System.Globalization;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Spread.DrawingSpace.Internal
{
    public class PSObjectConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Reports support for InstanceDescriptor whatever the value is; ConvertTo still checks
            // the value's type.
            if (destinationType.Equals(typeof(InstanceDescriptor))) return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((value is PSObject) && (destinationType == typeof(InstanceDescriptor)))
            {
                PSObject obj = (PSObject)value;
                // GetType() uses the actual runtime type, so a subclass is rebuilt with its own
                // constructor; false tells the serializer that properties must still be set
                // separately.
                return new InstanceDescriptor(obj.GetType().GetConstructor(Type.EmptyTypes), null, false);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public class PSGradientConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType.Equals(typeof(InstanceDescriptor))) return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((value is PSGradient) && (destinationType == typeof(InstanceDescriptor)))
            {
                PSGradient obj = (PSGradient)value;
                // Same pattern as PSObject: empty constructor call, with the remaining state
                // serialized as properties.
                return new InstanceDescriptor(obj.GetType().GetConstructor(Type.EmptyTypes), null, false);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public class GradientSectionConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType.Equals(typeof(InstanceDescriptor))) return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((value is GradientSection) && (destinationType == typeof(InstanceDescriptor)))
            {
                GradientSection gradSec = (GradientSection)value;
                // Any alpha other than 255 needs the three-argument form, e.g. Color, Amount 50,
                // AlphaBlend 128.
                if (gradSec.AlphaBlend != 255)
                {
                    return new InstanceDescriptor(gradSec.GetType().GetConstructor(new Type[] { typeof(Color), typeof(int), typeof(int) }),
                        new object[] { gradSec.Color, gradSec.Amount, gradSec.AlphaBlend }, true);
                }
                else if (gradSec.Amount != 0)
                {
                    // Reached only when AlphaBlend is 255 and Amount is non-zero, e.g. Amount 50
                    // gives the Color, int overload.
                    return new InstanceDescriptor(gradSec.GetType().GetConstructor(new Type[] { typeof(Color), typeof(int) }),
                        new object[] { gradSec.Color, gradSec.Amount }, true);
                }
                // AlphaBlend 255 and Amount 0 leave only the color to pass.
                return new InstanceDescriptor(gradSec.GetType().GetConstructor(new Type[] { typeof(Color) }),
                    new object[] { gradSec.Color }, true);
            }
            // Values of other types and other destination types fall through to the default
            // conversion.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
