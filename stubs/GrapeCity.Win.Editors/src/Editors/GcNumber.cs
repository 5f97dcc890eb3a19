// Stand-in for the vendor's GrapeCity.Win.Editors.GcNumber: a number editor on the standard TextBox. Its value is a
// nullable decimal kept within MinValue..MaxValue (and not below zero when ValueSign is Positive); it is shown
// grouped as its integer display field (or Fields.IntegerPart) says and read back when the editor loses the focus.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using GrapeCity.Win.Editors.Fields;

namespace GrapeCity.Win.Editors
{
    /// <summary>
    /// Keeps the number in _value and uses the text as its view, as GcDate does. Show formats it
    /// with at least MinDigits integer digits and up to DecimalPart.MaxDigits decimals. Thousands
    /// separators are added only off focus, and only when the last integer display field (or
    /// IntegerPart) has a positive first group size. TryRead drops commas, parses in the invariant
    /// culture and rounds to MaxDigits. It then passes the result through Fit, which turns a
    /// negative number positive when ValueSign is Positive and clamps it to MinValue..MaxValue.
    /// </summary>
    public class GcNumber : GcEditBase
    {
        private decimal? _value;
        private bool _showing;

        public GcNumber()
        {
        }

        public GcNumber(IContainer container) : base(container)
        {
        }

        public NumberFieldCollection Fields { get; } = new NumberFieldCollection();

        public NumberDisplayFieldCollection DisplayFields { get; } = new NumberDisplayFieldCollection();

        public AlternateText AlternateText { get; } = new AlternateText();

        public decimal MinValue { get; set; } = -999999999m;

        public decimal MaxValue { get; set; } = 999999999m;

        public ValueSignControl ValueSign { get; set; }

        /// <summary>The number, or null when the editor is empty; a value out of range is brought into it.</summary>
        public decimal? Value
        {
            get
            {
                if (Focused)
                {
                    Commit();
                }
                return _value;
            }
            set
            {
                decimal? fitted = Fit(value);
                bool changed = fitted != _value;
                _value = fitted;
                Show();
                if (changed)
                {
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }

        public event EventHandler ValueChanged;

        protected virtual void OnValueChanged(EventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

        public override void EndInit()
        {
            Show();
        }

        protected override void OnEnter(EventArgs e)
        {
            Show(editing: true);
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            Commit();
            Show();
            base.OnLeave(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!_showing && Focused && TryRead(Text, out decimal? typed) && typed != _value)
            {
                _value = typed;
                OnValueChanged(EventArgs.Empty);
            }
        }

        private void Commit()
        {
            if (TryRead(Text, out decimal? typed) && typed != _value)
            {
                _value = typed;
                OnValueChanged(EventArgs.Empty);
            }
        }

        private bool TryRead(string text, out decimal? value)
        {
            value = null;
            text = (text ?? "").Trim().Replace(",", "");
            if (text == "")
            {
                return true;
            }
            decimal parsed;
            if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out parsed))
            {
                return false;
            }
            value = Fit(Math.Round(parsed, Fields.DecimalPart.MaxDigits));
            return true;
        }

        private decimal? Fit(decimal? value)
        {
            if (!value.HasValue)
            {
                return null;
            }
            decimal v = value.Value;
            if (ValueSign == ValueSignControl.Positive && v < 0)
            {
                v = -v;
            }
            return Math.Max(MinValue, Math.Min(MaxValue, v));
        }

        private string Format(decimal value, bool editing)
        {
            string decimals = Fields.DecimalPart.MaxDigits > 0 ? "." + new string('#', Fields.DecimalPart.MaxDigits) : "";
            int[] groups = Fields.IntegerPart.GroupSizes;
            foreach (var field in DisplayFields)
            {
                if (field is NumberIntegerPartDisplayField)
                {
                    groups = ((NumberIntegerPartDisplayField)field).GroupSizes;
                }
            }
            bool grouped = !editing && groups.Length > 0 && groups[0] > 0;
            string integer = new string('0', Math.Max(1, Fields.IntegerPart.MinDigits));
            return value.ToString((grouped ? "#," : "") + integer + decimals, CultureInfo.InvariantCulture);
        }

        private void Show(bool editing = false)
        {
            _showing = true;
            try
            {
                if (_value.HasValue)
                {
                    Text = Format(_value.Value, editing || Focused);
                }
                else if (editing || Focused)
                {
                    Text = "";
                }
                else
                {
                    Text = AlternateText.DisplayNull.Text;
                }
            }
            finally
            {
                _showing = false;
            }
        }
    }
}
