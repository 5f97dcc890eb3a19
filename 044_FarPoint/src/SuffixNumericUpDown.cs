using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

/// <summary>
/// New NumericUpDown control. Enhancements are specified in below. 
/// <list type="bullet">
/// <item>Suffix text which displays after a indicated number if the suffix isn't null or empty string.</item>
/// <item>Supporting N format, F format, currency separators and hexadecimal</item>
/// <item>Selects all text when the control gets the focus.</item>
/// </list>
/// </summary>
internal sealed class SuffixNumericUpDown : NumericUpDown
{
    /// <summary>
    /// Set while ResetText or a text-change pass is running, so that UpdateEditText and
    /// OnTextBoxTextChanged do not re-enter each other.
    /// </summary>
    private bool _supressReset;
    private bool _isInValidText;
    /// <summary>
    /// With no suffix and CurrencyFormat off, UpdateEditText falls back to the base formatting.
    /// </summary>
    private string _suffix;
    private bool _resetOnInvalid;
    private bool _clearEditOnBlur;

    /// <summary>
    /// Creates instance.
    /// </summary>
    public SuffixNumericUpDown()
        : base()
    {
        // Set explicitly so the auto-property starts false; with no suffix the base formatting is
        // used.
        CurrencyFormat = false;
    }


    /// <summary>
    /// Returns or sets whether the value is reset to the minimum
    /// when the text can't be parsed or is out of range.
    /// </summary>
    public bool ResetOnInvalid
    {
        get { return this._resetOnInvalid; }
        set { this._resetOnInvalid = value; }
    }
    
    /// <summary>
    /// Whether the value is formatted with the currency group and decimal separators.
    /// </summary>
    public bool CurrencyFormat { get; set; }
    
    /// <summary>
    /// Whether the user edit flag is cleared when the control loses the focus.
    /// </summary>
    [DefaultValue(false)]
    public bool ClearEditOnBlur
    {
        get { return this._clearEditOnBlur; }
        set { this._clearEditOnBlur = value; }
    }

    /// <summary>
    /// Suffix for numeric
    /// </summary>
    public string Suffix
    {
        get
        {
            return this._suffix;
        }
        set
        {
            if (this._suffix != value)
            {
                this._suffix = value;
                // Redraws at once so the new suffix shows without waiting for a value change.
                UpdateEditText();
            }
         }
    }

    protected override void OnGotFocus(EventArgs e)
    {
        base.OnGotFocus(e);
        // Selects the whole text so typing replaces the shown number and suffix.
        Select(0, Text.Length);
    }
    protected override void OnLostFocus(EventArgs e)
    {
        // Clearing UserEdit stops the next UpdateEditText from parsing text typed before focus was
        // lost.
        if (ClearEditOnBlur && UserEdit)
        {
            UserEdit = false;
        }
        base.OnLostFocus(e);
    }
    /// <summary>
    /// Receives events from the down button when the button is clicked.
    /// </summary>
    public override void DownButton()
    {
        // An empty box has no number for the base to step down from, so it snaps to Minimum
        // instead. If Value is already Minimum the setter raises no change, so the text is rebuilt
        // directly.
        if (string.IsNullOrEmpty(base.Text))
        {
            if (Value > Minimum)
            {
                Value = Minimum;
            }
            else
            {
                UpdateEditTextInternal();
            }
        }
        else
        {
            base.DownButton();
        }
    }

    /// <summary>
    /// Clears the user edit flag and refreshes the edit text.
    /// </summary>
    public void ClearUserEdit()
    {
        UserEdit = false;
        UpdateEditText();
    }


    /// <inheritdoc/>
    public override void ResetText()
    {
        // Saves and restores the previous flag rather than clearing it, so a nested call cannot
        // end an outer suppression early.
        bool oldv = this._supressReset;
        this._supressReset = true;
        base.ResetText();
        this._supressReset = oldv;
    }
    /// <inheritdoc/>
    protected override void UpdateEditText()
    {
        if (!this._supressReset)
        {
            // Base formatting knows nothing of the suffix or currency separators, so it is only
            // used when neither applies.
            if (string.IsNullOrEmpty(this._suffix) && !CurrencyFormat)
            {
                base.UpdateEditText();

                if (!UserEdit)
                {
                    this.Select(0, Text.Length);
                }
            }
            else
            {
                if (this.UserEdit)
                {
                    // Pending typed text is committed to Value before formatting; otherwise the
                    // user's edit would be overwritten by the old value.
                    this.ParseEditText();
                }
                UpdateEditTextInternal();

            }
        }
    }
    private void UpdateEditTextInternal()
    {
        // Marks the coming Text assignment as program-driven so the base does not treat it as a
        // user edit.
        this.ChangingText = true;
        string temp = GetNumericString(this.Value);
        string suffix = Suffix;
        if (!string.IsNullOrEmpty(suffix))
        {
            // Example: Value 12, Suffix "pt" gives "12 pt". UpdateText strips the suffix back off
            // before parsing.
            temp += " " + suffix;
        }
        Text = temp;
        if (!UserEdit)
        {
            this.Select(0, temp.Length);
        }
    }

