using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
  /// <summary>
  /// A cell of the point data grid holding a double. A gap (NaN) and the "NULL" marker of a
  /// missing value show as empty; text typed into the cell is read in the current culture, and
  /// clearing it leaves a gap.
  /// </summary>
  internal class NumericCell : DataGridViewTextBoxCell
  {
    public override Type ValueType
    {
      get { return typeof(double); }
    }

    protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
    {
      if (value == null || value is string || (value is double && double.IsNaN((double)value)))
      {
        return string.Empty;
      }
      return Convert.ToString(value, CultureInfo.CurrentCulture);
    }

    public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
    {
      string text = formattedValue as string;
      if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
      {
        return double.NaN;
      }
      return double.Parse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture);
    }
  }
}
