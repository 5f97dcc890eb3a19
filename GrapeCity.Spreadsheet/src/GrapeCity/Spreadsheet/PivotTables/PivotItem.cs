using System;
using System.Globalization;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>One distinct value of a pivot field; hiding it leaves its records out of the table.</summary>
    public sealed class PivotItem : IPivotItem
    {
        private readonly PivotField owner;

        internal PivotItem(PivotField field, object value)
        {
            owner = field;
            Value = value;
        }

        /// <summary>The value the item stands for.</summary>
        public object Value { get; }

        public string Name => Value == null ? "(blank)" : Convert.ToString(Value, CultureInfo.CurrentCulture);

        public string Caption => Name;

        public IPivotField Field => owner;

        /// <summary>The item's place among its field's items.</summary>
        public int Index => owner.Values().FindIndex(v => KeyComparer.Instance.Equals(v, Value));

        public bool Visible
        {
            get => owner.IsItemVisible(Value);
            set => owner.SetItemVisible(Value, value);
        }

        public override string ToString() => Name;
    }
}
