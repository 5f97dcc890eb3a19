/*
 * Gives sparkline data a text form for property grids: an ExcelSparkline shows its Formula, any
 * other value its own ToString, and null an empty string.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Shows the data of a sparkline as text: the formula of its data range.
    /// </summary>
    internal class SparklineDataConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                ExcelSparkline sparkline = value as ExcelSparkline;
                // A missing formula shows as empty text rather than null.
                if (sparkline != null)
                    return sparkline.Formula ?? string.Empty;
                return value == null ? string.Empty : value.ToString();
            }
            // Targets other than string get TypeConverter's ordinary handling.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
