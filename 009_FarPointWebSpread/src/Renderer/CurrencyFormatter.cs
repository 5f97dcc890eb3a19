/*
 * Converts between decimal values and currency text. Format writes the "C" currency form using
 * NumberFormat, or the current culture when it is null, and trims trailing zero decimals unless
 * FixedPoint is set. Parse reads currency text back into a decimal.
 */
using System;
using System.Globalization;

namespace FarPoint.Web.Spread.Renderer
{
    /// <summary>
    /// CurrencyFormatter is a parser and formatter for currency input.
    /// </summary>
    [Serializable]
    public class CurrencyFormatter : IFormatter
    {
        /// <summary>
        /// Null means the current culture is used.
        /// </summary>
        private NumberFormatInfo format;
        /// <summary>
        /// False by default, which makes Format trim trailing zero decimals.
        /// </summary>
        private bool fixedPoint;
        /// <summary>
        /// The default constructor of CurrencyFormatter
        /// </summary>
        public CurrencyFormatter()
        {
        }

        /// <summary>
        /// NumberFormat.
        /// </summary>
        public NumberFormatInfo NumberFormat
        {
            get { return this.format; }
            set { this.format = value; }
        }

        /// <summary>
        /// FixedPoint.
        /// </summary>
        public bool FixedPoint
        {
            get { return this.fixedPoint; }
            set { this.fixedPoint = value; }
        }
        #region IFormatter Members
        /// <summary>
        /// Format.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public string Format(object obj)
        {
            string s = null;
            // Null input, or input whose text is empty, returns null. The text is parsed with the
            // current culture whatever NumberFormat is, and non-numeric text throws.
            if (obj != null && obj.ToString().Length > 0)
            {
                decimal val = decimal.Parse(obj.ToString());
                if (NumberFormat != null)
                {
                    s = val.ToString("C", NumberFormat);
                }
                else
                {
                    s = val.ToString("C");                 
                }
                if (!fixedPoint && s != null && s.Length > 0)
                {
                    // Without a NumberFormat, the trimming uses the current culture's separator and decimal digits.
                    string decimalSymbol = NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator;
                    int decimalLength = NumberFormatInfo.CurrentInfo.CurrencyDecimalDigits;
                    if (NumberFormat != null) 
                    {
                        decimalLength = NumberFormat.CurrencyDecimalDigits;
                        decimalSymbol = NumberFormat.CurrencyDecimalSeparator;
                    }
                    
                    int removeCount = 0;
                    int lastLen = s.Length-1;
                    int decimalSymbolPos = s.IndexOf(decimalSymbol);                    
                    
                    if (decimalSymbolPos >= 0)
                    {
                        // Starts at the last decimal digit and walks left over zeros. With two
                        // digits, "$12.50" stops at the 5 with removeCount 1 and gives "$12.5".
                        lastLen = decimalSymbolPos+decimalLength;
                        while(lastLen > decimalSymbolPos && s[lastLen] == '0')
                        {
                            lastLen--;
                            removeCount ++;
                        }
                    }
                    // If every decimal digit was zero, the separator is removed too: "$12.00" ends
                    // with removeCount 3 and becomes "$12".
                    if (removeCount == decimalLength && removeCount > 0)
                    {
                    	lastLen -= 1;
                    	removeCount += 1;                    
                    }
                    
                    // Whatever follows the removed span is kept, so "($12.00)" becomes "($12)".
                    s = s.Substring(0, lastLen+1) + s.Substring(lastLen + 1 + removeCount);
                }  
            }
            return s;
        }
        /// <summary>
        /// Parse.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public object Parse(string s)
        {
            // Null or empty text parses to null, not to zero.
            if (s == null || s.Length == 0)
            {
                return null;
            }
            decimal d;
            if (NumberFormat != null)
            {
                // NumberStyles.Currency accepts a currency symbol, group separators, parentheses
                // and signs; text it cannot read throws.
                d = Decimal.Parse(s, NumberStyles.Currency, NumberFormat);
            }
            else
            {
                d = Decimal.Parse(s, NumberStyles.Currency);
            }
            return d;
        }
        #endregion
    }
}
