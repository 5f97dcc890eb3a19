namespace BRASATEC.Desktop.Data.RespondentFilterInfo
{
    using System.Collections.Generic;

    /// <summary>
    /// The respondent filters of a project: conditions on demographic variables that a respondent
    /// must meet to be analysed.
    /// </summary>
    public interface IRespondentFilterInfo
    {
        /// <summary>
        /// When false the filters are kept but not applied.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// The 1-based demographic variables the filters test.
        /// </summary>
        IEnumerable<int> FilterVariables { get; }

        /// <summary>
        /// Whether a respondent with these demographic values passes every filter.
        /// </summary>
        bool IsQualified(double[] demographics);
    }
}
