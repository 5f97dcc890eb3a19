/*
 * Shows a NumericUpDown value followed by a space and an optional suffix, optionally with the
 * culture's currency separators. Typed text is parsed with the suffix stripped and pushed into
 * Value, and _suppressTextUpdate stops the resulting redraw from overwriting what is being typed.
 * During ValidateEditText the Text getter strips the suffix as well.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

internal sealed class UnitNumericUpDown : NumericUpDown
	{
		/// <summary>
		/// While set, UpdateEditText does nothing, so Value changes made from typed text or by
		/// ResetText leave the box's text alone.
		/// </summary>
		private bool _suppressTextUpdate;

		private bool _validating;

		private string _suffix;

		/// <summary>
		/// When set, text that is empty, unparsable or outside Minimum..Maximum drives Value to
		/// Minimum.
		/// </summary>
		private bool _minimumWhenEmpty;

		private bool _useCurrencyFormat;

		private bool _resetEditOnBlur;

		public bool MinimumWhenEmpty
		{
			get
			{
				return _minimumWhenEmpty;
			}
			set
			{
				_minimumWhenEmpty = value;
			}
		}

		public bool UseCurrencyFormat
		{
			get
			{
				return _useCurrencyFormat;
			}
			set
			{
				_useCurrencyFormat = value;
			}
		}

		[DefaultValue(typeof(bool), "False")]
		public bool ResetEditOnBlur
		{
			get
			{
				return _resetEditOnBlur;
			}
			set
			{
				_resetEditOnBlur = value;
			}
		}

		public string Suffix
		{
			get
			{
				return _suffix;
			}
			set
			{
				if (_suffix != value)
				{
					_suffix = value;
					UpdateEditText();
				}
			}
		}

		public UnitNumericUpDown()
		{
			UseCurrencyFormat = false;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Select(0, Text.Length);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			if (ResetEditOnBlur && base.UserEdit)
			{
				base.UserEdit = false;
			}
			base.OnLostFocus(e);
		}

		public override void DownButton()
		{
			// With an empty box a down click jumps to Minimum. If Value is already there, setting
			// it changes nothing, so the text is redrawn directly.
			if (string.IsNullOrEmpty(base.Text))
			{
				if (base.Value > base.Minimum)
				{
					base.Value = base.Minimum;
				}
				else
				{
					UpdateTextWithSuffix();
				}
			}
			else
			{
				base.DownButton();
			}
		}

		public void ResetUserEdit()
		{
			base.UserEdit = false;
			UpdateEditText();
		}

		public override void ResetText()
		{
			// The old flag is restored, not cleared, so nested suppressed sections stay
			// suppressed.
			bool suppress = _suppressTextUpdate;
			_suppressTextUpdate = true;
			base.ResetText();
			_suppressTextUpdate = suppress;
		}

		protected override void UpdateEditText()
		{
			if (_suppressTextUpdate)
			{
				return;
			}
			if (string.IsNullOrEmpty(_suffix) && !UseCurrencyFormat)
			{
				base.UpdateEditText();
				if (!base.UserEdit)
				{
					Select(0, Text.Length);
				}
			}
			else
			{
				// Typed text is parsed into Value first so the redraw shows the edited number, not
				// the old one.
				if (base.UserEdit)
				{
					base.ParseEditText();
				}
				UpdateTextWithSuffix();
			}
		}

		private void UpdateTextWithSuffix()
		{
			// Marks the change as programmatic so the base text-changed handling does not flag it
			// as a user edit.
			base.ChangingText = true;
			string text = FormatValue(base.Value);
			string value = _suffix;
			if (!string.IsNullOrEmpty(value))
			{
				text = text + " " + value;
			}
			base.Text = text;
			if (!base.UserEdit)
			{
				Select(0, text.Length);
			}
		}

		protected override void OnTextBoxResize(object source, EventArgs e)
		{
			// Index 1 must be the edit box. Alignment is centred only while the base resize runs,
			// then set back to left.
			TextBox textBox = (TextBox)base.Controls[1];
			textBox.TextAlign = HorizontalAlignment.Center;
			base.OnTextBoxResize(source, e);
			textBox.TextAlign = HorizontalAlignment.Left;
		}

		private string FormatValue(decimal value)
		{
			string text;
			if (base.Hexadecimal)
			{
				text = ((long)value).ToString("X", CultureInfo.InvariantCulture);
			}
			else if (UseCurrencyFormat)
			{
				CultureInfo currentCulture = CultureInfo.CurrentCulture;
				NumberFormatInfo numberFormat = (NumberFormatInfo)currentCulture.NumberFormat.Clone();
				numberFormat.NumberGroupSeparator = numberFormat.CurrencyGroupSeparator;
				numberFormat.NumberDecimalSeparator = numberFormat.CurrencyDecimalSeparator;
				// The format's "," and "." stand for the number separators, which the clone sets to
				// the currency ones.
				// With two decimal places and grouping the format is "0,0.##", so 1234.5 shows as
				// "1,234.5" in en-US with no trailing zeros.
				string format = ((!base.ThousandsSeparator) ? "0" : "0,0") + "." + new string('#', base.DecimalPlaces);
				text = value.ToString(format, numberFormat);
			}
			else
			{
				// ThousandsSeparator with two decimal places gives "N2", so 1234.5 shows as
				// "1,234.50" in en-US; without it "F2" gives "1234.50".
				text = value.ToString((base.ThousandsSeparator ? "N" : "F") + base.DecimalPlaces.ToString(CultureInfo.CurrentCulture), CultureInfo.CurrentCulture);
			}
			return text;
		}

		protected override void OnTextBoxTextChanged(object source, EventArgs e)
		{
			if (!_suppressTextUpdate)
			{
				_suppressTextUpdate = true;
				decimal num = default(decimal);
				if (TryParseText(out num) && num >= base.Minimum && num <= base.Maximum)
				{
					base.Value = num;
				}
				else if (MinimumWhenEmpty)
				{
					base.Value = base.Minimum;
				}
				base.OnTextBoxTextChanged(source, e);
				_suppressTextUpdate = false;
			}
		}

		public override string Text
		{
			get
			{
				string text = base.Text;
				if (_validating)
				{
					return StripSuffix(text);
				}
				return text;
			}
			set
			{
				base.Text = value;
			}
		}

		private string StripSuffix(string text)
		{
			string userPostfix = _suffix;
			if (!string.IsNullOrEmpty(userPostfix))
			{
				// Matched case-insensitively and removed only when nothing but whitespace follows.
				// With suffix "pt", "12 pt" becomes "12 ", which decimal parsing accepts, while
				// "12 pts" is returned whole and fails to parse.
				int num = text.LastIndexOf(userPostfix, StringComparison.CurrentCultureIgnoreCase);
				if (num >= 0)
				{
					int num2 = num + userPostfix.Length;
					int length = text.Length;
					while (num2 < length)
					{
						if (!char.IsWhiteSpace(text[num2]))
						{
							return text;
						}
						num2++;
					}
					return text.Substring(0, num);
				}
			}
			return text;
		}

		protected override void ValidateEditText()
		{
			bool validating = _validating;
			_validating = true;
			base.ValidateEditText();
			_validating = validating;
		}

		internal bool TryParseText(out decimal value)
		{
			string text = base.Text;
			if (!string.IsNullOrWhiteSpace(text))
			{
				// Reads base.Text so the result does not depend on _validating. Blank text yields
				// false and 0.
				return decimal.TryParse(StripSuffix(text), out value);
			}
			value = 0m;
			return false;
		}
	}
