using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// Shows the context menu of a chart in the property grid as "(default)" when the chart uses
    /// its built-in menu, "(none)" when it has none, and the name of the menu otherwise.
    /// </summary>
    internal class SpreadChartContextMenuStripTypeConverter : ReferenceConverter
    {
        public SpreadChartContextMenuStripTypeConverter() : base(typeof(ContextMenuStrip))
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value == null)
                {
                    return "(none)";
                }
                if (value is FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip)
                {
                    return "(default)";
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
