/*
 * A NumericUpDown that parses its own text and can show its value with a trailing "%".
 * TryApplyText removes the sign in percent mode, then keeps a parsed number in a private field
 * only if it lies within Minimum and Maximum. On validation, text that fails is replaced by that
 * field, formatted by pTempText.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;

/// <summary>
/// NumericUpDown that can display its value as a percentage.
/// </summary>
internal class PercentNumericUpDown : NumericUpDown
{
	private bool m_isPercentMode;

	public override string Text
	{
		get
		{
			return base.Text;
		}

		set
		{
			// The text shown is always rebuilt from the last accepted value, so text that is
			// rejected comes back as the previous value.
			this.TryApplyText(value);
			base.Text = this.pTempText;
		}
	}

	private decimal value = -10;

	private string pTempText
	{
		get
		{
			if (this.m_isPercentMode == true)
			{
				return this.value.ToString() + "%";
			}
			return this.value.ToString();
		}
	}

	public bool ShowPercent
	{
		get
		{
			return this.m_isPercentMode;
		}
		set
		{
			if (value != this.m_isPercentMode)
			{
				this.m_isPercentMode = value;
				if (this.DesignMode == true)
				{
					this.Text = this.pTempText;
					this.Invalidate();
				}
			}
		}
	}

	private String m_removePercentPart(String val_text)
	{
		// The "%" is removed only in percent mode, so "50%" does not parse when ShowPercent is
		// false.
		if ((this.m_isPercentMode == true) && val_text.Contains("%"))
		{
			val_text = val_text.Replace("%", String.Empty).Trim();
		}
		return val_text;
	}

	protected override void OnValidating(CancelEventArgs e)
	{
		String val_text = this.m_removePercentPart(this.Text);
		if (TryApplyText(val_text) == false)
		{
			this.Text = this.pTempText;
		}
		base.Value = this.value;
		base.OnValidating(e);
	}

	protected override void OnTextBoxTextChanged(Object source, EventArgs e)
	{
		this.TryApplyText(this.Text);
	}

	protected bool TryApplyText(String val_text)
	{
		bool isOK = false;
		val_text = this.m_removePercentPart(val_text);
		Decimal m_value;
		if (System.Decimal.TryParse(val_text, out m_value) == true)
		{
			if ((m_value >= base.Minimum) && (m_value <= base.Maximum))
			{
				this.value = m_value;
				isOK = true;
			}
		}
		base.Value = this.value;
		return isOK;
	}
}
