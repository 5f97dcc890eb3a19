using System;
using System.ComponentModel;
using System.Globalization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Shows the sparkline of a cell with its properties (group setting, data), and as text what
    /// its data is (the formula of a sparkline kept by the worksheet, else the data's own text).
    /// </summary>
    internal class SparklineConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            Sparkline sparkline = value as Sparkline;
            if (destinationType == typeof(string) && sparkline != null)
                return sparkline.DataInfo ?? string.Empty;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
