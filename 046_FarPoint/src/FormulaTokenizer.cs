/*
 * Splits a formula string into tokens one at a time. Each ReadToken call skips the whitespace
 * after the previous token and then takes the first kind that fits, in this order: a double-quoted
 * string, an operator, an error value, a number, or else a name that runs until whitespace or an
 * operator. The current token is only a start index and a length into the text, read through Token
 * and TokenStart. A length of zero means there is no current token.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

class FormulaTokenizer
{
    private string text;
    private int start;
    private int length;
    /// <summary>
    /// Two-character operators come first because MatchOperator returns the first entry that
    /// matches, so "&lt;=" is not split into "&lt;" and "=".
    /// </summary>
    private static string[] operators = new string[] {"<>", "<=", ">=", "+", "-", "*", "/", "%", "^", "&", "=", "<", ">", "(", ")", "{", "}", ",", ";"};

    /// <summary>
    /// These are compared ignoring case under the invariant culture, so "#n/a" is also read as one
    /// token.
    /// </summary>
    private static string[] errorValues = new string[] {"#DIV/0!", "#NAME?", "#N/A", "#NULL!", "#NUM!", "#REF!", "#VALUE!"};
    public FormulaTokenizer(string text)
    {
        this.text = text;
        this.start = 0;
        this.length = 0;
    }

    /// <summary>
    /// Returns the first operator in list order that fits entirely in the text from index onward,
    /// or null. The length test keeps Substring inside the text near its end.
    /// </summary>
    private string MatchOperator(string value, int index)
    {
        for (int i = 0; i < operators.Length; i++)
        {
            if (operators[i].Length <= value.Length - index && value.Substring(index, operators[i].Length) == operators[i])
                return operators[i];
        }
        return null;
    }

    private string MatchErrorValue(string value, int index)
    {
        for (int i = 0; i < errorValues.Length; i++)
        {
            if (errorValues[i].Length <= value.Length - index && string.Compare(value, index, errorValues[i], 0, errorValues[i].Length, true, CultureInfo.InvariantCulture) == 0)
                return errorValues[i];
        }
        return null;
    }

    public string Token
    {
        get
        {
            if (this.length == 0)
                throw new InvalidOperationException();
            return this.text.Substring(this.start, this.length);
        }
    }

    public int TokenStart
    {
        get
        {
            if (this.length == 0)
                throw new InvalidOperationException();
            return this.start;
        }
    }

    public bool ReadToken()
    {
        this.start += this.length;
        this.length = 0;
        while (this.start < this.text.Length && char.IsWhiteSpace(this.text[this.start]))
            ++this.start;
        if (this.start < this.text.Length)
        {
            if (this.text[this.start] == '"')
            {
                this.length = 1;
                // A doubled quote inside the string counts as one escaped quote and is skipped in
                // a step of two, while a lone quote ends the loop. The input "a""b", with its
                // outer quotes, becomes one six-character token. A string with no closing quote
                // runs to the end of the text.
                while (this.start + this.length < this.text.Length && this.text[this.start + this.length] != '"' || this.start + this.length + 1 < this.text.Length && this.text[this.start + this.length] == '"' && this.text[this.start + this.length + 1] == '"')
                    this.length += this.text[this.start + this.length] == '"' ? 2 : 1;
                if (this.start + this.length < this.text.Length && this.text[this.start + this.length] == '"')
                    ++this.length;
            }
            else
            {
                string op;
                // Operators are tried before numbers, so a leading minus sign is always its own
                // token and never part of a number.
                if ((op = this.MatchOperator(this.text, this.start)) != null)
                {
                    this.length = op.Length;
                }
                else
                {
                    string error;
                    // Error values are tried before names, so #DIV/0! stays whole instead of being
                    // split at its slash operator.
                    if ((error = this.MatchErrorValue(this.text, this.start)) != null)
                    {
                        this.length = error.Length;
                    }
                    else if (this.text[this.start] == '.' || char.IsDigit(this.text[this.start]))
                    {
                        // Reads digits, an optional dot, an optional colon, more digits, and an
                        // optional exponent with a sign. For example, "1.5E+3" gives one
                        // six-character token, ".5" is read as the dot and then the digit, and
                        // "1:3" stays one token.
                        while (this.start + this.length < this.text.Length && char.IsDigit(this.text[this.start + this.length]))
                            ++this.length;
                        if (this.start + this.length < this.text.Length && this.text[this.start + this.length] == '.')
                            ++this.length;
                        if (this.start + this.length < this.text.Length && this.text[this.start + this.length] == ':')
                            ++this.length;
                        while (this.start + this.length < this.text.Length && char.IsDigit(this.text[this.start + this.length]))
                            ++this.length;
                        if (this.start + this.length < this.text.Length && (this.text[this.start + this.length] == 'e' || this.text[this.start + this.length] == 'E'))
                        {
                            ++this.length;
                            if (this.start + this.length < this.text.Length && (this.text[this.start + this.length] == '-' || this.text[this.start + this.length] == '+'))
                                ++this.length;
                            while (this.start + this.length < this.text.Length && char.IsDigit(this.text[this.start + this.length]))
                                ++this.length;
                        }
                    }
                    else
                    {
                        this.length = 1;
                        if (this.text[this.start] == '\'')
                        {
                            while (this.start + this.length < this.text.Length && this.text[this.start + this.length] != '\'' || this.start + this.length + 1 < this.text.Length && this.text[this.start + this.length] == '\'' && this.text[this.start + this.length + 1] == '\'')
                                this.length += this.text[this.start + this.length] == '\'' ? 2 : 1;
                            if (this.start + this.length < this.text.Length && this.text[this.start + this.length] == '\'')
                                ++this.length;
                        }
                        // A name ends at whitespace or at any operator. A '-' right after '[' is
                        // taken in, so "R[-1]C" stays one token instead of splitting at the minus.
                        while (this.start + this.length < this.text.Length && !char.IsWhiteSpace(this.text[this.start + this.length]) && this.MatchOperator(this.text, this.start + this.length) == null)
                        {
                            ++this.length;
                            if (this.start + this.length < this.text.Length && this.text[this.start + this.length - 1] == '[' && this.text[this.start + this.length] == '-')
                                ++this.length;
                        }
                    }
                }
            }
        }
        return this.length > 0;
    }

    /// <summary>
    /// Drops the current token without moving start, so the next ReadToken scans the same token
    /// again.
    /// </summary>
    public void ClearToken()
    {
        this.length = 0;
    }
}
