namespace BRASATEC.Desktop.WinForms.Core
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// An entry of a grid combo column offering values of T: the cells hold the value itself and
    /// show its description.
    /// </summary>
    public class DataGridViewComboBoxHelper<T>
    {
        public DataGridViewComboBoxHelper(T value)
        {
            Value = value;
        }

        public T Value { get; }

        public string Text => ComboBoxHelper<T>.Describe(Value);

        public static void CreateHelpers(ref DataGridViewComboBoxColumn column, IEnumerable<T> values)
        {
            column.DisplayMember = nameof(Text);
            column.ValueMember = nameof(Value);
            column.ValueType = typeof(T);
            column.DataSource = values.Select(v => new DataGridViewComboBoxHelper<T>(v)).ToList();
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
