/*
 * Implements AVERAGEIFS with the same helpers as AVERAGEIF. Select filters positions against every
 * range and criteria pair, and Total sums and counts the matching cells of average_range.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the mean of the cells of average_range whose positions meet every criterion of several range and criteria pairs.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("AverageIfs")]
    public class AverageIfsFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "AVERAGEIFS";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 3;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 255;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            // average_range (index 0) and each criteria range (odd indexes) may be references or
            // hold errors; the criteria at even indexes from 2 must be plain values.
            return argument % 2 == 1 || argument == 0;
        }

        public override bool AcceptsError(int argument)
        {
            return argument % 2 == 1 || argument == 0;
        }

        public override object Evaluate(object[] args)
        {
            CalcArray values = CalcHelper.ToArray(args[0]);
            System.Collections.Generic.List<int> selected = new System.Collections.Generic.List<int>();
            // Pairs start at index 1, and the dimensions come from average_range, so every
            // criteria range is matched against its shape.
            CalcError error = CountIfsFunctionInfo.Select(args, 1, values.RowCount, values.ColumnCount, selected);
            double sum = 0;
            int count = 0;
            if (error == null)
            {
                // Only positions that passed every pair are summed and counted.
                error = SumIfFunctionInfo.Total(values, values.ColumnCount, selected, out sum, out count);
            }
            if (error != null)
            {
                return error;
            }
            // With no matching cell the result is CalcError.DivideByZero.
            return count == 0 ? CalcError.DivideByZero : sum / count;
        }
    }
}
