/*
 * Decides whether a cell passes an autofilter column by one or two comparisons: IsMatch reads the
 * cell's value once and tests it against Criteria1, then against Criteria2, joining the two
 * answers by And or by or.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>A filter by one or two comparisons, joined by and or or.</summary>
    public class CustomFilter : Filter
    {
        public CustomFilter(CustomFilterCriteria criteria1)
            : this(criteria1, CustomFilterCriteria.None, true)
        {
        }

        public CustomFilter(CustomFilterCriteria criteria1, CustomFilterCriteria criteria2, bool and)
        {
            Criteria1 = criteria1;
            Criteria2 = criteria2;
            And = and;
        }

        public CustomFilterCriteria Criteria1 { get; set; }

        public CustomFilterCriteria Criteria2 { get; set; }

        public bool And { get; set; }

        internal override bool IsMatch(Worksheet sheet, int row, int column, AutoFilterColumn columnFilters)
        {
            var v = ValueOf(sheet, row, column);
            bool a = Criteria1.IsMatch(v);
            // A None criterion matches every value, so without this return an or-join would pass
            // every cell when only one criterion is set.
            if (Criteria2.Operator == CustomFilterOperator.None) return a;
            bool b = Criteria2.IsMatch(v);
            return And ? a && b : a || b;
        }
    }
}
