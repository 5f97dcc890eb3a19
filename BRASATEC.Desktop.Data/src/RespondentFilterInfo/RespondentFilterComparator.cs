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

        [Description("<")]
        LessThan,

        [Description(">")]
        GreaterThan
    }
}
