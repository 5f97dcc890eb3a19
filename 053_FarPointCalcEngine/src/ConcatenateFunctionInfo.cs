/*
 * Joins the text of every argument, in order, into one string and stops at the first argument
 * whose conversion gives an error.
 */
using System;
using System.Text;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Joins several texts into one.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Concatenate")]
    public class ConcatenateFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "CONCATENATE";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 1;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 255;
            }
        }

        /// <summary>
        /// Every position may be left empty, so a call such as CONCATENATE("a",,"b") reaches
        /// Evaluate.
        /// </summary>
        public override bool AcceptsMissingArgument(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            StringBuilder sb = new StringBuilder();
            foreach (object arg in args)
            {
                string s;
                // CalcHelper.TryText converts one argument to text; an error returned here ends
                // the whole call, and no partial text is returned.
                CalcError error = CalcHelper.TryText(arg, out s);
                if (error != null)
                {
                    return error;
                }
                sb.Append(s);
            }
            // Arguments are appended with no separator, so "ab" and "c" give "abc".
            return sb.ToString();
        }
    }
}
