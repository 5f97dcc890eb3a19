/*
 * Lets the designer serialize a PSGradient as a call to its parameterless constructor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Spread.DrawingSpace.Internal
{
    public class PSGradientConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType.Equals(typeof(InstanceDescriptor)))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
            object value, Type destinationType)
        {
            if (value is PSGradient && destinationType == typeof(InstanceDescriptor))
            {
                PSGradient gradient = (PSGradient)value;
                // The constructor is looked up on the runtime type, so a subclass is written as a
                // call to its own parameterless constructor.
                System.Reflection.ConstructorInfo constructor = gradient.GetType().GetConstructor(System.Type.EmptyTypes);
                // Because isComplete is false, the serializer must still emit the object's
                // property settings after the constructor call.
                return new InstanceDescriptor(constructor, null, false);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