    /// <inheritdoc/>
    protected override void OnTextBoxResize(object source, EventArgs e)
    {
        // Controls[1] is taken to be the inner text box. Centring it during the base resize and
        // then setting it back to Left keeps the base layout from leaving the text shifted.
        TextBox tBox = (TextBox)this.Controls[1];
        tBox.TextAlign = HorizontalAlignment.Center;
        base.OnTextBoxResize(source, e);
        tBox.TextAlign = HorizontalAlignment.Left;
    }
    private string GetNumericString(decimal num)
    {
        string textValue;

        if (this.Hexadecimal)
        {
            // Casting to long drops any fraction, so hexadecimal always shows a whole number.
            textValue = ((long)num).ToString("X", CultureInfo.InvariantCulture);
        }
        else if (CurrencyFormat)
        {
            CultureInfo currentCulture = CultureInfo.CurrentCulture;
            NumberFormatInfo numberFormat = (NumberFormatInfo)currentCulture.NumberFormat.Clone();
            numberFormat.NumberGroupSeparator = numberFormat.CurrencyGroupSeparator;
            numberFormat.NumberDecimalSeparator = numberFormat.CurrencyDecimalSeparator;

            // Example: ThousandsSeparator on, group ",", decimal ".", DecimalPlaces 2 gives
            // "0,0.##". 1234.5 then shows as "1,234.5". Trailing zeros are dropped, unlike the N/F
            // path.
            string numericFormat =
                (this.ThousandsSeparator ? "0,0" : "0")
                + "." + new string('#', this.DecimalPlaces);

            textValue = num.ToString(numericFormat, numberFormat);
        }
        else
        {
            // Example: DecimalPlaces 2 gives "N2" or "F2". 1234.5 then shows as "1,234.50" or
            // "1234.50" in an en-US culture.
            textValue = num.ToString((this.ThousandsSeparator ? "N" : "F") + this.DecimalPlaces.ToString(CultureInfo.CurrentCulture), CultureInfo.CurrentCulture);
        }

        return textValue;
    }

    /// <inheritdoc/>
    protected override void OnTextBoxTextChanged(object source, EventArgs e)
    {
        if (!this._supressReset)
        {
            // Setting Value below re-formats the text and raises this event again; the flag stops
            // that loop.
            this._supressReset = true;
            decimal value;
            // Text that is out of range or unparsable leaves Value unchanged unless ResetOnInvalid
            // is set.
            if (this.TryGetEditValue(out value) && value >= Minimum && value <= Maximum)
            {
                Value = value;
            }
            else if (ResetOnInvalid)
            {
                Value = Minimum;
            }
            base.OnTextBoxTextChanged(source, e);
            this._supressReset = false;
        }
    }

    /// <inheritdoc/>
    public override string Text
    {
        get
        {
            string text = base.Text;

            // The suffix is hidden from Text only while ValidateEditText runs, so the base parser
            // sees a bare number.
            if (this._isInValidText)
            {
                return UpdateText(text);
            }
            return text;
        }
        set { base.Text = value; }
    }

    private string UpdateText(string text)
    {
        string suffix = this._suffix;
        if (!string.IsNullOrEmpty(suffix))
        {
            // Uses the last match, so a suffix that also appears earlier in the text is still
            // found at the end.
            int index = text.LastIndexOf(suffix, StringComparison.CurrentCultureIgnoreCase);
            if (index >= 0)
            {
                int n = index + suffix.Length;
                int len = text.Length;

                // The suffix is removed only when nothing but white space follows it; otherwise
                // the text is returned as it was.
                for (int i = n; i < len; i++)
                {
                    if (!Char.IsWhiteSpace(text[i]))
                    {
                        return text;
                    }
                }

                // The space inserted before the suffix stays in the result; Decimal.TryParse
                // accepts trailing white space by default.
                return text.Substring(0, index);
            }
        }
        return text;
    }
    /// <inheritdoc/>
    protected override void ValidateEditText()
    {
        bool oldv = this._isInValidText;
        this._isInValidText = true;
        base.ValidateEditText();

        this._isInValidText = oldv;
    }
    internal bool TryGetEditValue(out decimal value)
    {
        string s = base.Text;
        if (!string.IsNullOrWhiteSpace(s))
        {
            // Parses with the current culture's default number style. Currency group separators
            // that differ from the culture's number separators may fail to parse.
            return Decimal.TryParse(UpdateText(s), out value);
        }
        else
        {
            // Empty or blank text reports failure with value 0, so callers must check the result
            // rather than use the value.
            value = 0;
            return false;
        }
    }

}
