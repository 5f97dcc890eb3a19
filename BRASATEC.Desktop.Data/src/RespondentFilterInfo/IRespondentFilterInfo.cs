namespace BRASATEC.Desktop.Data.RespondentFilterInfo
{
    using System.Collections.Generic;

    using BRASATEC.Data.Demographics.Abstractions;

    /// <summary>
    /// The respondent filters of a project: conditions on demographic variables that a respondent
    /// must meet to be analysed. Filters are addressed by their 0-based position.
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

        int FilterCount { get; }

        void GetRespondentFilter(int index, ref int variable, ref RespondentFilterComparator comparator, ref double value);

        void SetRespondentFilter(int index, int variable, RespondentFilterComparator comparator, double value);

        void AddRespondentFilter(int variable, RespondentFilterComparator comparator, double value);

        void RemoveRespondentFilter(int index);

        /// <summary>
        /// The filters in words, e.g. "Respondent filters: Age > 30, Region = 2".
        /// </summary>
        string GetFilterSummary(bool includeHeader, IDemographicVariableInfo demographics);
    }
}
