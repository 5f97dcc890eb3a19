using System;
using System.ComponentModel;
using System.Globalization;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Shows a cell type in a property grid as the name of its type, with its settings expandable
    /// under it.
    /// </summary>
    internal class CellTypeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is BaseCellType)
                return value.GetType().Name;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
