using System;
using System.ComponentModel;
using System.Globalization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Shows a sparkline with its properties, and as text the formula of its data.
    /// </summary>
    internal class ExcelSparklineConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            ExcelSparkline sparkline = value as ExcelSparkline;
            if (destinationType == typeof(string) && sparkline != null)
                return sparkline.Formula ?? string.Empty;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
