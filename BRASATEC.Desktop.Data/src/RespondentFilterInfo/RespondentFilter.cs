namespace BRASATEC.Desktop.Data.RespondentFilterInfo
{
    /// <summary>
    /// One respondent filter: respondents whose value of the (1-based) demographic variable
    /// compares as given with the value are kept. A variable below 1 or a value that is not a
    /// number marks a filter not yet filled in.
    /// </summary>
    public class RespondentFilter
    {
        public int Variable { get; set; }

        public RespondentFilterComparator Comparator { get; set; }

        public double Value { get; set; } = double.NaN;

        public bool IsComplete => Variable >= 1 && !double.IsNaN(Value);

        public bool IsQualified(double[] demographics)
        {
            double value = demographics[Variable - 1];
            switch (Comparator)
            {
                case RespondentFilterComparator.NotEqual:
                    return value != Value;
                case RespondentFilterComparator.LessThan:
                    return value < Value;
                case RespondentFilterComparator.GreaterThan:
                    return value > Value;
                case RespondentFilterComparator.LessThanOrEqual:
                    return value <= Value;
                case RespondentFilterComparator.GreaterThanOrEqual:
                    return value >= Value;
                default:
                    return value == Value;
            }
        }
    }
}
