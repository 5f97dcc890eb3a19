/*
 * Implements the & operator: Broadcast applies the join to each pair of values, and an error on
 * either side is returned before any text is made.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Joins the text of two values: "a"&amp;1 gives "a1", TRUE joins as TRUE.
    /// </summary>
    [Serializable]
    public class ConcatenateOperatorInfo : BinaryOperatorInfo
    {
        public override string Name
        {
            get
            {
                return "&";
            }
        }

        public override object Evaluate(object arg0, object arg1)
        {
            return CalcHelper.Broadcast(arg0, arg1, (x, y) =>
            {
                // Testing x first means that when both sides hold errors, the left one is the
                // result.
                if (x is CalcError)
                {
                    return x;
                }
                if (y is CalcError)
                {
                    return y;
                }
                return CalcConvert.ToString(x) + CalcConvert.ToString(y);
            });
        }
    }
}
