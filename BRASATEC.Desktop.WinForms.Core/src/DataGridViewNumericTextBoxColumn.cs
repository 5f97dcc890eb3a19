namespace BRASATEC.Desktop.WinForms.Core
{
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// A grid column of numbers (doubles) written and read in Locale; typing is limited to digits,
    /// and to a sign and a decimal separator where allowed.
    /// </summary>
    public class DataGridViewNumericTextBoxColumn : DataGridViewTextBoxColumn
    {
        private CultureInfo _locale = CultureInfo.CurrentCulture;

        public DataGridViewNumericTextBoxColumn()
        {
            CellTemplate = new DataGridViewNumericTextBoxCell();
            ValueType = typeof(double);
        }

        [DefaultValue(true)]
        public bool AllowNegative { get; set; } = true;

        [DefaultValue(true)]
        public bool AllowDecimal { get; set; } = true;

        public CultureInfo Locale
        {
            get { return _locale; }
            set
            {
                _locale = value ?? CultureInfo.CurrentCulture;
                DefaultCellStyle.FormatProvider = _locale;
            }
        }

        public override object Clone()
        {
            var clone = (DataGridViewNumericTextBoxColumn)base.Clone();
            clone.AllowNegative = AllowNegative;
            clone.AllowDecimal = AllowDecimal;
            clone.Locale = Locale;
            return clone;
        }
    }
}
