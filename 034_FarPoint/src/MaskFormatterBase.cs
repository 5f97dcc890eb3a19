/*
 * Base for the formatters that convert between a value and its displayed text. Subclasses supply
 * ParseText and FormatValue, while ParseInput and ValueToText have simple defaults. Regional
 * settings come from an optional field, and the separator and sign properties fall back to the
 * default settings when it is unset.
 */
using FarPoint.Win.SuperEdit;

/// <summary>
/// Superclass for data exchange between object and string type.
/// </summary>
internal abstract class MaskFormatterBase
{
	internal bool isModified;
	protected IRegionalSettings regionalSettings;

	public bool HasRegionalSettings
	{
		get { return regionalSettings != null; }
	}

	public IRegionalSettings Regional
	{
		get
		{
			// Reading Regional creates and stores default settings on first use, after which
			// HasRegionalSettings reports true.
			if (regionalSettings == null)
			{
				regionalSettings = new RegionalSettings(RegionalSettings.DefaultSettings);
			}
			return regionalSettings;
		}
		set { regionalSettings = value; }
	}

	public abstract object ParseText(string str);

	public abstract string FormatValue(object obj);

	public virtual object ParseInput(string str)
	{
		return null;
	}

	public virtual string ValueToText(object obj)
	{
		if (obj == null)
			return "";
		return obj.ToString();
	}

	protected virtual int NegativeSignChar
	{
		get
		{
			IRegionalSettings p = regionalSettings;
			if (p == null)
				p = RegionalSettings.DefaultSettings;
			return FirstCharOr(p.NegativeSign, '-');
		}
	}

	protected virtual int PositiveSignChar
	{
		get
		{
			IRegionalSettings p = regionalSettings;
			if (p == null)
				p = RegionalSettings.DefaultSettings;
			return FirstCharOr(p.PositiveSign, '+');
		}
	}

	protected virtual int DecimalSeparatorChar
	{
		get
		{
			IRegionalSettings p = regionalSettings;
			if (p == null)
				p = RegionalSettings.DefaultSettings;
			return FirstCharOr(p.DecimalSeparator, '.');
		}
	}

	protected virtual int CurrencyDecimalSeparatorChar
	{
		get
		{
			IRegionalSettings p = regionalSettings;
			if (p == null)
				p = RegionalSettings.DefaultSettings;
			return FirstCharOr(p.CurrencyDecimalSeparator, '.');
		}
	}

	protected virtual int FirstCharOr(string str, char dchar)
	{
		char ch;
		// When the setting has no non-blank first character, the given default, such as '-' or
		// '.', is returned.
		if (RegionalSettings.FirstNonBlankChar(str, out ch) == false)
			return dchar;
		return ch;
	}
}
