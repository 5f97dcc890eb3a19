using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Shows an appearance style as an expandable property and lets the designer write it as a
    /// call to the parameterless constructor followed by its property values.
    /// </summary>
    internal class AppearanceStyleInfoConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor) && value is AppearanceStyleInfo)
                return new InstanceDescriptor(value.GetType().GetConstructor(Type.EmptyTypes), null, false);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
