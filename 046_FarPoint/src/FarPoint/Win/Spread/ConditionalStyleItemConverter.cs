using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Shows a conditional style item with its properties, and lets the designer write it as a
    /// call of its constructor (style, operator, first value, second value).
    /// </summary>
    internal class ConditionalStyleItemConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            ConditionalStyleItem item = value as ConditionalStyleItem;
            if (destinationType == typeof(InstanceDescriptor) && item != null)
            {
                return new InstanceDescriptor(
                    typeof(ConditionalStyleItem).GetConstructor(new Type[] { typeof(AppearanceStyleInfo), typeof(ConditionalStyleOperator), typeof(object), typeof(object) }),
                    new object[] { item.CellStyle, item.Operator, item.Value1, item.Value2 }, true);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
