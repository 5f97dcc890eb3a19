/*
 * Implements AND: Evaluate collects logical values through the shared GetLogicals helper and
 * returns TRUE only when none of them is FALSE. GetLogicals is internal static and appends to a
 * list the caller owns. It returns the first error it meets, which can leave the list partly
 * filled.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives TRUE when every argument is TRUE.
    /// </summary>
    [Serializable]
    [FpCategory("Logical")]
    [FunctionResource("And")]
    public class AndFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "AND";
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
        /// Every argument may be a reference or missing, so ranges and skipped arguments reach
        /// GetLogicals.
        /// </summary>
        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<bool> values = new System.Collections.Generic.List<bool>();
            CalcError error = GetLogicals(args, values);
            if (error != null)
            {
                return error;
            }
            // The list is never empty here, because GetLogicals returns CalcError.Value when
            // nothing was collected.
            return !values.Contains(false);
        }

        /// <summary>
        /// Reads the logical values of the arguments: in ranges only logical values and numbers count
        /// (text and empty cells are skipped); a typed text must read TRUE or FALSE. Gives #VALUE! when
        /// nothing counts.
        /// </summary>
        internal static CalcError GetLogicals(object[] args, System.Collections.Generic.List<bool> values)
        {
            foreach (object arg in args)
            {
                // Array or range elements contribute only bools and numbers; other values are
                // skipped silently, but an error element ends the scan and becomes the result.
                if (CalcHelper.IsArray(arg))
                {
                    foreach (object v in CalcHelper.Values(arg))
                    {
                        if (v is CalcError)
                        {
                            return (CalcError)v;
                        }
                        if (v is bool)
                        {
                            values.Add((bool)v);
                        }
                        else if (CalcConvert.IsNumber(v))
                        {
                            // Numbers count as TRUE when nonzero, so 0.5 is TRUE and 0 is FALSE.
                            values.Add(CalcConvert.ToDouble(v) != 0);
                        }
                    }
                }
                else if (arg is CalcError)
                {
                    return (CalcError)arg;
                }
                else if (arg != null && !(arg is CalcMissingArgument))
                {
                    bool b;
                    CalcError error = CalcHelper.TryBool(arg, out b);
                    if (error != null)
                    {
                        return error;
                    }
                    values.Add(b);
                }
            }
            // Example: AND over a range holding only text gives CalcError.Value rather than TRUE.
            return values.Count == 0 ? CalcError.Value : null;
        }
    }
}
