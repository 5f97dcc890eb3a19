using System;
using System.Globalization;
using System.Runtime.Serialization;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// One of the seven worksheet error values (#NULL!, #DIV/0!, #VALUE!, #REF!, #NAME?, #NUM!,
    /// #N/A). Each error exists once, so errors are compared by reference; a deserialized error
    /// resolves back to the shared instance.
    /// </summary>
    [Serializable]
    public sealed class CalcError : IObjectReference
    {
        public static readonly CalcError Null = new CalcError("#NULL!");
        public static readonly CalcError DivideByZero = new CalcError("#DIV/0!");
        public static readonly CalcError Value = new CalcError("#VALUE!");
        public static readonly CalcError Reference = new CalcError("#REF!");
        public static readonly CalcError Name = new CalcError("#NAME?");
        public static readonly CalcError Number = new CalcError("#NUM!");
        public static readonly CalcError NotAvailable = new CalcError("#N/A");

        private static readonly CalcError[] all = { Null, DivideByZero, Value, Reference, Name, Number, NotAvailable };

        private readonly string text;

        private CalcError(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Parses the error text, ignoring case ("#n/a" gives NotAvailable). Anything else gives
        /// false and a null error.
        /// </summary>
        public static bool TryParse(string s, out CalcError error)
        {
            error = null;
            if (s == null)
            {
                return false;
            }
            s = s.Trim();
            foreach (CalcError e in all)
            {
                if (string.Compare(s, e.text, true, CultureInfo.InvariantCulture) == 0)
                {
                    error = e;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The number ERROR.TYPE gives for this error: 1 for #NULL! through 7 for #N/A.
        /// </summary>
        internal int TypeNumber
        {
            get
            {
                return Array.IndexOf(all, this) + 1;
            }
        }

        public override string ToString()
        {
            return text;
        }

        object IObjectReference.GetRealObject(StreamingContext context)
        {
            CalcError error;
            return TryParse(text, out error) ? error : this;
        }
    }
}
