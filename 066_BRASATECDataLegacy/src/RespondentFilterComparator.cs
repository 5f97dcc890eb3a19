namespace BRASATEC.Data.Legacy
{
    /// <summary>
    /// How a respondent's answer is compared with a filter value.
    /// </summary>
    public enum RespondentFilterComparator
    {
        Equal,
        LessThan,
        GreaterThan
    }
}
