/*
 * Key for a grouped item: a caption plus numeric order parts, compared part by part so that groups
 * sort by their numbers rather than by their text, such as years, then quarters, then months.
 */
using System;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>The item of a grouped field: its caption and its place among the groups (compared part by part).</summary>
    internal sealed class PivotGroupKey : IComparable<PivotGroupKey>
    {
        /// <summary>
        /// Because of params, callers can pass one order value or several, such as (2020, 3).
        /// </summary>
        public PivotGroupKey(string label, params double[] order)
        {
            Label = label;
            Order = order;
        }

        public string Label { get; }

        public double[] Order { get; }

        public int CompareTo(PivotGroupKey other)
        {
            for (int i = 0; i < Math.Min(Order.Length, other.Order.Length); i++)
            {
                int c = Order[i].CompareTo(other.Order[i]);
                if (c != 0) return c;
            }
            // When one order is a prefix of the other, the shorter one sorts first, so (2020)
            // comes before (2020, 3).
            return Order.Length.CompareTo(other.Order.Length);
        }

        /// <summary>
        /// Equal order alone is not enough: captions must also match ordinally, so two names
        /// sharing one order stay distinct items.
        /// </summary>
        public override bool Equals(object obj) => obj is PivotGroupKey k && CompareTo(k) == 0 && string.Equals(Label, k.Label, StringComparison.Ordinal);

        public override int GetHashCode()
        {
            int h = Label?.GetHashCode() ?? 0;
            foreach (var o in Order) h = h * 31 + o.GetHashCode();
            return h;
        }

        public override string ToString() => Label;
    }
}
