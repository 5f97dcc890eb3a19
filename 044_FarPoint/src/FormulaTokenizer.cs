/*
 * Splits a formula string into tokens one at a time, working as a forward-only cursor over the
 * text. The cursor is the pair tokenStart/tokenLength. Each Advance call moves past the current
 * token, skips whitespace and measures the next one, and Token and TokenStart then read it.
 * Operators and error literals come from the two static tables. String literals, numbers and
 * everything else (names, references, quoted sheet names) are measured by scans inside Advance,
 * and ResetToken lets a caller read the current token again.
 */
using System;

internal class FormulaTokenizer
{
	
	private string formula;
	
	private int tokenStart;
	
	private int tokenLength;
	
	/// <summary>
	/// Two-character operators come first because MatchOperator returns the first entry that
	/// matches, so "&lt;=" yields "&lt;=" and not "&lt;".
	/// </summary>
	private static string[] operators = new string[]
	{
		"<>",
		"<=",
		">=",
		"+",
		"-",
		"*",
		"/",
		"%",
		"^",
		"&",
		"=",
		"<",
		">",
		"(",
		")",
		"{",
		"}",
		",",
		";"
	};
	
	/// <summary>
	/// MatchError compares these case-insensitively, so "#n/a" is found, but the token text is
	/// still cut from the formula and keeps its own casing.
	/// </summary>
	private static string[] errors = new string[]
	{
		"#DIV/0!",
		"#NAME?",
		"#N/A",
		"#NULL!",
		"#NUM!",
		"#REF!",
		"#VALUE!"
	};
	
	public FormulaTokenizer(string formula)
	{
		this.formula = formula;
		this.tokenStart = 0;
		this.tokenLength = 0;
	}
	
	/// <summary>
	/// Returns the first table entry that the text at index starts with, or null. The length check
	/// keeps Substring inside the string near its end.
	/// </summary>
	private string MatchOperator(string source, int index)
	{
		for (int i = 0; i < operators.Length; i++)
		{
			if (operators[i].Length <= source.Length - index && source.Substring(index, operators[i].Length) == operators[i])
			{
				return operators[i];
			}
		}
		return null;
	}
	
