/*
 * Numeric spin box that displays a suffix after the number and filters typing as it happens.
 * TryAcceptText is the single gate: it strips the suffix, parses, checks whether the value is an
 * integer and lies in the Minimum–Maximum range, raises RangeError on rejection and otherwise
 * stores currentValue. Keystrokes snapshot the text and selection. The text-changed handler then
 * accepts the edit or rolls back to that snapshot, and validation rebuilds the final text and
 * copies currentValue into Value. The updating flag guards every internal text write.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

internal class AffixedNumericUpDown : NumericUpDown
{
    /// <summary>
    /// While true, OnTextBoxTextChanged ignores text changes, so the class's own writes are not
    /// parsed and rolled back as if they had been typed.
    /// </summary>
    private bool updating;
    private string suffix;
    private bool integerOnly;
    /// <summary>
    /// Together with the two selection fields below, holds the text and selection from before the
    /// latest keystroke, which are restored when an edit is rejected.
    /// </summary>
    private string lastText;
    private TextBox editBox;
    private int selectionStart;
    private int selectionLength;
    /// <summary>
    /// Last number accepted by TryAcceptText; the displayed text and Value are rebuilt from this
    /// field, not the other way round.
    /// </summary>
    private decimal currentValue = -10M;

    public event RangeErrorHandler RangeError;

    private void OnRangeError(RangeErrorKind kind)
    {
        if (this.RangeError != null)
        {
            this.RangeError(this, new DeviceContextHelper(kind));
        }
    }

    public string Suffix
    {
        get
        {
            return (this.suffix ?? string.Empty);
        }
        set
        {
            this.updating = true;
            this.suffix = value;
            this.updating = false;
        }
    }

    public override string Text
    {
        get
        {
            return base.Text;
        }
        set
        {
            // A rejected value leaves currentValue unchanged, so the lines below redisplay the
            // previous number rather than the rejected text.
            this.TryAcceptText(value);
            // The caller's flag is saved and restored rather than cleared, so a nested write does
            // not switch filtering back on early.
            bool initializing = this.updating;
            this.updating = true;
            base.Text = this.ValueText + this.suffix;
            this.updating = initializing;
        }
    }

    public override void UpButton()
    {
        base.UpButton();
        // Rebuilding the text with the suffix and selecting all of it lets the next typed digit
        // replace the whole value.
        this.RefreshText();
    }

    public override void DownButton()
    {
        base.DownButton();
        this.RefreshText();
    }

    private void RefreshText()
    {
        this.updating = true;
        base.Text = this.ValueText + this.suffix;
        this.EditBox.SelectAll();
        this.updating = false;
    }

    public bool IntegerOnly
    {
        get
        {
            return this.integerOnly;
        }
        set
        {
            this.integerOnly = value;
        }
    }

    private string ValueText
    {
        get
        {
            string str;
            if (this.integerOnly)
            {
                str = ((int) this.currentValue).ToString();
            }
            else
            {
                str = this.currentValue.ToString();
            }
            return str;
        }
    }

    private string StripSuffix(string text)
    {
        if (text.EndsWith(this.Suffix))
        {
            text = text.Substring(0, text.Length - this.Suffix.Length);
        }
        return text;
    }

    protected override void OnValidating(CancelEventArgs e)
    {
        string txtvalue = this.StripSuffix(base.Text);
        if (!this.TryAcceptText(txtvalue))
        {
            this.updating = true;
            base.Text = this.ValueText + this.suffix;
            this.updating = false;
        }
        else if (!base.Text.EndsWith(this.Suffix))
        {
            // Accepted text that lacks the suffix gets it appended. With IntegerOnly, trailing
            // non-digits are trimmed first, so "12." becomes "12" before the suffix is added.
            this.updating = true;
            txtvalue = base.Text;
            if (this.IntegerOnly)
            {
                int i = txtvalue.Length - 1;
                while (i >= 0)
                {
                    if (char.IsDigit(txtvalue[i]))
                    {
                        break;
                    }
                    i--;
                }
                txtvalue = txtvalue.Substring(0, i + 1);
            }
            base.Text = txtvalue + this.suffix;
            this.updating = false;
        }
        this.lastText = base.Text;
        Value = this.currentValue;
        base.OnValidating(e);
    }

    protected override void OnTextBoxTextChanged(object source, EventArgs e)
    {
        if (!this.updating)
        {
            // Setting Value may reformat the text, so the typed text and selection are captured
            // first and put back afterwards, keeping the edit and caret where the user left them.
            if (this.TryAcceptText(base.Text))
            {
                this.lastText = base.Text;
                bool initializing = this.updating;
                this.updating = true;
                this.selectionStart = this.EditBox.SelectionStart;
                this.selectionLength = this.EditBox.SelectionLength;
                Value = this.currentValue;
                base.Text = this.lastText;
                this.EditBox.SelectionStart = this.selectionStart;
                this.EditBox.SelectionLength = this.selectionLength;
                this.updating = initializing;
            }
            else if (!(string.IsNullOrEmpty(base.Text) || (base.Text == CultureInfo.CurrentCulture.NumberFormat.NegativeSign) || this.IsPartialBelowMinimum(base.Text)))
            {
                // Rejected text is rolled back to the snapshot, except states that may still
                // become valid: empty text, a lone negative sign, or a below-Minimum start such as
                // "5" on the way to "50" with Minimum 10. RangeError has still been raised for
                // that last case.
                this.updating = true;
                base.Text = this.lastText;
                this.EditBox.SelectionStart = this.selectionStart;
                this.EditBox.SelectionLength = this.selectionLength;
                this.updating = false;
            }
        }
    }

    /// <summary>
    /// True when the text is a non-negative number below Minimum that typing more digits may
    /// still bring into range; OnValidating settles it when editing ends.
    /// </summary>
    private bool IsPartialBelowMinimum(string text)
    {
        decimal value;
        return decimal.TryParse(this.StripSuffix(text), out value)
            && (!this.IntegerOnly || (value == Math.Truncate(value)))
            && (value >= 0M) && (value < base.Minimum);
    }

    private TextBox EditBox
    {
        get
        {
            if (this.editBox == null)
            {
                // Taken lazily as the second child control; null when there are fewer than two
                // children or that child is not a TextBox.
                this.editBox = (base.Controls.Count >= 2) ? (base.Controls[1] as TextBox) : null;
            }
            return this.editBox;
        }
    }

    protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
    {
        // Key presses arrive before the text changes, so this snapshot holds the text and
        // selection to restore if the resulting edit is rejected.
        this.lastText = base.Text;
        this.selectionStart = this.EditBox.SelectionStart;
        this.selectionLength = this.EditBox.SelectionLength;
        base.OnTextBoxKeyPress(source, e);
    }

    protected bool TryAcceptText(string text)
    {
        bool parsed = false;
        decimal tempValue = 0;
        text = this.StripSuffix(text);
        // Checks stop at the first failure and raise one RangeError. With IntegerOnly, Minimum 0
        // and Maximum 100: "2.5" gives NotInteger, "-3" gives BelowMinimum and "150" gives
        // AboveMaximum. "abc" returns false with no event, and "40" is stored.
        if (decimal.TryParse(text, out tempValue))
        {
            if (this.IntegerOnly && (tempValue != Math.Truncate(tempValue)))
            {
                this.OnRangeError(RangeErrorKind.NotInteger);
                return parsed;
            }
            if (tempValue < base.Minimum)
            {
                this.OnRangeError(RangeErrorKind.BelowMinimum);
                return parsed;
            }
            if (tempValue > base.Maximum)
            {
                this.OnRangeError(RangeErrorKind.AboveMaximum);
                return parsed;
            }
            this.currentValue = tempValue;
            parsed = true;
        }
        return parsed;
    }

    public class DeviceContextHelper : EventArgs
    {
        private AffixedNumericUpDown.RangeErrorKind errorKind;

        public DeviceContextHelper(AffixedNumericUpDown.RangeErrorKind kind)
        {
            this.errorKind = kind;
        }

        public AffixedNumericUpDown.RangeErrorKind ErrorKind
        {
            get
            {
                return this.errorKind;
            }
        }
    }

    public delegate void RangeErrorHandler(object sender, DeviceContextHelper e);

    public enum RangeErrorKind
    {
        NotInteger,
        AboveMaximum,
        BelowMinimum
    }
}
