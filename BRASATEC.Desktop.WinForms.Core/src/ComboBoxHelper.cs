namespace BRASATEC.Desktop.WinForms.Core
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// An entry of a combo box offering values of T: it holds the value and shows its description
    /// (the Description attribute of an enum member, else its name).
    /// </summary>
    public class ComboBoxHelper<T>
    {
        public ComboBoxHelper(T value)
        {
            Value = value;
        }

        public T Value { get; }

        public string Text => Describe(Value);

        /// <summary>
        /// Fills the combo box with the values; SelectedValue then reads and sets a value of T.
        /// </summary>
        public static void CreateHelpers(ref ComboBox comboBox, IEnumerable<T> values)
        {
            comboBox.DisplayMember = nameof(Text);
            comboBox.ValueMember = nameof(Value);
            comboBox.DataSource = values.Select(v => new ComboBoxHelper<T>(v)).ToList();
        }

        public override string ToString()
        {
            return Text;
        }

        internal static string Describe(T value)
        {
            if (value is Enum)
            {
                FieldInfo field = typeof(T).GetField(value.ToString());
                var attribute = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
                if (attribute != null)
                {
                    return attribute.Description;
                }
            }
            return Convert.ToString(value);
        }
    }
}
