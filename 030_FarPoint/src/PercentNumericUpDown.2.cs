/*
 * NumericUpDown that can show its value with a trailing percent sign. All text goes through
 * TryApplyText. That method strips "%" only when IsPercent is set, and it accepts a parsed number
 * only inside Minimum and Maximum. When a number is rejected, the last accepted value is kept and
 * written back to Value.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System;

#nullable disable

#pragma warning disable 0168, 0219, 0414, 0693

class PercentNumericUpDown : NumericUpDown {
	private decimal currentValue = -10;
	private bool isPercent = false;

	public override string Text {
		get { return base.Text; }

		// The text is parsed first, so the display always shows the accepted value. After the
		// input "abc", the previous number is shown again.
		set {
			this.TryApplyText(value);
			base.Text = this.DisplayText;
		}
	}
	private string DisplayText {
		get {
			if (IsPercent) return this.currentValue.ToString() + "%";
			else return this.currentValue.ToString();
		}
	}
	public bool IsPercent {
		get { return this.isPercent; }

		// The displayed text is rebuilt only in design mode. At run time the new format appears
		// the next time the text is set.
		set {
			if (value != this.isPercent) {
				this.isPercent = value;

				if (DesignMode) {
					this.Text = DisplayText;
					this.Invalidate();
				}
			}
		}
	}

	private string StripPercent(string value) {
		if (this.isPercent && value.Contains("%")) {
			value = value.Replace("%", string.Empty).Trim();
		}

		return value;
	}

	/// <summary>
	/// Text that fails to parse or lies out of range is replaced by the last accepted value before
	/// the control validates.
	/// </summary>
	protected override void OnValidating(CancelEventArgs e) {
		string val = StripPercent(Text);

		if (!TryApplyText(val))
			Text = DisplayText;

		Value = currentValue;

		base.OnValidating(e);
	}

	protected override void OnTextBoxTextChanged(object source, EventArgs e) {
		TryApplyText(Text);
	}

	protected bool TryApplyText(string input) {
		bool result = false;

		string value = StripPercent(input);

		decimal newValue = 0;

		// Example: with Minimum 0 and Maximum 4, the input "2.5%" with IsPercent set becomes 2.5.
		// The input "5" is rejected and the previous value stays. The input "5%" with IsPercent
		// off fails to parse.
		if (decimal.TryParse(value, out newValue) && (newValue >= this.Minimum) && (newValue <= this.Maximum)) {
			currentValue = newValue;
			result = true;
		}

		Value = currentValue;

		return result;
	}

	private decimal Clamp(decimal input) {
		if (input < this.Minimum)
			input = this.Minimum;

		if (input > this.Maximum)
			input = this.Maximum;

		return input;
	}
}
