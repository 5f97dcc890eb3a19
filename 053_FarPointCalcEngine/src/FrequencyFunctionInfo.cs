/*
 * Implements FREQUENCY. It reads the data and bins as number series and counts each value against
 * a sorted copy of the bins. The counts come back as one column in the bins' original order, plus
 * a row for values above every bin.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Counts how many values fall into each bin (up to and including each bin value) and gives the counts as a column, one more for the values above the last bin.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Frequency")]
    public class FrequencyFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "FREQUENCY";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 2;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 2;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> data, bins = null;
            CalcError error = CalcHelper.GetSeries(args[0], out data) ?? CalcHelper.GetSeries(args[1], out bins);
            if (error != null)
            {
                return error;
            }
            // Sorting a copy keeps bins in the caller's order for output, while the counting loop
            // can stop at the first bin not below the value.
            System.Collections.Generic.List<double> sorted = new System.Collections.Generic.List<double>(bins);
            sorted.Sort();
            double[] counts = new double[sorted.Count + 1];
            foreach (double d in data)
            {
                int i = 0;
                // A value equal to a bin stops there and counts in that bin. A value above every
                // bin reaches index sorted.Count, the extra slot.
                while (i < sorted.Count && d > sorted[i])
                {
                    i++;
                }
                counts[i]++;
            }
            object[,] result = new object[bins.Count + 1, 1];
            for (int i = 0; i < bins.Count; i++)
            {
                // IndexOf maps each bin to its sorted slot, and duplicate bins both get the first
                // slot's count. Data {1,2,3,7} with bins {5,2} gives the column 1, 2, 1.
                result[i, 0] = counts[sorted.IndexOf(bins[i])];
            }
            result[bins.Count, 0] = counts[sorted.Count];
            return new ValueArray(result);
        }
    }
}
