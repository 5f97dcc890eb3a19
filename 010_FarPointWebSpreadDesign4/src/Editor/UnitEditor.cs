/*
 * Keeps a UnitEx value in step with two combo boxes: an editable one for the number or a keyword,
 * and a list of the allowed units. Typing or choosing a unit goes through Edited, which builds the
 * text and writes it to the value. A change made to the value from outside goes through ShowValue,
 * which refills the boxes. The _showing and _editing flags stop each direction from echoing back
 * into the other.
 */
namespace FarPoint.Web.Spread.Design4.Editor
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Web.UI.WebControls;
    using System.Windows.Forms;

    /// <summary>
    /// Edits a CSS size: a number with a unit chosen from the CSS units (less ExcludeUnit), or one
    /// of the keywords in IncludeValue. Text that is neither gives FallbackValue. A change of the
    /// value is told through ValueChanged.
    /// </summary>
    internal class UnitEditor : UserControl
    {
        /// <summary>
        /// Offered in this order. The first unit not excluded becomes the default when a number is
        /// typed without a unit.
        /// </summary>
        private static readonly string[] s_units = { "px", "pt", "pc", "in", "mm", "cm", "em", "ex", "%" };

        private readonly ComboBox _number = new ComboBox();
        private readonly ComboBox _unit = new ComboBox();
        private readonly UnitEx _value = new UnitEx();
        private string[] _includeValue = new string[0];
        private string[] _excludeUnit = new string[0];
        /// <summary>
        /// Set while ShowValue fills the boxes, so their change events do not run Edited.
        /// </summary>
        private bool _showing;
        /// <summary>
        /// Set while Edited writes the value, so the value's Changed handler does not refill the
        /// boxes the user is typing in.
        /// </summary>
        private bool _editing;

        public event EventHandler ValueChanged;

        public UnitEditor()
        {
            _number.DropDownStyle = ComboBoxStyle.DropDown;
            _number.Location = new Point(0, 0);
            _number.Width = 110;
            _unit.DropDownStyle = ComboBoxStyle.DropDownList;
            _unit.Location = new Point(114, 0);
            _unit.Width = 60;
            _number.TextChanged += (s, e) => Edited();
            _unit.SelectedIndexChanged += (s, e) => Edited();
            Controls.Add(_number);
            Controls.Add(_unit);
            Size = new Size(180, 24);
            _value.Changed += (s, e) =>
            {
                if (!_editing)
                {
                    ShowValue();
                }
            };
            FillUnits();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UnitEx Value
        {
            get { return _value; }
        }

        public string FallbackValue { get; set; }

        /// <summary>
        /// The keywords offered besides lengths.
        /// </summary>
        public string[] IncludeValue
        {
            get { return _includeValue; }
            set
            {
                // Null is stored as an empty list, and the keywords become the drop-down items of
                // the number box.
                _includeValue = value ?? new string[0];
                _number.Items.Clear();
                _number.Items.AddRange(_includeValue);
            }
        }

        /// <summary>
        /// The CSS units not offered.
        /// </summary>
        public string[] ExcludeUnit
        {
            get { return _excludeUnit; }
            set
            {
                _excludeUnit = value ?? new string[0];
                FillUnits();
            }
        }

        /// <summary>
        /// Shows the given size; one the editor does not take gives FallbackValue.
        /// </summary>
        public void ForceValue(string value)
        {
            Unit unit;
            // A length counts only if its unit is still offered. For example, with "em" excluded,
            // "2em" falls back to FallbackValue.
            bool length = UnitEx.TryParseUnit(value, out unit) && _unit.Items.Contains(UnitName(unit));
            // Assigning the value raises Changed, which refreshes the boxes.
            _value.Value = length || _includeValue.Contains(value) ? value : FallbackValue;
        }

        private void FillUnits()
        {
            _unit.Items.Clear();
            // Refilling the list clears its selection, so ShowValue selects the value's unit
            // again.
            _unit.Items.AddRange(s_units.Where(u => !_excludeUnit.Contains(u)).ToArray<object>());
            ShowValue();
        }

        private void ShowValue()
        {
            _showing = true;
            Unit? unit = _value.Unit;
            // A length is split into number and unit. A keyword or empty text goes whole into the
            // number box, and the unit list is disabled.
            if (unit.HasValue)
            {
                _number.Text = unit.Value.Value.ToString(CultureInfo.InvariantCulture);
                _unit.SelectedItem = UnitName(unit.Value);
                _unit.Enabled = true;
            }
            else
            {
                _number.Text = _value.Value ?? string.Empty;
                _unit.Enabled = false;
            }
            _showing = false;
        }

        private void Edited()
        {
            if (_showing)
            {
                return;
            }
            string text = _number.Text.Trim();
            double number;
            // Invariant culture reads "1.5" with a dot as the decimal separator, whatever the
            // user's settings.
            bool isNumber = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            _unit.Enabled = isNumber;
            // A number without a unit takes the first offered unit, so typing "12" gives "12px"
            // unless px is excluded.
            if (isNumber && _unit.SelectedItem == null && _unit.Items.Count > 0)
            {
                _unit.SelectedIndex = 0;
            }
            // Keywords must match exactly, case included. Text that is neither a number nor an
            // offered keyword, such as "abc" when only thin and medium are offered, becomes
            // FallbackValue.
            string value = isNumber ? text + _unit.SelectedItem : _includeValue.Contains(text) ? text : FallbackValue;
            _editing = true;
            _value.Value = value;
            _editing = false;
            if (ValueChanged != null)
            {
                // Raised after every edit, even when the resulting text is unchanged.
                ValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Strips the leading number from the unit's text, so "1.5em" gives "em" and "50%" gives
        /// "%".
        /// </summary>
        private static string UnitName(Unit unit)
        {
            string text = unit.ToString(CultureInfo.InvariantCulture);
            int i = 0;
            while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.' || text[i] == '-'))
            {
                i++;
            }
            return text.Substring(i);
        }
    }
}
