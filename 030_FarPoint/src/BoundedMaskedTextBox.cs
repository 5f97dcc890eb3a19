/*
 * Keeps a numeric text box within optional bounds by checking its text when the control validates,
 * and it holds the last accepted value separately as StoredText. The SetXxxMaximum, SetXxxMinimum
 * and range methods store the bounds, turn checking on and choose int, float or double parsing.
 * OnValidating parses the text and checks it against the bounds for the chosen type. If the text
 * passes, the value is written to StoredText in its normalised form. Either way, the visible text
 * is then reset to StoredText, so text that fails is silently replaced by the last good value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

internal class BoundedMaskedTextBox
	: MaskedTextBox 
{
	private string _text;
	private float _max_f;
	private float _min_f;
	private double _max_d;
	private double _min_d;
	private int _max_i;
	private int _min_i;
	/// <summary>
	/// A single pair of inclusiveness and enable flags serves all three numeric types, so the last
	/// setter called, of any type, decides them.
	/// </summary>
	private bool _maxOpen;
	private bool _minOpen;
	private bool _checkMax;
	private bool _checkMin;
	private Type _rangeCheckType;

	private Type CheckedType
	{
		get { return this._rangeCheckType; }
		set { this._rangeCheckType = value; }
	}

	public BoundedMaskedTextBox()
	{
		// Bound checks start off, so at first any text that parses as a double is accepted.
		this.ValidatingType = typeof(double);
		this._rangeCheckType = typeof(double);
		this._checkMax = false;
		this._checkMin = false;
	}

	protected override void OnValidating(CancelEventArgs e)
	{
		// Any type other than double, float or int, which only SetTypedRange, SetFloatRange or
		// SetIntRange can set, ends in an ArgumentException here.
		if (this._rangeCheckType == typeof(double))
		{
			this._isValid_double();
		}
		else if (this._rangeCheckType == typeof(float))
		{
			this._isValid_float();
		}
		else if (this._rangeCheckType == typeof(int))
		{
			this._isValid_int();
		}
		else
		{
			throw(new ArgumentException("type"));
		}

		// The result of the check is not used; this step alone restores the text. It runs before
		// base.OnValidating so that Validating handlers see the normalised text.
		if (this.Text != this.StoredText)
		{
			this.Text = this.StoredText;
		}
		base.OnValidating(e);
	}

	private bool _isValid_float()
	{
		bool _isValid = false;
		float val = 0;
		// Equals is used rather than ==, because NaN == NaN is always false.
		// Text that does not parse is rejected; OnValidating puts StoredText back.
		if (float.TryParse(this.Text, out val) && !val.Equals(Single.NaN))
		{
			if (!this._checkMax || this._isInMax_f(val))
			{
				if (!this._checkMin || this._isInMin_f(val))
				{
					_isValid = true;
				}
			}
		}

		if (_isValid)
		{
			this.StoredText = val.ToString();
		}
		return _isValid;
	}
	private bool _isValid_double()
	{
		bool _isValid = false;
		double val = 0;
		if (double.TryParse(this.Text, out val) && !val.Equals(Double.NaN))
		{
			if (!this._checkMax || this._isInMax_d(val))
			{
				if (!this._checkMin || this._isInMin_d(val))
				{
					_isValid = true;
				}
			}
		}

		if (_isValid)
		{
			this.StoredText = val.ToString();
		}
		return _isValid;
	}
	private bool _isValid_int()
	{
		bool _isValid = false;
		int val = 0;
		// Parses with the current culture. Text such as "007" is stored back as "7".
		if (int.TryParse(this.Text, out val))
		{
			if (!this._checkMax || this._isInMax_i(val))
			{
				if (!this._checkMin || this._isInMin_i(val))
				{
					_isValid = true;
				}
			}
		}

		if (_isValid)
		{
			this.StoredText = val.ToString();
		}
		return _isValid;
	}



	public string StoredText
	{
		get
		{
			return this._text;
		}
		set
		{
			// StoredTextChanged is raised only when the value really changes, so a repeat of the
			// same text does not raise it.
			if (this._text != value)
			{
				this._text = value;
				this._OnValueChanged(EventArgs.Empty);
			}
		}
	}

	private EventHandler m_value_changed;
	public event EventHandler StoredTextChanged
	{
		add
		{
			EventHandler handler = this.m_value_changed;
			EventHandler comparand;
			// A lock-free update: if another thread changed the handler list between the read and
			// the swap, CompareExchange returns that newer list and the loop tries again with it.
			do
			{
				comparand = handler;
				EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
				handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.m_value_changed, value2, comparand);
			}
			while (handler != comparand);
		}
		remove
		{
			EventHandler handler = this.m_value_changed;
			EventHandler comparand;
			do
			{
				comparand = handler;
				EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
				handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.m_value_changed, value2, comparand);
			}
			while (handler != comparand);
		}
	}

	private void _OnValueChanged(EventArgs e)
	{
		if (m_value_changed != null)
		{
			m_value_changed(this, e);
		}
	}

	protected override void OnValidated(EventArgs e)
	{
		base.OnValidated(e);
	}

	private bool _isInMin_i(int val)
	{
		// When the flag is true the bound itself is allowed. For example, with a minimum of 0, "0"
		// passes when the flag is true, and only values above 0 pass when it is false.
		if (this._minOpen == true)
		{
			if (val < this._min_i) { return (false); }
		}
		else
		{
			if (val <= this._min_i) { return (false); }
		}
		return (true);
	}

	private bool _isInMax_i(int val)
	{
		// With a maximum of 10 and the flag false, 10 is rejected and 9 is accepted; with the flag
		// true, 10 is also accepted.
		if (this._maxOpen == true)
		{
			if (val > this._max_i) { return (false); }
		}
		else
		{
			if (val >= this._max_i) { return (false); }
		}
		return (true);
	}

	private bool _isInMin_f(float val)
	{
		if (this._minOpen == true)
		{
			if (val < this._min_f) { return (false); }
		}
		else
		{
			if (val <= this._min_f) { return (false); }
		}
		return (true);
	}
	private bool _isInMax_f(float val)
	{
		if (this._maxOpen == true)
		{
			if (val > this._max_f) { return (false); }
		}
		else
		{
			if (val >= this._max_f) { return (false); }
		}
		return (true);
	}

	private bool _isInMin_d(double val)
	{
		if (this._minOpen == true)
		{
			if (val < this._min_d) { return (false); }
		}
		else
		{
			if (val <= this._min_d) { return (false); }
		}
		return (true);
	}
	private bool _isInMax_d(double val)
	{
		if (this._maxOpen == true)
		{
			if (val > this._max_d) { return (false); }
		}
		else
		{
			if (val >= this._max_d) { return (false); }
		}
		return (true);
	}

	internal Object NumericValue
	{
		get
		{
			// Always returns a double, whichever type is checked.
			return Convert.ToDouble(this.StoredText);
		}
		set
		{
			this.StoredText = value.ToString();
			// Sets Text as well as StoredText, so the control shows the new value at once.
			this.Text = this.StoredText;
		}
	}

	internal void SetDoubleMaximum(double val, bool includeMax)
	{
		this._setMax_d(val, includeMax);
		this.CheckedType = typeof(double);
	}
	internal void SetDoubleMinimum(double val, bool includeMin)
	{
		this._setMin_d(val, includeMin);
		this.CheckedType = typeof(double);
	}

	/// <summary>
	/// Only the double bound fields are filled, whatever the type argument is.
	/// </summary>
	internal void SetTypedRange(Type type, double val_max, bool includeMax, double val_min, bool includeMin)
	{
		this._setMax_d(val_max, includeMax);
		this._setMin_d(val_min, includeMin);
		this.CheckedType = type;
	}


	private void _setMin_d(double val, bool includeMin)
	{
		this._min_d = val;
		this._minOpen = includeMin;
		this._checkMin = true;
	}

	private void _setMax_d(double val, bool includeMax)
	{
		this._max_d = val;
		this._maxOpen = includeMax;
		this._checkMax = true;
	}

	internal void SetFloatMaximum(float val, bool includeMax)
	{
		this._setMax_f(val, includeMax);
		this.CheckedType = typeof(float);
	}
	internal void SetFloatMinimum(float val, bool includeMin)
	{
		this._setMin_f(val, includeMin);
		this.CheckedType = typeof(float);
	}

	internal void SetFloatRange(Type type, float val_max, bool includeMax, float val_min, bool includeMin)
	{
		this._setMax_f(val_max, includeMax);
		this._setMin_f(val_min, includeMin);
		this.CheckedType = type;
	}

	private void _setMin_f(float val, bool includeMin)
	{
		this._min_f = val;
		this._minOpen = includeMin;
		this._checkMin = true;
	}

	private void _setMax_f(float val, bool includeMax)
	{
		this._max_f = val;
		this._maxOpen = includeMax;
		this._checkMax = true;
	}


	internal void SetIntMaximum(int val, bool includeMax)
	{
		this._setMax_i(val, includeMax);
		this.CheckedType = typeof(int);
	}

	internal void SetIntMinimum(int val, bool includeMin)
	{
		this._setMin_i(val, includeMin);
		this.CheckedType = typeof(int);
	}

	internal void SetIntRange(Type type, int val_max, bool includeMax, int val_min, bool includeMin)
	{
		this._setMax_i(val_max, includeMax);
		this._setMin_i(val_min, includeMin);
		this.CheckedType = type;
	}

	private void _setMin_i(int val, bool includeMin)
	{
		this._min_i = val;
		this._minOpen = includeMin;
		this._checkMin = true;
	}

	private void _setMax_i(int val, bool includeMax)
	{
		this._max_i = val;
		this._maxOpen = includeMax;
		this._checkMax = true;
	}
}
