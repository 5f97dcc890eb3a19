namespace BRASATEC.Analysis.Build.Mbc
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Pairs the status of one respondent fetch with the respondent, which BuildExport reads only
    /// when the status is OK.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class BuildRespondentResult
    {
        public BuildRespondentResultStatus Status { get; set; }
        public BuildRespondent Respondent { get; set; }
    }
}
