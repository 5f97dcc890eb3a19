using System;
using System.ComponentModel;
using System.Globalization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Shows the settings of a sparkline group as an expandable list of its properties.
    /// </summary>
    internal class SparklineSettingConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is ExcelSparklineSetting)
                return string.Empty;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
