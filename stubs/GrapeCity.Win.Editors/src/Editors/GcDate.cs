// Stand-in for the vendor's GrapeCity.Win.Editors.GcDate: a date editor on the standard TextBox. Its value is a
// nullable date; the text is typed in the layout of Fields (default yyyy/MM/dd), shown in the layout of
// DisplayFields when the editor does not have the focus, and read back into Value when it loses the focus.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GrapeCity.Win.Editors.Fields;

namespace GrapeCity.Win.Editors
{
    /// <summary>
    /// Keeps the date in _value and uses the TextBox text as its view. Show writes the text: the
    /// edit layout in the invariant culture while focused, the display layout in ja-JP otherwise,
    /// or the DisplayNull text when empty. It sets _showing so that OnTextChanged does not read
    /// that text back. Typed text is parsed by TryRead against the edit layout, then the display
    /// layout, then the current culture. An empty text means null, and a date outside
    /// MinValue..MaxValue is not taken. Value and InputStatus read the text while focused, and
    /// ValueChanged fires only on a real change.
    /// </summary>
    public class GcDate : GcEditBase
    {
        private DateTime? _value;
        private Color _foreColor = SystemColors.WindowText;
        private bool _showing;

        public GcDate()
        {
        }

        public GcDate(IContainer container) : base(container)
        {
        }

        public DateFieldCollection Fields { get; } = new DateFieldCollection();

        public DateDisplayFieldCollection DisplayFields { get; } = new DateDisplayFieldCollection();

        public AlternateText AlternateText { get; } = new AlternateText();

        public DropDownCalendar DropDownCalendar { get; } = new DropDownCalendar();

        public DateTime MinValue { get; set; } = new DateTime(1900, 1, 1);

        public DateTime MaxValue { get; set; } = new DateTime(9999, 12, 31);

        public DateTime MinDate { get; set; } = new DateTime(1900, 1, 1);

        public DateTime MaxDate { get; set; } = new DateTime(9999, 12, 31);

        /// <summary>The date, or null when the editor is empty. A date outside MinValue..MaxValue is refused.</summary>
        public DateTime? Value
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
                if (value.HasValue && (value.Value < MinValue || value.Value > MaxValue))
                {
                    throw new ArgumentOutOfRangeException(nameof(Value));
                }
                bool changed = _value != value;
                _value = value;
                Show();
                if (changed)
                {
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>Full while the text holds a whole date, None otherwise.</summary>
        public InputStatus InputStatus
        {
            get
            {
                if (Focused)
                {
                    return TryRead(Text, out DateTime? typed) && typed.HasValue ? InputStatus.Full : InputStatus.None;
                }
                return _value.HasValue ? InputStatus.Full : InputStatus.None;
            }
        }

        public override Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                _foreColor = value;
                Show();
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
            if (!_showing && Focused && TryRead(Text, out DateTime? typed) && typed != _value)
            {
                _value = typed;
                OnValueChanged(EventArgs.Empty);
            }
        }

        /// <summary>Reads the typed text into Value; text that is no date in range leaves Value as it was.</summary>
        private void Commit()
        {
            if (TryRead(Text, out DateTime? typed) && typed != _value)
            {
                _value = typed;
                OnValueChanged(EventArgs.Empty);
            }
        }

        private bool TryRead(string text, out DateTime? value)
        {
            value = null;
            text = (text ?? "").Trim();
            if (text == "")
            {
                return true;
            }
            DateTime parsed;
            if (DateTime.TryParseExact(text, EditFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed)
                || DateTime.TryParseExact(text, DisplayFormat, DisplayCulture, DateTimeStyles.None, out parsed)
                || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed))
            {
                if (parsed < MinValue || parsed > MaxValue)
                {
                    return false;
                }
                value = parsed.Date;
                return true;
            }
            return false;
        }

        /// <summary>The shown date is Japanese (its literal fields are), so the weekday is too.</summary>
        private static readonly CultureInfo DisplayCulture = CultureInfo.GetCultureInfo("ja-JP");

        private string EditFormat => Fields.Count == 0 ? "yyyy'/'MM'/'dd" : string.Concat(Fields.Select(f => f.Format));

        private string DisplayFormat => DisplayFields.Count == 0 ? EditFormat : string.Concat(DisplayFields.Select(f => f.Format));

        private void Show(bool editing = false)
        {
            _showing = true;
            try
            {
                if (_value.HasValue)
                {
                    base.ForeColor = _foreColor;
                    Text = _value.Value.ToString(editing || Focused ? EditFormat : DisplayFormat, editing || Focused ? CultureInfo.InvariantCulture : DisplayCulture);
                }
                else if (editing || Focused)
                {
                    base.ForeColor = _foreColor;
                    Text = "";
                }
                else
                {
                    base.ForeColor = AlternateText.DisplayNull.ForeColor;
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
