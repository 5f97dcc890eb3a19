/*
 * Gives the designer a parameterless-constructor InstanceDescriptor for any PSObject, so generated
 * code creates the shape first.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Spread.DrawingSpace.Internal
{
    public class PSObjectConverter : TypeConverter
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
            if (value is PSObject && destinationType == typeof(InstanceDescriptor))
            {
                PSObject shape = (PSObject)value;
                // GetType returns the actual subclass, so the descriptor builds the concrete shape
                // type and not the base type.
                System.Reflection.ConstructorInfo constructor = shape.GetType().GetConstructor(System.Type.EmptyTypes);
                // With isComplete false, the shape's properties are serialized as separate
                // assignments after construction.
                return new InstanceDescriptor(constructor, null, false);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
