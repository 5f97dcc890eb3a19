namespace BRASATEC.Desktop.Data.RespondentFilterInfo
{
    using System.ComponentModel;

    /// <summary>
    /// How a respondent's demographic value is compared with a filter value.
    /// </summary>
    public enum RespondentFilterComparator
    {
        [Description("=")]
        Equal,

        [Description("!=")]
        NotEqual,

        [Description(">")]
        GreaterThan,

        [Description("<")]
        LessThan,

        [Description(">=")]
        GreaterThanOrEqual,

        [Description("<=")]
        LessThanOrEqual
    }
}