	private string MatchError(string source, int index)
	{
		for (int i = 0; i < errors.Length; i++)
		{
			if (errors[i].Length <= source.Length - index && string.Compare(source, index, errors[i], 0, errors[i].Length, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
			{
				return errors[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Throws until Advance has found a token, after Advance has returned false, and after
	/// ResetToken.
	/// </summary>
	public string Token
	{
		get
		{
			if (this.tokenLength == 0)
			{
				throw new InvalidOperationException();
			}
			return this.formula.Substring(this.tokenStart, this.tokenLength);
		}
	}
	
	public int TokenStart
	{
		get
		{
			if (this.tokenLength == 0)
			{
				throw new InvalidOperationException();
			}
			return this.tokenStart;
		}
	}
	
	/// <summary>
	/// Returns false only at the end of the text, because every branch that starts on a character
	/// measures at least one character.
	/// </summary>
	public bool Advance()
	{
		this.tokenStart += this.tokenLength;
		this.tokenLength = 0;
		while (this.tokenStart < this.formula.Length && char.IsWhiteSpace(this.formula[this.tokenStart]))
		{
			this.tokenStart++;
		}
		if (this.tokenStart < this.formula.Length)
		{
			// In a string literal a doubled quote stays inside the token, so "a""b" with its outer
			// quotes is one token of length 6. An unterminated literal runs to the end of the
			// formula.
			if (this.formula[this.tokenStart] == '"')
			{
				this.tokenLength = 1;
				while ((this.tokenStart + this.tokenLength < this.formula.Length && this.formula[this.tokenStart + this.tokenLength] != '"') || (this.tokenStart + this.tokenLength + 1 < this.formula.Length && this.formula[this.tokenStart + this.tokenLength] == '"' && this.formula[this.tokenStart + this.tokenLength + 1] == '"'))
				{
					this.tokenLength += (this.formula[this.tokenStart + this.tokenLength] != '"') ? 1 : 2;
				}
				if (this.tokenStart + this.tokenLength < this.formula.Length && this.formula[this.tokenStart + this.tokenLength] == '"')
				{
					this.tokenLength++;
				}
			}
			else
			{
				string text = this.MatchOperator(this.formula, this.tokenStart);
				if (text != null)
				{
					this.tokenLength = text.Length;
				}
				else
				{
					string text2 = this.MatchError(this.formula, this.tokenStart);
					if (text2 != null)
					{
						this.tokenLength = text2.Length;
					}
					else
					{
						// A number is digits, an optional point, an optional colon, more digits,
						// then an optional exponent with a sign, so "1.5E-3" and "1:3" are each
						// one token. A leading minus stays a separate operator.
						if (this.formula[this.tokenStart] == '.' || char.IsDigit(this.formula[this.tokenStart]))
						{
							while (this.tokenStart + this.tokenLength < this.formula.Length && char.IsDigit(this.formula[this.tokenStart + this.tokenLength]))
							{
								this.tokenLength++;
							}
							if (this.tokenStart + this.tokenLength < this.formula.Length && this.formula[this.tokenStart + this.tokenLength] == '.')
							{
								this.tokenLength++;
							}
							if (this.tokenStart + this.tokenLength < this.formula.Length && this.formula[this.tokenStart + this.tokenLength] == ':')
							{
								this.tokenLength++;
							}
							while (this.tokenStart + this.tokenLength < this.formula.Length && char.IsDigit(this.formula[this.tokenStart + this.tokenLength]))
							{
								this.tokenLength++;
							}
							if (this.tokenStart + this.tokenLength < this.formula.Length && (this.formula[this.tokenStart + this.tokenLength] == 'e' || this.formula[this.tokenStart + this.tokenLength] == 'E'))
							{
								this.tokenLength++;
								if (this.tokenStart + this.tokenLength < this.formula.Length && (this.formula[this.tokenStart + this.tokenLength] == '-' || this.formula[this.tokenStart + this.tokenLength] == '+'))
								{
									this.tokenLength++;
								}
								while (this.tokenStart + this.tokenLength < this.formula.Length && char.IsDigit(this.formula[this.tokenStart + this.tokenLength]))
								{
									this.tokenLength++;
								}
							}
						}
						else
						{
							this.tokenLength = 1;
							// A quoted name may hold spaces and operator characters, and doubled
							// apostrophes stay inside it, as in string literals.
							if (this.formula[this.tokenStart] == '\'')
							{
								while ((this.tokenStart + this.tokenLength < this.formula.Length && this.formula[this.tokenStart + this.tokenLength] != '\'') || (this.tokenStart + this.tokenLength + 1 < this.formula.Length && this.formula[this.tokenStart + this.tokenLength] == '\'' && this.formula[this.tokenStart + this.tokenLength + 1] == '\''))
								{
									this.tokenLength += (this.formula[this.tokenStart + this.tokenLength] != '\'') ? 1 : 2;
								}
								if (this.tokenStart + this.tokenLength < this.formula.Length && this.formula[this.tokenStart + this.tokenLength] == '\'')
								{
									this.tokenLength++;
								}
							}
							// Anything else runs until whitespace or the start of an operator, so
							// "A1:B2" and "Sheet1!A1" stay whole. A minus right after '[' is kept,
							// so "R[-1]C1+2" yields "R[-1]C1" and stops at '+'.
							while (this.tokenStart + this.tokenLength < this.formula.Length && !char.IsWhiteSpace(this.formula[this.tokenStart + this.tokenLength]) && this.MatchOperator(this.formula, this.tokenStart + this.tokenLength) == null)
							{
								this.tokenLength++;
								if (this.tokenStart + this.tokenLength < this.formula.Length && this.formula[this.tokenStart + this.tokenLength - 1] == '[' && this.formula[this.tokenStart + this.tokenLength] == '-')
								{
									this.tokenLength++;
								}
							}
						}
					}
				}
			}
		}
		return this.tokenLength > 0;
	}
	
	/// <summary>
	/// Setting the length to zero leaves tokenStart on the current token, so the next Advance scans
	/// that same token again.
	/// </summary>
	public void ResetToken()
	{
		this.tokenLength = 0;
	}
}
