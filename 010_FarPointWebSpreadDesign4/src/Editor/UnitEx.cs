namespace FarPoint.Web.Spread.Design4.Editor
{
    using System;
    using System.Globalization;
    using System.Web.UI.WebControls;

    /// <summary>
    /// A CSS size as text: a length ("2px", "1.5em", "50%") or a keyword ("thin", "medium", ...).
    /// Unit holds the parsed length, or nothing for a keyword or empty text.
    /// </summary>
    internal class UnitEx
    {
        private string _value = string.Empty;
        private Unit? _unit;

        internal event EventHandler Changed;

        public UnitEx()
        {
        }

        public UnitEx(Unit unit)
        {
            Value = unit.IsEmpty ? string.Empty : unit.ToString(CultureInfo.InvariantCulture);
        }

        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                Unit unit;
                _unit = TryParseUnit(value, out unit) ? unit : (Unit?)null;
                if (Changed != null)
                {
                    Changed(this, EventArgs.Empty);
                }
            }
        }

        public Unit? Unit
        {
            get { return _unit; }
        }

        /// <summary>
        /// Reads a length: a number with a CSS unit, or a plain number of pixels.
        /// </summary>
        public static bool TryParseUnit(string text, out Unit unit)
        {
            unit = System.Web.UI.WebControls.Unit.Empty;
            if (string.IsNullOrEmpty(text) || !(char.IsDigit(text[0]) || text[0] == '.' || text[0] == '-'))
            {
                return false;
            }
            try
            {
                unit = System.Web.UI.WebControls.Unit.Parse(text, CultureInfo.InvariantCulture);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public override string ToString()
        {
            return _unit.HasValue ? _unit.Value.ToString(CultureInfo.InvariantCulture) : _value;
        }
    }
}
