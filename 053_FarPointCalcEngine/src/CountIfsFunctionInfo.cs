/*
 * Counts the positions that meet every criterion. Each pair is a range at an even index and a
 * criterion at the next index, and every range must have the shape of the first one. Select does
 * the matching, and CountIfFunctionInfo reuses it.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Counts the cells that meet every criterion of several range and criteria pairs.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("CountIfs")]
    public class CountIfsFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "COUNTIFS";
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
                return 254;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            // Even positions hold ranges and odd positions hold criteria, so only ranges may be
            // references or contain errors.
            return argument % 2 == 0;
        }

        public override bool AcceptsError(int argument)
        {
            return argument % 2 == 0;
        }

        public override object Evaluate(object[] args)
        {
            CalcArray first = CalcHelper.ToArray(args[0]);
            System.Collections.Generic.List<int> selected = new System.Collections.Generic.List<int>();
            // The first range sets the shape that every later range must share.
            CalcError error = Select(args, 0, first.RowCount, first.ColumnCount, selected);
            if (error != null)
            {
                return error;
            }
            return (double)selected.Count;
        }

        /// <summary>
        /// The positions of the range (counted row by row) whose values meet every criterion of the
        /// (range, criteria) pairs starting at first; ranges of other sizes give #VALUE!.
        /// </summary>
        internal static CalcError Select(object[] args, int first, int rows, int columns, System.Collections.Generic.List<int> selected)
        {
            // A position is a row-major index: i maps to row i/columns and column i%columns, so
            // with 3 columns index 4 is row 1, column 1.
            int count = rows * columns;
            // Every position starts selected, and each pair can only clear positions, so the
            // result is the AND of all criteria.
            bool[] keep = new bool[count];
            for (int i = 0; i < count; i++)
            {
                keep[i] = true;
            }
            // The a+1 < args.Length test ignores a final range that has no criterion after it, so
            // with 3 arguments only the pair (0,1) is used.
            for (int a = first; a + 1 < args.Length; a += 2)
            {
                CalcArray range = CalcHelper.ToArray(args[a]);
                if (range.RowCount != rows || range.ColumnCount != columns)
                {
                    // A range whose shape differs gives #VALUE!, even when earlier pairs have
                    // already matched.
                    return CalcError.Value;
                }
                // One Criteria object is built per pair and tested against every position of its
                // range.
                Criteria criteria = new Criteria(args[a + 1]);
                for (int i = 0; i < count; i++)
                {
                    // Positions that are already cleared are not tested again, so Matches runs
                    // only on cells still in play.
                    if (keep[i] && !criteria.Matches(range.GetValue(i / columns, i % columns)))
                    {
                        keep[i] = false;
                    }
                }
            }
            // Positions are added in ascending order, and selected is only appended to, never
            // cleared.
            for (int i = 0; i < count; i++)
            {
                if (keep[i])
                {
                    selected.Add(i);
                }
            }
            return null;
        }
    }
}
