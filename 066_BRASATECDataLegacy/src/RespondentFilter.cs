namespace BRASATEC.Data.Legacy
{
    /// <summary>
    /// One respondent filter: respondents whose answer to the question compares as given with the
    /// value are kept.
    /// </summary>
    public class RespondentFilter
    {
        public int Question { get; private set; }
        public RespondentFilterComparator Comparator { get; private set; }
        public double Value { get; private set; }

        public RespondentFilter(int iQuestion, RespondentFilterComparator enumComparator, double dValue)
        {
            Question = iQuestion;
            Comparator = enumComparator;
            Value = dValue;
        }
    }
}
